// Stand-in for the Unity engine: components that keep the values the scripts set, for the host to read.
namespace UnityEngine {
	public class AudioClip : Object { }

	public class Animator : Behaviour {
		public string state = "";
		/// <summary>
		/// Unlike Unity's Animator, Play only records the name in state.
		/// </summary>
		public void Play(string stateName) => state = stateName;
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		bool paused;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = paused = false;
		public void Pause() {
			paused = isPlaying;
			isPlaying = false;
		}
		public void UnPause() {
			isPlaying |= paused;
			paused = false;
		}
	}

	public class Material {
		public Vector2 textureOffset;
		public void SetTextureOffset(string name, Vector2 offset) => textureOffset = offset;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class RectTransform : Component {
		public Vector2 sizeDelta;
	}

	public class Camera : Behaviour {
		public enum MonoOrStereoscopicEye { Left, Right, Mono }
		public float orthographicSize = 5, farClipPlane = 1000;

		/// <summary>Orthographic corners, bottom-left first and clockwise, with the screen's aspect.</summary>
		public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] corners) {
			// The viewport and eye are ignored and the camera is always treated as orthographic,
			// unlike Unity.
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			corners[0] = new Vector3(-w, -h, z);
			corners[1] = new Vector3(-w, h, z);
			corners[2] = new Vector3(w, h, z);
			corners[3] = new Vector3(w, -h, z);
		}
	}
}

namespace UnityEngine.UI {
	public struct ColorBlock {
		public Color pressedColor;
		public float colorMultiplier;
	}

	public class Button : Behaviour {
		public ColorBlock colors = new ColorBlock { pressedColor = new Color(0.8f, 0.8f, 0.8f), colorMultiplier = 1 };
	}
}

namespace UnityEngine {
	public class CanvasRenderer : Component {
		Color color = Color.white;
		public Color GetColor() => color;
		public void SetColor(Color c) => color = c;
	}
}
