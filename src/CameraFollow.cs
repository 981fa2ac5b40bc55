/*
 * Moves an orthographic camera toward the player while keeping its view between two border
 * objects. Awake sets the zoom and measures the visible width, and Start snaps to the player. Each
 * Update re-clamps to the current border positions, so other code can move the borders or change
 * smooth at any time.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Vector2 maxXAndY; 
	public Vector2 minXAndY; 

	private Transform player;


	public Transform borderLeft;
	public Transform borderRight;
	private float aspect;
	private Camera camera;
	private float screenWidth;


	void Awake() {
		camera = GetComponent<Camera> ();
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		borderLeft = GameObject.Find ("borders").transform.FindChild ("borderLeft");
		borderRight = GameObject.Find ("borders").transform.FindChild ("borderRight");

		aspect = (float)Screen.width / Screen.height;
		// The zoom must be set before measuring, because the width depends on orthographicSize.
		setZoom ();

		Vector3[] corners = new Vector3[4];
		camera.CalculateFrustumCorners (new Rect(0, 0, 1, 1), camera.farClipPlane, Camera.MonoOrStereoscopicEye.Mono, corners);

		Vector3 bottomLeft = camera.transform.TransformVector(corners [0]);
		Vector3 bottomRight = camera.transform.TransformVector(corners [2]);

		// For an orthographic camera this width is the same at any depth.
		screenWidth = bottomRight.x - bottomLeft.x;

		smooth = max_smooth;
		ClampToBorders ();
	}
		
	// Use this for initialization
	void Start () {
		TrackPlayer (true);
	}

	void ClampToBorders(){
		// Insetting by half the width keeps the view's edges inside the borders.
		minXAndY.x = borderLeft.position.x + screenWidth/2.0f;
		maxXAndY.x = borderRight.position.x - screenWidth/2.0f;

		// If the borders are closer than the view width, both limits become the midpoint: borders
		// at 0 and 10 with width 12 give min 6 and max 4, which both become 5.
		if (maxXAndY.x <= minXAndY.x) {
			minXAndY.x = (maxXAndY.x + minXAndY.x) / 2;
			maxXAndY.x = minXAndY.x;
		}
	}

	bool CheckXMargin(){
		return Mathf.Abs(transform.position.x - player.position.x) > xMargin;
	}

	bool CheckYMargin(){
		return Mathf.Abs(transform.position.y - player.position.y) > yMargin;
	}


	// Update is called once per frame
	void Update () {
		TrackPlayer (false);
	}

	public float xSmooth = 8f;  
	public float ySmooth = 8f;  

	private float xMargin = 0.3f;
	private float yMargin = 0.3f;

	private float zoom = 6f;
	public float smooth = 7f;
	private float max_smooth = 7f;

	void TrackPlayer(bool immediate){
		ClampToBorders ();
		
		float targetX = transform.position.x;
		float targetY = transform.position.y;

		// The camera moves on an axis only when the player is more than 0.3 away on it.
		if (CheckXMargin ())
			targetX = Mathf.Lerp (transform.position.x, player.position.x, xSmooth * Time.deltaTime);

		if (CheckYMargin ())
			targetY = Mathf.Lerp (transform.position.y, player.position.y, ySmooth * Time.deltaTime);


		targetX = Mathf.Clamp (targetX, minXAndY.x, maxXAndY.x);
		targetY = Mathf.Clamp (targetY, minXAndY.y, maxXAndY.y);

		Vector3 target = new Vector3 (targetX, targetY, transform.position.z);

		// A smooth lowered elsewhere climbs back at 0.3 per second up to max_smooth.
		smooth += 0.3f*Time.deltaTime;
		if (smooth > max_smooth)
			smooth = max_smooth;

		transform.position = Vector3.Lerp (transform.position, target,xSmooth * Time.deltaTime*smooth);  

		if (immediate) {
			transform.position = target;
		}
	}


	private void setZoom(){
		// A size of 6/aspect keeps the visible width at 12 for any aspect; 16:9 gives a size of
		// 3.375.
		camera.orthographicSize = zoom/aspect;
	}

}
