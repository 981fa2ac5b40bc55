/*
 * Runs a boss that cycles through three attack patterns once activate is called. onAttack picks a
 * behavior and stops transition. Update then builds a waypoint list in transition.v_list whenever
 * transition is not playing, starts it with onTransEnd as the end callback, and copies
 * transition.v_out into the position while it plays. onTransEnd moves to a shooting state and
 * schedules createWeapon and the next onAttack, so behavior, the pending Invokes and transition
 * are the shared state. onDeath stops the cycle, lets the boss drop to y_min and reports
 * score_when_dead to GameManager five seconds later.
 */
using UnityEngine;

public class Boss4 : MonoBehaviour {
	/// <summary>
	/// Overwritten in Awake by the object tagged Player.
	/// </summary>
	public Transform player;

	public Transform sprite;

	public GameObject weaponsPrefab;



	/// <summary>
	/// Awake places pos_left and pos_right half of this either side of the start position, so 14
	/// gives a spread of 7 each way.
	/// </summary>
	public float run_dist = 14.0f;

	/// <summary>
	/// Offset as authored, which is used when facing left; Update negates its x when facing right.
	/// </summary>
	private Vector2 collider_offset;


	/// <summary>
	/// "none" only holds before the first attack, and in that state onAttack always picks
	/// face_open.
	/// </summary>
	private string behavior = "none";

	private Animator anim;

	private float sx = 1.0f;

	private bool activated = true;

	private string facing = "right";

	/// <summary>
	/// World heights used in the paths: y_max is the top of every arc, y_middle is where face_open
	/// ends, and y_min is the bottom of the side drops, the dives and the death fall.
	/// </summary>
	private float y_min = 158.52f;
	private float y_max = 170.50f;
	private float y_middle = 163.7f;

	private Transition transition;

	private Vector3 pos_left;
	private Vector3 pos_right;
	private Vector3 pos_start;

	private bool dead;

	private int score_when_dead = 1000;

	private GameManager manager;

	/// <summary>
	/// Returns at once after death. Cancelling pending calls first makes a second activate restart
	/// the cycle instead of stacking it, and because behavior is "none" the immediate onAttack
	/// chooses face_open.
	/// </summary>
	public void activate(){
		if (dead)
			return;
		
		activated = true;

		facing = "right";

		anim.Play("face_open");
		behavior = "none";
		cancelInvokes ();
		Invoke ("onAttack", 0.0f);
		// The collider stays off from Awake until this point, so the boss can't be hit before the
		// fight starts.
		GetComponent<BoxCollider2D> ().enabled = true;
	}

	void Awake(){
		manager = GameObject.Find ("GameManager").GetComponent<GameManager>();
		dead = false;
	
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		// Keeps the authored sprite scale so Update can flip its sign without changing its size.
		sx = sprite.transform.localScale.x;
		collider_offset = GetComponent<BoxCollider2D> ().offset;

		anim = sprite.GetComponent<Animator> ();
		transition = GetComponent<Transition> ();

		pos_start = transform.position;
		pos_right = transform.position + new Vector3 (run_dist * 0.5f, 0, 0);
		pos_left = transform.position - new Vector3 (run_dist * 0.5f, 0, 0);

		transition.init (transform.position);

		GetComponent<BoxCollider2D> ().enabled = false;
	}

	// Use this for initialization
	void Start () {
		
	}


