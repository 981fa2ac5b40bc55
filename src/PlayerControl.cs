/*
 * Moves a 2D platformer character from keyboard input and on-screen UI buttons, and handles its
 * shooting, hits, death and health bar. Update runs ground detection, input sampling, movement,
 * jumping, attached-platform positioning, animation choice and health bar sizing in that order, so
 * each later step sees this frame's grounded state and button flags. The steps share state through
 * flags (grounded, jumping, jumpInAir, attaching, shooting, hit) that timed Invoke callbacks set
 * or clear. A shot schedules a projectile spawn and its own end from shoot_rate; hits schedule
 * recovery, and death schedules a level replay through the GameManager.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour {
	/// <summary>
	/// Mirrors the sign of localScale.x and is toggled only by flip; createWeapon reads it to
	/// mirror projectiles.
	/// </summary>
	[HideInInspector]
	public bool facingRight = true;
	/// <summary>
	/// Set when a jump starts; cleared on landing once jumpInAir is set, or when grabbing an attach
	/// platform.
	/// </summary>
	[HideInInspector]
	public bool jumping;

	/// <summary>
	/// Cloned by createWeapon and must carry a Bullet component, whose values are overwritten per
	/// weapon_id.
	/// </summary>
	public GameObject weaponsPrefab; 
	/// <summary>
	/// createWeapon has settings for 0 to 3; any other id keeps the prefab's Bullet values apart
	/// from shooter and left-facing mirroring.
	/// </summary>
	public int weapon_id;
	/// <summary>
	/// Must hold the Animator and a "weaponSpawn" child; Awake falls back to this transform when
	/// unset.
	/// </summary>
	public Transform spriteObj;

	public AudioClip[] jumpClips;

	/// <summary>
	/// Each button is optional; a null one is simply not read by checkButtonsPressed.
	/// </summary>
	public Transform leftButton;
	public Transform rightButton;
	public Transform shootButton;
	public Transform jumpButton;
	/// <summary>
	/// Its RectTransform width at Awake is taken as the full-life width.
	/// </summary>
	public Transform healthBar;

	/// <summary>
	/// State names passed to Animator.Play on spriteObj's Animator.
	/// </summary>
	public string anim_idle = "anim_idle";
	public string anim_run = "anim_run";
	public string anim_climb = "anim_climb";
	public string anim_fall = "anim_fall";
	public string anim_jump = "anim_jump";
	public string anim_shoot = "shoot";


	/// <summary>
	/// jumpForce also sets the hit knockback, scaled to 10% sideways and 1% upward.
	/// </summary>
	public float moveForce = 365f;
	public float maxSpeed = 5f;
	public float jumpForce = 1000f;
	/// <summary>
	/// Seconds a shot lasts; the projectile spawns at 80% of it, e.g. 0.2 gives a spawn at 0.16 s
	/// and the end at 0.2 s.
	/// </summary>
	public float shoot_rate = 0.2f;
	/// <summary>
	/// Seconds after a hit before Hit.receive_hit is re-enabled; the movement lock ends at 0.5 s.
	/// </summary>
	public float hit_duration = 2.5f;

	/// <summary>
	/// When false, movement, jumping, shooting and weapon switching are ignored and receive_hit is
	/// not re-enabled.
	/// </summary>
	public bool receiveInput = true;


	
	/// <summary>
	/// Found by child name in Awake; the groundCheck to groundCheckEnd distance is the ground cast
	/// length.
	/// </summary>
	private Transform groundCheck;
	private Transform groundCheckEnd;
	private Transform playerUp;

	private bool grounded = false;

	private Animator anim;

	/// <summary>
	/// Recomputed from scratch by every checkGrounded call.
	/// </summary>
	private bool onMovingPlateform = false;	
	/// <summary>
	/// True while hanging from an AttachPlateform: move is skipped, one-way platforms don't count
	/// as ground and the body is kinematic.
	/// </summary>
	private bool attaching = false;
	private bool shooting;

	/// <summary>
	/// jumpButtonClicked latches an onPressJumpButton call until the next checkButtonsPressed,
	/// which turns it into jumpButtonPressed for one frame.
	/// </summary>
	private bool jumpButtonPressed;
	private bool jumpButtonClicked;
	private bool leftButtonPressed;
	private bool rightButtonPressed;

	/// <summary>
	/// Horizontal input before shooting or hit zeroing; updateAnims uses it to choose idle or run.
	/// </summary>
	private float input_x;

	private Transform currentMovingPlateform;
	private Transform currentAttachingPlateform;

	/// <summary>
	/// Set 0.3 s after a jump starts; landing only clears jumping once this is set, so the ground
	/// cast still hitting at takeoff can't end the jump.
	/// </summary>
	private bool jumpInAir;

	/// <summary>
	/// True for 0.5 s after onHit; blocks jumping, shooting, movement and animation changes.
	/// </summary>
	private bool hit;
	private float healthBarWidth;
	private float maxLife;
	private bool dead;
	private GameManager manager;

	/// <summary>
	/// Used by index: 0 jump, 1 shot, 2 death, 4 hit, so the object needs at least five
	/// AudioSources.
	/// </summary>
	private AudioSource[] sounds;

	void Awake() {
		sounds = GetComponents<AudioSource> ();
		// Needs an object named "GameManager"; Find returns null otherwise and GetComponent then
		// throws.
		manager = GameObject.Find ("GameManager").GetComponent<GameManager>();
		
		if(!spriteObj)
			spriteObj = transform;

		// Setting up references.
		groundCheck = transform.Find("groundCheck");
		groundCheckEnd = transform.Find("groundCheckEnd");
		playerUp = transform.Find("playerUp");
		anim = spriteObj.GetComponent<Animator> ();

		hit = false;
		GetComponent<Hit> ().receive_hit = true;
		transform.position = GameObject.Find ("PlayerStart").transform.position;
		// Read once here; updateHealthBar scales from this width.
		healthBarWidth = healthBar.GetComponent<RectTransform> ().sizeDelta.x;
		maxLife = GetComponent<Hit> ().life;
		weapon_id = 0;

		dead = false;


		cancelInvokes ();
	}

	/// <summary>
	/// Freezes control and hit reception and drops any pending replay or projectile spawn.
	/// </summary>
	public void onDesableInput(){
		receiveInput = false;
		GetComponent<Hit> ().receive_hit = false;
		CancelInvoke ("replay");
		CancelInvoke ("createWeapon");
		
		CancelInvoke ("onResumeMusic");
		Invoke ("onResumeMusic", 4f);

	}

	void onResumeMusic()
	{
				
	}
	
	void cancelInvokes()
	{		
		CancelInvoke ("onJumpInAir");
		CancelInvoke ("end_shoot");
		CancelInvoke ("createWeapon");
		CancelInvoke ("onEndHit");
	}

	void updateHealthBar()
	{
				float width = GetComponent<Hit> ().life;
				// Example: life 3 of maxLife 5 with a 200-unit bar gives width 120.
				width = (width / maxLife) * healthBarWidth;
				Vector2 sd = healthBar.GetComponent<RectTransform> ().sizeDelta;
				sd.x = width;
				healthBar.GetComponent<RectTransform> ().sizeDelta = sd;
	}

	/// <summary>
	/// checkGrounded runs first and checkButtonsPressed before move and jump, so both use this
	/// frame's state.
	/// </summary>
	void Update() {
		checkGrounded ();

		checkButtonsPressed();
		keyboardShoot ();
		keyboardSwitchWeapon ();
		
		move ();
		
		jump ();
		attach ();
		updateAnims ();
		updateHealthBar ();
	}
	
	void checkGrounded() {
		// Both casts sweep a circle at 90% of the collider radius straight down; a hit only counts
		// if its collider is solid and the hit point lies below groundCheck.
		RaycastHit2D groundHit = Physics2D.CircleCast (groundCheck.position, GetComponent<CircleCollider2D>().radius*0.9f, new Vector2(0f, -1), Vector3.Distance(groundCheck.position, groundCheckEnd.position), 1 << LayerMask.NameToLayer("Ground"));
		RaycastHit2D plateformHit = Physics2D.CircleCast (groundCheck.position, GetComponent<CircleCollider2D>().radius*0.9f, new Vector2(0f, -1), Vector3.Distance(groundCheck.position, groundCheckEnd.position), 1 << LayerMask.NameToLayer("One_way_ground"));
		
		onMovingPlateform = false;	
		currentMovingPlateform = null;
		
		// hit ground layer
		bool onGround = false;
		if(groundHit.collider != null && !groundHit.collider.isTrigger)
			if(groundHit.point.y < groundCheck.position.y){
				onGround = true;
			}
		
		// hit one way platform layer
		bool onPlateform = false;
		// One-way platforms are ignored while attached, so hanging under one doesn't count as
		// standing.
		if(plateformHit.collider != null && !plateformHit.collider.isTrigger && !attaching)
			if(plateformHit.point.y < groundCheck.position.y){
				onPlateform = true;
				
				// moving plateform
				if(plateformHit.collider.gameObject.tag == "MovingPlateform" && plateformHit.distance < .7)
				{
					onMovingPlateform = true;	
					currentMovingPlateform = plateformHit.collider.gameObject.transform;
				}
			}
		
		grounded = onGround || onPlateform;
		
		// A jump ends only after the 0.3 s delay and once the body is no longer rising.
		if(grounded && jumping && jumpInAir)
			if(GetComponent<Rigidbody2D>().velocity.y <= 0)
		{
			jumping = false;
			jumpInAir = false;
		}
		
		// While rising faster than 0.5 during a jump, the Player layer passes through one-way
		// platforms; collision returns at the top of the arc.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("One_way_ground"), (GetComponent<Rigidbody2D>().velocity.y > 0.5f && jumping));
	}
	
	void jump () {

				if (hit)
						return;

				if (!receiveInput)
						return;

				// If the jump button is pressed and the player is grounded then the player should jump.
				if (Input.GetButtonDown ("Jump") || jumpButtonPressed) {
						// The grounded branch sets jumping, so the attached branch below can't
						// also run in the same call.
						if (grounded && !jumping) {

								jumpButtonPressed = false;
								jumping = true;

								jumpInAir = false;
								CancelInvoke ("onJumpInAir");
								Invoke ("onJumpInAir", 0.3f);

								sounds [0].Play ();

								// Vertical velocity is zeroed first so jump height doesn't depend
								// on earlier motion.
								GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
								GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpForce));
						}

						// Leaves the hang by making the body dynamic again before applying the
						// same jump force.
						if (attaching && !jumping) {
								GetComponent<Rigidbody2D> ().isKinematic = false;
					
								jumpButtonPressed = false;
								jumping = true;
					
								jumpInAir = false;
								CancelInvoke ("onJumpInAir");
								Invoke ("onJumpInAir", 0.3f);
					
								attaching = false;
					
								sounds [0].Play ();
					
								GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
								GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpForce));
						}
				}
	}
	
	void onJumpInAir()	{
		jumpInAir = true;
	}
	
	/// <summary>
	/// While attached, pins the body 0.7 units below the platform each frame, so a moving platform
	/// carries the player.
	/// </summary>
	void attach() {
		if(!attaching)
			return;
		
		if(currentAttachingPlateform)
		{
			Debug.Log ("attach");
			
			GetComponent<Rigidbody2D>().position = new Vector2(currentAttachingPlateform.transform.position.x, currentAttachingPlateform.transform.position.y - .7f);
		}		
	}
	
	void move () {
		if(attaching)
			return;
		
		float h = Input.GetAxis("Horizontal");
		
		// Left is checked last, so with both buttons held it wins.
		if(rightButtonPressed)			
			h = 1;
		
		if(leftButtonPressed)			
			h = -1;	
		
		// receiveInput is checked after the buttons so it overrides them.
		if(!receiveInput)
			h = 0;
		
		input_x = h;
		
		if(shooting && grounded)
			h = 0;
		
		if (hit)
			h = 0;
		
		// friction
		if(h == 0 && grounded && !hit)
		{
			// Standing still on ground gets high friction so the player doesn't slide; on a moving
			// platform the platform's velocity is copied so the player rides along.
			GetComponent<CircleCollider2D>().sharedMaterial.friction = 300f;
			
			if(onMovingPlateform && currentMovingPlateform && !jumping)
			{
				Vector2 vel = currentMovingPlateform.gameObject.GetComponent<MovingPlateform>().velocity;
				GetComponent<Rigidbody2D>().velocity = vel;
			}
		}
		else
		{			
			GetComponent<CircleCollider2D>().sharedMaterial.friction = .01f;	
		}
		
		// fix physics bug
		GetComponent<CircleCollider2D>().enabled = false;
		GetComponent<CircleCollider2D>().enabled = true;
		
		// Pushes only while velocity along the input is under maxSpeed; e.g. h = -1 at vx = 3
		// gives -3 < 5, so the push brakes.
		if (h * GetComponent<Rigidbody2D>().velocity.x < maxSpeed)
			GetComponent<Rigidbody2D>().AddForce(Vector2.right * h * moveForce);
		
		// Hard clamp that keeps the sign, e.g. vx = -6.2 becomes -5.
		if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > maxSpeed)
			GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x) * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);
		
		// h = 0 keeps the current facing.
		if (h > 0 && !facingRight)
			flip();
		else if (h < 0 && facingRight)
			flip();
	}
	/// <summary>
	/// Negating localScale.x mirrors the whole object with its children.
	/// </summary>
	void flip () {
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
	
	void checkButtonsPressed () {
		leftButtonPressed = false;
		if(leftButton)
		{
			// A button counts as held only while its CanvasRenderer colour equals pressedColor
			// times colorMultiplier, that is once the tint has reached the pressed state.
			if(leftButton.GetComponent<Button>().colors.pressedColor * leftButton.GetComponent<Button>().colors.colorMultiplier == leftButton.GetComponent<CanvasRenderer>().GetColor())
				leftButtonPressed = true;
		}
		
		rightButtonPressed = false;
		if(rightButton)
		{
			if(rightButton.GetComponent<Button>().colors.pressedColor * rightButton.GetComponent<Button>().colors.colorMultiplier == rightButton.GetComponent<CanvasRenderer>().GetColor())
				rightButtonPressed = true;
		}
		
		// Moves the click latch into the press flag for exactly one frame, then clears it.
		jumpButtonPressed = jumpButtonClicked;
		jumpButtonClicked = false;
		if(jumpButton)
		{
			if(jumpButton.GetComponent<Button>().colors.pressedColor * jumpButton.GetComponent<Button>().colors.colorMultiplier == jumpButton.GetComponent<CanvasRenderer>().GetColor())
				jumpButtonPressed = true;
		}
		
		if (!receiveInput) {
						leftButtonPressed = false;
						rightButtonPressed = false;
						jumpButtonPressed = false;		
				}
	}
	
	void updateAnims()
	{
				if (hit)
						return;

				if (!shooting && !attaching) {
						if (grounded) {
								// On ground and not rising faster than 0.5: idle when speed is
								// under 0.1 or there is no input, otherwise run.
								if (!jumping || !(GetComponent<Rigidbody2D> ().velocity.y > 0.5f)) {
										if (GetComponent<Rigidbody2D> ().velocity.magnitude < 0.1f)
												anim.Play (anim_idle);
										else if (input_x == 0)
												anim.Play (anim_idle);
										else
												anim.Play (anim_run);
								}
						}

						// The jump pose shows only during the 0.3 s before jumpInAir is set.
						if (jumping && !jumpInAir)
							anim.Play (anim_jump);		

						// Falling is shown only when airborne without a jump and moving down.
						if (!grounded && !jumping)
								if (GetComponent<Rigidbody2D> ().velocity.y < 0)
									anim.Play (anim_fall);
				}
				
				if(attaching)
					anim.Play (anim_climb);
				
				if(shooting)
					anim.Play (anim_shoot);
	}

	void keyboardShoot()
	{
				if (Input.GetButtonDown ("Fire1")) {
						shoot ();
				}
	}

	void keyboardSwitchWeapon()
	{
		if (Input.GetButtonDown ("Fire2")) {
			onPressSwitchButton();
		}
	}



	void shoot(){
				if (!receiveInput)
						return;

				if (hit)
						return;

				// One shot at a time: shooting stays true until end_shoot, so presses within
				// shoot_rate are ignored.
				if (shooting)
						return;
		
				shooting = true;

				sounds [1].Play ();

				anim.Play (anim_idle);

				CancelInvoke ("end_shoot");
				Invoke ("end_shoot", shoot_rate);

				// onHit cancels this, so a hit during the windup drops the shot.
				CancelInvoke ("createWeapon");
				Invoke ("createWeapon", shoot_rate * 0.8f);
	}

	void end_shoot()
	{
		shooting = false;
	}

	void createWeapon()
	{
		// Requires a "weaponSpawn" child under spriteObj; the values below are written before
		// SetActive(true).
		GameObject weapons = Instantiate(weaponsPrefab, spriteObj.FindChild("weaponSpawn").position, transform.rotation);
		Bullet bul = weapons.GetComponent<Bullet>();
		bul.shooter = gameObject.transform;
		Vector3 theScale = weapons.transform.localScale;

		if (weapon_id == 0) {
			bul.speed.x = 10f;
			bul.speed.y = 0f;
			bul.speed.z = 0;
			bul.anim_idle = "bone";
			bul.lifeTime = 1.2f;
			theScale *= 1.6f;
		} else if (weapon_id == 1) {
			bul.speed.x = 4f;
			bul.speed.y = 11f;
			bul.speed.z = 0;
			bul.gravity_speed.y = -0.2f;
			bul.anim_idle = "hammer";
			bul.lifeTime = 3f;
			theScale *= 1.2f;
		} else if (weapon_id == 2) {
			bul.speed.x = 8f;
			bul.speed.y = 10f;
			bul.speed.z = 0;
			bul.gravity_speed.y = -0.12f;
			bul.anim_idle = "arrow";
			bul.lifeTime = 3f;
			theScale *= 1.5f;
		} else if (weapon_id == 3) {
			bul.speed.x = 20f;
			bul.speed.y = 0;
			bul.speed.z = 0;
			bul.gravity_speed.x = -0.5f;
			bul.gravity_speed.y = 0.15f;
			bul.anim_idle = "mokli";
			bul.lifeTime = 2f;
			theScale *= 2.2f;
		}

		// Mirrors the x parts when facing left; e.g. id 3 goes from speed.x 20 and gravity_speed.x
		// -0.5 to -20 and 0.5.
		if (!facingRight) {
			bul.speed.x = -bul.speed.x;
			bul.gravity_speed.x = -bul.gravity_speed.x;
			theScale.x = -theScale.x;
		}

		weapons.transform.localScale = theScale;
		weapons.SetActive (true);
	}

	/// <summary>
	/// Ignored mid-jump; the latch is consumed by the next checkButtonsPressed.
	/// </summary>
	public void onPressJumpButton()
	{
		if(!jumping)
			jumpButtonClicked = true;
	
	}

	public void onPressShootButton()
	{
		shoot ();
	}

	public void onPressSwitchButton()
	{
		if(!receiveInput)		
		return;
				
				weapon_id++;
		
		// Cycles 0 to maxWeapons inclusive, e.g. 2 gives 0, 1, 2, 0; a missing key reads as 0,
		// which keeps weapon 0.
		int maxWeapons = PlayerPrefs.GetInt ("maxWeapons");
		
		if (weapon_id >= maxWeapons + 1)
			weapon_id = 0;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
			// Only grabs while falling; the body turns kinematic and snaps 0.7 units below the
			// platform, and only jump releases it.
			if(other.tag == "AttachPlateform" && !attaching)
			{
				if(GetComponent<Rigidbody2D>().velocity.y < 0 )
				{
				attaching = true;
				jumping = false;
				
				onMovingPlateform = false;
				
				currentAttachingPlateform = other.gameObject.transform;
				
				GetComponent<Rigidbody2D>().isKinematic = true;
				GetComponent<Rigidbody2D>().position = new Vector2(currentAttachingPlateform.transform.position.x, currentAttachingPlateform.transform.position.y - .7f);			}
			}
	}

	public bool isDead()
	{
		return dead;
	}

	public void onDeath()
	{

		dead = true;

		// Reuses onHit for sound and knockback, then cancels its recovery timers so hit stays true
		// and receive_hit stays false.
		onHit ();
		CancelInvoke ("onEndHit");
		CancelInvoke ("onEnableHitReceive");

		anim.Play ("death");
		Debug.Log ("death");

		sounds [2].Play ();

		manager.stopSounds ();

		CancelInvoke ("replay");
		Invoke ("replay", 6f);
	}

	/// <summary>
	/// Knockback goes opposite to facing: with jumpForce 1000 the impulse is (-100, 10) when facing
	/// right.
	/// </summary>
	public void onHit()
	{
		sounds [4].Play ();
		
		CancelInvoke ("createWeapon");

		CancelInvoke ("onEndHit");
		Invoke ("onEndHit", 0.5f);


		CancelInvoke ("onEnableHitReceive");
		Invoke ("onEnableHitReceive", hit_duration);
		
		hit = true;
		anim.Play ("hit");
		GetComponent<Hit> ().receive_hit = false;
		
		// Velocity is zeroed first so the knockback is the same whatever the earlier motion.
		GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		
		if(!facingRight)
			GetComponent<Rigidbody2D> ().AddForce (new Vector2 (jumpForce * .1f, jumpForce * .01f), ForceMode2D.Impulse);
		else
			GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-jumpForce * .1f, jumpForce * .01f), ForceMode2D.Impulse);

	}

	void onEndHit()
	{
		hit = false;		
	}

	/// <summary>
	/// Skipped while input is disabled, so onDesableInput's hit immunity stays in place.
	/// </summary>
	void onEnableHitReceive()
	{
				if (!receiveInput)
						return;

				GetComponent<Hit> ().receive_hit = true;
	}

	void replay()
	{		
		manager.onReplyLevel();
	}
}
