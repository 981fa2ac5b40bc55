/*
 * Starts a boss fight once the player passes this object, upward when up_boss is set and to the
 * right otherwise. The first pass schedules onActivateBoss after a delay, drops
 * CameraFollow.smooth and moves a camera border to hold the view to the arena. onActivateBoss then
 * switches sound, enables the boss and sends it activate.
 */
using UnityEngine;

public class BossActivate : MonoBehaviour {
	public bool up_boss;
	public Transform player;
	public Transform boss;
	public float cam_min = 66.40f;
	public float cam_max = 163.69f;
	public Transform cam;
	private CameraFollow camera;

	public float delay_offset;

	private GameManager manager;

	void Awake() {
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		cam = GameObject.FindGameObjectWithTag ("MainCamera").transform;
		manager = GameObject.Find ("GameManager").GetComponent<GameManager>();
		// The collider works as a one-shot latch: it is off here and on after the first pass, so
		// the setup in Update runs once.
		GetComponent<BoxCollider2D> ().enabled = false;
		camera = cam.GetComponent<CameraFollow> ();
	}


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (up_boss) {
			if (player.position.y > transform.position.y) {
				if(!GetComponent<BoxCollider2D> ().enabled){
					CancelInvoke ("onActivateBoss");
					Invoke ("onActivateBoss", 3.0f + delay_offset);
					GetComponent<BoxCollider2D> ().enabled = true;
					// CameraFollow raises smooth by 0.3 per second up to 7, so recovering from 0.1
					// takes 23 s.
					camera.smooth = 0.1f;
				
					if (camera.minXAndY.y < cam_min) {
						camera.minXAndY.y = cam_min;
					}
					if (camera.maxXAndY.x > cam_max) {
						// CameraFollow recomputes its x limits from the border positions every
						// frame, so moving a border here changes the camera range.
						camera.borderRight.position = new Vector3 (cam_max, camera.borderRight.position.y, camera.borderRight.position.z);
						camera.borderRight.gameObject.SetActive (false);
					}
				}
			}
		} else {
			if (player.position.x > transform.position.x) {
				if(!GetComponent<BoxCollider2D> ().enabled){
					CancelInvoke ("onActivateBoss");
					Invoke ("onActivateBoss", 2.0f + delay_offset);
					GetComponent<BoxCollider2D> ().enabled = true;
					camera.smooth = 0.1f;
				
					if (camera.minXAndY.x < cam_min) {

						camera.borderLeft.position = new Vector3 (cam_min, camera.borderLeft.position.y, camera.borderLeft.position.z);
						camera.borderLeft.gameObject.SetActive (false);
					}
				}
			}
		}
		
	}

	void onActivateBoss(){
		manager.stopSounds ();
		manager.playSound (2);
		boss.gameObject.SetActive (true);
		// DontRequireReceiver avoids an error if the boss has no activate method.
		boss.transform.SendMessage ("activate", SendMessageOptions.DontRequireReceiver);
	}
}