	// Update is called once per frame
	void Update () {
		if (!activated)
			return;
		

		// face_open path: rise to y_max, cross to the start column, then settle at y_middle. The
		// open-face frame only shows once current_v reaches 1.
		if (behavior == "face_open") {
			if (transition.current_v >= 1) {
				anim.Play ("face_open");
			} else {
				anim.Play ("face_close");
			}

			if (!transition.playing) {
				transition.v_list.Clear ();
				Vector3 temp = transform.position;
				transition.v_list.Add (temp);
				temp.y = y_max;
				transition.v_list.Add (temp);
				temp.x = pos_start.x;
				transition.v_list.Add (temp);
				temp.y = y_middle;
				transition.v_list.Add (temp);
				// The tag passed here comes back through onTransEnd and selects the next state.
				transition.play (pos_right, pos_left, 0.6f, onTransEnd, "face_open");
			}
			facing = "right";

		} else if (behavior == "face_close") {
			// behavior is not changed when this path ends, so a new dive starts whenever
			// transition stops, until onAttack fires.
			anim.Play ("face_close");

			if (!transition.playing) {
				transition.v_list.Clear ();
				Vector3 temp = transform.position;
				transition.v_list.Add (temp);
				temp.y = y_max;
				transition.v_list.Add (temp);
				// The player's position is read once per path, so each dive aims at where the
				// player was when it started.
				Vector3 ptemp = player.transform.position;
				temp.x = ptemp.x;
				transition.v_list.Add (temp);
				temp = ptemp;
				temp.y = y_min;
				transition.v_list.Add (temp);
				transition.play (pos_right, pos_left, 2.0f, onTransEnd, "face_close");
			}
			facing = "right";

		} else if (behavior == "side") {
			if (transition.current_v >= 1) {
				anim.Play("side");
			}else{
				anim.Play("face_close");
			}

			if (!transition.playing) {
				transition.v_list.Clear ();
				Vector3 temp = transform.position;
				transition.v_list.Add (temp);
				temp.y = y_max;
				transition.v_list.Add (temp);
				Vector3 ltemp = pos_left;
				// Random.Range(0, 2) returns 0 or 1, so each side is chosen half the time.
				if (Random.Range (0, 2) > 0)
					ltemp = pos_right;
				temp.x = ltemp.x;
				transition.v_list.Add (temp);
				temp.y = y_min;
				transition.v_list.Add (temp);
				transition.play (pos_right, pos_left, 0.8f, onTransEnd, "side");
			}
			// Facing is judged against the fixed x = 2, not against the player.
			if (transform.position.x > 2)
				facing = "right";
			else
				facing = "left";

		} else if (behavior == "dead") {
			// While dead, the boss falls to y_min at speed 0.3, with no end callback.
			if (!transition.playing) {
				transition.v_list.Clear ();
				Vector3 temp = transform.position;
				temp.y = y_min;
				transition.play (transform.position, temp, 0.3f, null, "");
			}
		}


		// Position is driven only while a path plays; in the shooting states the boss stays where
		// the last path ended.
		if (transition.playing) {
			transform.position = transition.v_out;
		}
		Vector3 theScale = sprite.transform.localScale;
		// The sprite scale is positive when facing left and negative otherwise.
		if (facing == "left")
			theScale.x = sx;
		else
			theScale.x = -sx;
		sprite.transform.localScale = theScale;
		Vector2 temp2 = collider_offset;
		if (facing == "right")
			temp2.x = -temp2.x;
		GetComponent<BoxCollider2D> ().offset = temp2;

	}

	void onTransEnd(string str){
		if (str == "face_open") {
			behavior = "shooting_face_open";
			// The IsInvoking guard stops a repeated end from rescheduling an onAttack that is
			// already pending.
			if (!IsInvoking ("onAttack")) {
				cancelInvokes ();
				// Fires from 1 s every 0.8 s until onAttack at 8 s cancels it: shots at 1.0, 1.8
				// and so on up to 7.4, which makes nine shots.
				InvokeRepeating ("createWeapon", 1.0f, 0.8f);
				Invoke ("onAttack", 8.0f);
			}
		} else if (str == "face_close") {
			if (!IsInvoking ("onAttack")) {
				cancelInvokes();
				Invoke ("createWeapon", 0.6f);
				// The next attack comes 10 s after the first dive ends.
				Invoke ("onAttack", 10.0f);
			}
		} else if (str == "side") {
			behavior = "shooting_side";
			if (!IsInvoking ("onAttack")) {
				cancelInvokes();
				InvokeRepeating ("createWeapon", 1.0f, 0.8f);
				Invoke ("onAttack", 9.0f);
			}
		}
	}


