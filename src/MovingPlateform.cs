using UnityEngine;

/// <summary>
/// A platform moved by its Transition. velocity is its own movement per second, measured each frame,
/// which PlayerControl gives to an idle player standing on it.
/// </summary>
public class MovingPlateform : MonoBehaviour {
	public Vector2 velocity;

	private Vector3 lastPosition;

	void Awake() {
		lastPosition = transform.position;
	}

	void Update() {
		velocity = (transform.position - lastPosition) / Time.deltaTime;
		lastPosition = transform.position;
	}
}
