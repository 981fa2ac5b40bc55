/*
 * Runs a boss that alternates between chasing the player along x and two fire attacks. Awake hides
 * the object. activate, once the object is re-enabled, starts the loop: onAttack picks fire_up or
 * fire_down and schedules the fire-sprite toggle, repeated createWeapon calls and onWalk, and
 * onWalk schedules the next onAttack. Each state enables one of two PolygonCollider2D components
 * by index, so the object needs at least two. onDeath cancels every scheduled call and reports
 * score_when_dead to GameManager after five seconds.
 */
using UnityEngine;

public class Boss5 : MonoBehaviour {
	public Transform player;

	public Transform sprite;

	public GameObject groundFirePrefab;
	public GameObject fallFirePrefab;
	public GameObject fireDown;
	public GameObject fireUp;

	/// <summary>
	/// Per-axis multipliers; the zero y and z mean the chase moves only along x, at 2 units/s.
	/// </summary>
	private Vector3 speed = new Vector3(2, 0, 0);

	private string behavior = "walk";

	private Animator anim;
	private Transition transition;

	private float sx = 1.0f;

	private bool activated = true;

	private bool dead;
	private string facing = "right";

	/// <summary>
	/// Distance of the next ground-fire pair from the spawn point. It is reset in onAttack and
	/// grows by 1 for each pair.
	/// </summary>
	private float offset;
	private int numFires = 0;
	private int score_when_dead = 10000;

	private GameManager manager;

	public void activate(){
		if (dead)
			return;

		activated = true;

		facing = "right";

		anim.Play("walk");
		behavior = "walk";
		cancelInvokes ();
		// The first attack comes 6 s after activation.
		Invoke ("onAttack", 6.0f);
		GetComponents<PolygonCollider2D> () [0].enabled = true;
		GetComponents<PolygonCollider2D> () [1].enabled = false;
	}


	void Awake(){
		manager = GameObject.Find ("GameManager").GetComponent<GameManager>();
		dead = false;

		player = GameObject.FindGameObjectWithTag ("Player").transform;
		sx = transform.localScale.x;

		anim = sprite.GetComponent<Animator> ();
		transition = GetComponent<Transition> ();

		transition.init (transform.position);

		GetComponents<PolygonCollider2D> () [0].enabled = false;
		GetComponents<PolygonCollider2D> () [1].enabled = false;

		fireDown.SetActive (false);
		fireUp.SetActive (false);
		// The object starts inactive until other code enables it.
		gameObject.SetActive (false);
	}

	// Use this for initialization
	void Start () {
		
	}


	// Update is called once per frame
	void Update () {
		

		if (activated) {
			if (behavior == "walk") {
				anim.Play ("walk");
				// Distance is measured in 3D, while movement happens only along x.
				float distance = Vector3.Distance (player.transform.position, transform.position);
				Vector3 dir = player.transform.position - transform.position;
				dir.Normalize ();

				dir.x *= speed.x;
				dir.y *= speed.y;
				dir.z *= speed.z;

				// Within 1 unit the boss stops moving and keeps its last facing.
				if (distance > 1.0f) {

					transform.position += dir * Time.deltaTime;


					Vector3 theScale = transform.localScale;

					// A dir.x of exactly 0 counts as facing left.
					if (dir.x > 0) {
						theScale.x = sx;
						facing = "right";
					} else {
						theScale.x = -sx;
						facing = "left";
					}

					transform.localScale = theScale;

				} 

			} else if (behavior == "fire_up") {
				anim.Play ("fire_up");

			} else if (behavior == "fire_down") {
				anim.Play ("fire_down");
			}

		}
	}

	/// <summary>
	/// Ends an attack and hides both fire effects; the next attack comes 5 s later.
	/// </summary>
	void onWalk(){
		behavior = "walk";
		GetComponents<PolygonCollider2D> () [0].enabled = true;
		GetComponents<PolygonCollider2D> () [1].enabled = false;
		fireDown.SetActive (false);
		fireUp.SetActive (false);
		cancelInvokes ();
		Invoke ("onAttack", 5.0f);
	}


	void onFireUp(){
		fireDown.SetActive (false);
		fireUp.SetActive (true);
	}

	void onFireDown(){
		fireDown.SetActive (true);
		fireUp.SetActive (false);
	}