	void onAttack(){
		cancelInvokes ();
		// rand is 0–11: 0–3 gives face_open, 4–7 face_close and 8–11 side, a third of the time
		// each.
		int rand = Random.Range (0, 12);
		if (behavior == "none")
			rand = 2;

		// Stopping transition lets Update build the new path on the next frame.
		transition.stop ();
		if (rand < 4)
			behavior = "face_open";
		else if (rand<8 && rand>=4)
			behavior="face_close";
		else
			behavior = "side";
		Debug.Log (behavior);

	}

	void cancelInvokes(){
		
		CancelInvoke ("onAttack");
		CancelInvoke ("createWeapon");
	}

	/// <summary>
	/// Spawns one bullet aimed at the player's current position for the two shooting states. The
	/// other states spawn nothing.
	/// </summary>
	void createWeapon(){
		if (behavior == "shooting_face_open") {
			GameObject bonePrefab = Instantiate (weaponsPrefab, 
				                       sprite.FindChild ("weaponSpawn2").position,
				                       transform.rotation); 
			bonePrefab.SetActive(true);
			Bullet bonePrefab_script = bonePrefab.GetComponent<Bullet> ();
			bonePrefab_script.shooter = this.gameObject.transform;
			// Normalizing, then scaling, fixes the speed at 11 units/s whatever the distance. A
			// player 3 right and 4 up gives (0.6, 0.8) × 11 = (6.6, 8.8).
			bonePrefab_script.speed = player.transform.position - transform.position;
			bonePrefab_script.speed.Normalize ();
			bonePrefab_script.speed *= 11.0f;
			bonePrefab_script.anim_idle = "bone";
			bonePrefab_script.lifeTime = 2.0f;
			// The bullet is mirrored when facing left, then shrunk to 70% on every axis.
			if(facing == "left")
				bonePrefab.transform.localScale = new Vector3 (-bonePrefab.transform.localScale.x, bonePrefab.transform.localScale.y, bonePrefab.transform.localScale.z);

			float offset = 0.7f;
			bonePrefab.transform.localScale = new Vector3 (bonePrefab.transform.localScale.x*offset, bonePrefab.transform.localScale.y*offset, bonePrefab.transform.localScale.z*offset);

		} else if (behavior == "shooting_side") {
			GameObject bonePrefab = Instantiate (weaponsPrefab, 
				sprite.FindChild ("weaponSpawn").position,
				transform.rotation); 
			bonePrefab.SetActive(true);
			Bullet bonePrefab_script = bonePrefab.GetComponent<Bullet> ();
			bonePrefab_script.shooter = this.gameObject.transform;
			bonePrefab_script.speed = player.transform.position - transform.position;
			bonePrefab_script.speed.Normalize ();
			bonePrefab_script.speed *= 11.0f;
			bonePrefab_script.anim_idle = "bone";
			// Side shots live 8 s, against 2 s for face-open shots.
			bonePrefab_script.lifeTime = 8.0f;
			if(facing == "left")
				bonePrefab.transform.localScale = new Vector3 (-bonePrefab.transform.localScale.x, bonePrefab.transform.localScale.y, bonePrefab.transform.localScale.z);

			float offset = 0.7f;
			bonePrefab.transform.localScale = new Vector3 (bonePrefab.transform.localScale.x*offset, bonePrefab.transform.localScale.y*offset, bonePrefab.transform.localScale.z*offset);

		}else if (behavior == "face_close") {


		}
	}

	/// <summary>
	/// Setting dead stops activate from restarting the cycle. Cancelling any earlier
	/// onLevelFinished before scheduling it makes the score report once.
	/// </summary>
	public void onDeath(){
		if (!activated)
			return;

		dead = true;
		cancelInvokes ();
		transition.stop ();
		GetComponent<BoxCollider2D> ().enabled = false;
		anim.Play ("dead");
		behavior = "dead";
		player.GetComponent<PlayerControl> ().onDesableInput ();
		CancelInvoke ("onLevelFinished");
		Invoke ("onLevelFinished", 5.0f);
	}

	/// <summary>
	/// Passes score_when_dead (1000) to GameManager.
	/// </summary>
	void onLevelFinished(){
		manager.onLevelFinished (score_when_dead);
	}
}
