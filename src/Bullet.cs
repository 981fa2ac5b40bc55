/*
 * Moves a spawned projectile each frame by its speed plus a growing gravity term. It removes the
 * projectile when lifeTime runs out, or when it hits the object named Level, which also leaves an
 * explosion. Spawners set the public fields right after Instantiate, after Awake has run, so Start
 * replays anim_idle and reads lifeTime with the spawner's values.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	public string anim_idle = "bone";

	public Transform shooter;
	public Transform spriteObj;

	public float lifeTime = 2.0f;

	public float damage = 1.0f;

	/// <summary>
	/// Units per second on each axis.
	/// </summary>
	public Vector3 speed = new Vector3(1, 0, 0);

	private Vector3 gravity = new Vector3(0, 0, 0);

	/// <summary>
	/// How much gravity grows per second.
	/// </summary>
	public Vector3 gravity_speed = new Vector3(0, 0, 0);

	private Animator anim;

	public GameObject explosionPrefab;

	/// <summary>
	/// When false, destroy and kill both return early, so this class never removes the bullet.
	/// </summary>
	public bool destroyable = true;

	void Awake(){
		if (spriteObj == null) {
			spriteObj = transform;
		}
		anim = spriteObj.GetComponent<Animator> ();
		anim.Play(anim_idle);
	}

	// Use this for initialization
	void Start () {
		
		gravity = new Vector3(0, 0, 0);
		anim.Play(anim_idle);
		CancelInvoke ("kill");
		Invoke ("kill", lifeTime);
		gravity = new Vector3(0, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {

		gravity.x += gravity_speed.x * Time.deltaTime;
		gravity.y += gravity_speed.y * Time.deltaTime;
		gravity.z += gravity_speed.z * Time.deltaTime;

		transform.position += new Vector3 (speed.x * Time.deltaTime, speed.y * Time.deltaTime, speed.z * Time.deltaTime);
		// Gravity is scaled by 75: with gravity_speed.y = −1, after 1 s gravity.y is about −1,
		// which moves the bullet down 75 units/s.
		transform.position += gravity * Time.deltaTime*75;
	}

	public void destroy(){
		if (!destroyable)
			return;
		GameObject explosion = Instantiate (explosionPrefab, transform.position, transform.rotation); 
		explosion.SetActive(true);

		CancelInvoke ("kill");
		Destroy (this.gameObject);

	}

	public void kill(){
		if (!destroyable)
			return;
		CancelInvoke ("kill");
		Destroy (this.gameObject);
	}

	void OnCollisionEnter2D(Collision2D coll) {
		// Only collisions with the object named Level destroy the bullet.
		if (coll.gameObject.name != "Level")
			return;

		destroy ();
	}

	public void enableTrigger(){
		Debug.Log ("enable");
		if (gameObject.GetComponent<BoxCollider2D> ()) {
			gameObject.GetComponent<BoxCollider2D> ().enabled = true;
		}
		if (gameObject.GetComponent<CircleCollider2D> ()) {
			gameObject.GetComponent<CircleCollider2D> ().enabled = true;
		}
	}
	public void desableTrigger(){
		if (gameObject.GetComponent<BoxCollider2D> ()) {
			gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		}
		if (gameObject.GetComponent<CircleCollider2D> ()) {
			gameObject.GetComponent<CircleCollider2D> ().enabled = false;
		}
	}

}