	void onAttack(){
		cancelInvokes ();
		// rand 0–4 gives fire_up and 5–9 gives fire_down.
		int rand = Random.Range (0, 10);

		// Beyond these x limits the roll is forced to 6, so fire_down is chosen.
		if (transform.position.x > 105.04f)
			rand = 6;
		if (transform.position.x < -85.21f)
			rand = 6;
		
		if (rand < 5) {
			behavior = "fire_up";
			GetComponents<PolygonCollider2D> () [0].enabled = true;
			GetComponents<PolygonCollider2D> () [1].enabled = false;
			fireDown.SetActive (false);
			fireUp.SetActive (false);
			Invoke ("onFireUp", 2.0f);
			// Fall fires come from 2.5 s every 0.8 s until onWalk at 5 s cancels them: 2.5, 3.3,
			// 4.1 and 4.9, so four.
			InvokeRepeating ("createWeapon", 2.5f, 0.8f);
			Invoke ("onWalk", 5.0f);
		} else {
			behavior = "fire_down";
			GetComponents<PolygonCollider2D> () [0].enabled = false;
			GetComponents<PolygonCollider2D> () [1].enabled = true;
			fireDown.SetActive (false);
			fireUp.SetActive (false);
			offset = 0;
			numFires = 0;
			Invoke ("onFireDown", 2.0f);
			// Runs every 0.05 s from 2.2 s; createWeapon stops after 10 pairs, so 20 ground fires
			// are out by about 2.65 s.
			InvokeRepeating ("createWeapon",  2.2f, 0.05f);
			Invoke ("onWalk", 5.0f);
		}

	}

	void cancelInvokes(){
		CancelInvoke ("onWalk");
		CancelInvoke ("onAttack");
		CancelInvoke ("onFireUp");
		CancelInvoke ("onFireDown");
		CancelInvoke ("createWeapon");
	}

	void createWeapon(){
		if (behavior == "fire_up") {

			GameObject fallFirePrefab_instance = Instantiate (fallFirePrefab, 
				sprite.FindChild ("weaponSpawn2").position,
				Quaternion.Euler(0, 0, -78.560f)); 
			fallFirePrefab_instance.SetActive (true);
			Bullet fallFirePrefab_instance_script = fallFirePrefab_instance.GetComponent<Bullet> ();
			fallFirePrefab_instance_script.shooter = this.gameObject.transform;
			// Keeps the spawn height but moves x to the player's x.
			fallFirePrefab_instance_script.transform.position = new Vector3 (player.transform.position.x, fallFirePrefab_instance_script.transform.position.y, fallFirePrefab_instance_script.transform.position.z);
			fallFirePrefab_instance_script.lifeTime = 6.0f;

		} else {
			// numFires counts pairs, which caps this attack at 10 pairs.
			if (numFires > 9)
				return;
			GameObject groundFirePrefab1 = Instantiate (groundFirePrefab, 
				sprite.FindChild ("weaponSpawn").position,
				transform.rotation); 
			groundFirePrefab1.SetActive (true);
			GameObject groundFirePrefab2 = Instantiate (groundFirePrefab, 
				sprite.FindChild ("weaponSpawn").position,
				transform.rotation); 
			groundFirePrefab2.SetActive (true);
			groundFirePrefab1.GetComponent<Bullet> ().lifeTime = 2.0f;
			groundFirePrefab2.GetComponent<Bullet> ().lifeTime = 2.0f;
			groundFirePrefab1.GetComponent<Bullet> ().shooter = this.gameObject.transform;
			groundFirePrefab2.GetComponent<Bullet> ().shooter = this.gameObject.transform;
			groundFirePrefab1.GetComponent<Bullet> ().destroyable = true;
			groundFirePrefab2.GetComponent<Bullet> ().destroyable = true;
			// Pairs are placed symmetrically: the third call has offset 2, giving spawn.x − 2 and
			// spawn.x + 2.
			groundFirePrefab1.transform.position = new Vector3 (groundFirePrefab1.transform.position.x - offset, groundFirePrefab1.transform.position.y, groundFirePrefab1.transform.position.z);
			groundFirePrefab2.transform.position = new Vector3 (groundFirePrefab2.transform.position.x + offset, groundFirePrefab2.transform.position.y, groundFirePrefab2.transform.position.z);
			offset += 1;
			numFires++;
		}
	}


	/// <summary>
	/// While walking, a hit pushes the boss away from the player for one frame at five times the
	/// walk speed: 10 units/s × deltaTime along x.
	/// </summary>
	public void onHit(){
		if (behavior == "walk") {
			Debug.Log ("on dino hit");
			Vector3 dir = player.transform.position - transform.position;
			dir.Normalize ();
			dir.x *= speed.x*5;
			dir.y *= speed.y;
			dir.z *= speed.z;
			transform.position -= dir * Time.deltaTime;
		}
	}

	/// <summary>
	/// Setting activated to false stops Update and makes later onDeath calls return early. dead
	/// blocks activate.
	/// </summary>
	public void onDeath(){
		if (!activated)
			return;

		transition.stop ();
		dead = true;
		cancelInvokes ();
		activated = false;
		GetComponents<PolygonCollider2D> () [0].enabled = false;
		GetComponents<PolygonCollider2D> () [1].enabled = false;
		fireDown.SetActive (false);
		fireUp.SetActive (false);
		anim.Play ("death");
		player.GetComponent<PlayerControl> ().onDesableInput ();
		CancelInvoke ("onLevelFinished");
		Invoke ("onLevelFinished", 5.0f);
	}

	void onLevelFinished(){
		manager.onLevelFinished (score_when_dead);
	}
}
