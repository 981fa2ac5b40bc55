// Stand-in for the Unity engine: objects, components, transforms, messages, invokes and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : Attribute { }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Object {
		internal bool destroyed;
		public string name;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>Copies a GameObject with its children and components; references inside the copied hierarchy point at the copies.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			var map = new Dictionary<Object, Object>();
			// Only a GameObject can be copied here; Unity's Instantiate also takes a component and
			// returns the matching component of the copy.
			GameObject copy = ((GameObject)(Object)original).copy(null, map);
			foreach (Component c in map.Values.OfType<Component>())
				foreach (var f in Host.fields(c.GetType()))
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object to))
						f.SetValue(c, to);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.awake(copy);
			return (T)(Object)copy;
		}

		public static void Destroy(Object o) => Host.destroying.Add(o);
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;

		public GameObject(string name) {
			this.name = name;
			transform = attach(new Transform());
			all.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			if (value)
				Host.awake(this);
		}

		T attach<T>(T c) where T : Component {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new() => attach(new T());
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// A tag that is not defined gives null here, while Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		internal GameObject copy(Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
			map[this] = g;
			map[transform] = g.transform;
			g.transform.parent = parent;
			g.transform.localPosition = transform.localPosition;
			g.transform.localScale = transform.localScale;
			foreach (Component c in components.Skip(1)) {
				Component k = g.attach(c.copy());
				map[c] = k;
			}
			foreach (Transform child in transform.children)
				child.gameObject.copy(g.transform, map);
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		internal Component copy() {
			var c = (Component)MemberwiseClone();
			c.awoken = c.started = false;
			return c;
		}

		public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in gameObject.components.ToArray())
				received |= Host.call(c, method);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + method + " has no receiver on " + gameObject.name);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string method, float time) => InvokeRepeating(method, time, 0);
		public void InvokeRepeating(string method, float time, float repeatRate) =>
			Host.timers.Add(new Host.Timer { owner = this, method = method, at = Time.time + time, rate = repeatRate });
		public void CancelInvoke(string method) => Host.timers.RemoveAll(t => t.owner == this && t.method == method);
		public bool IsInvoking(string method) => Host.timers.Any(t => t.owner == this && t.method == method);

		public void StartCoroutine(string method) {
			var timer = new Host.Timer { owner = this, routine = (IEnumerator)Host.find(GetType(), method, 0).Invoke(this, null) };
			Host.timers.Add(timer);
			Host.resume(timer);
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		Vector3 lossyScale => parent == null ? localScale : scaled(parent.lossyScale, localScale);
		static Vector3 scaled(Vector3 s, Vector3 v) => new Vector3(s.x * v.x, s.y * v.y, s.z * v.z);

		public Vector3 position {
			// Rotation plays no part in position here, unlike Unity's Transform.
			get => parent == null ? localPosition : parent.position + scaled(parent.lossyScale, localPosition);
			set {
				if (parent == null) {
					localPosition = value;
					return;
				}
				Vector3 s = parent.lossyScale, d = value - parent.position;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Vector3 TransformVector(Vector3 v) => scaled(lossyScale, v);
		/// <summary>
		/// Only a direct child's exact name matches; Unity's Find also takes a path such as "a/b".
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}
}
