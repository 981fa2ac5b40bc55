// The start: does the host's part that the Unity engine does for the game. It builds the scenes of
// the build list as a level designer would lay them out, then plays them on keys typed a line at a
// time: "SECONDS [KEY ...]" holds the keys for that long and prints the state of the scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example {
	/// <summary>
	/// The array index is the scene's build index: 0 is the intro, 1 the level with Boss4, 2 the
	/// level with Boss5 and 3 the ending; finishing a level loads the next index.
	/// </summary>
	public static readonly Action[] scenes = { intro, () => level (false), () => level (true), ending };

	/// <summary>
	/// The Level box is centred at ground - 2.5 with height 5, so it reaches from 152.5 up to this
	/// value, and the other heights in level are offsets from it.
	/// </summary>
	const float ground = 157.5f;

	static void Main() {
		Host.start (scenes);
		string line;
		// Runs until input ends or the host reports that it has stopped, as it does after the
		// ending, and prints the state after each line.
		while (!Host.stopped && (line = Console.ReadLine ()) != null)
			Console.WriteLine (play (line));
	}

	/// <summary>
	/// Keys: left right jump fire switch (keyboard), tleft tright tjump (on-screen buttons, pressed by
	/// their colour), tshoot tswitch (the on-screen buttons' handlers, once for the line).
	/// </summary>
	public static string play(string line) {
		// The first word is the number of seconds and every later word is a key; a repeated key
		// counts once in the set.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		var keys = words.Skip (1).ToHashSet ();
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		// These two handlers run once, before any frame, as one tap on an on-screen button would,
		// however many seconds follow.
		if (player && keys.Contains ("tshoot"))
			player.GetComponent<PlayerControl> ().onPressShootButton ();
		if (player && keys.Contains ("tswitch"))
			player.GetComponent<PlayerControl> ().onPressSwitchButton ();
		// The frame count is seconds / Time.deltaTime rounded, so a span under half a step runs no
		// frame; the loop also ends as soon as the host stops.
		for (int i = 0; i < Math.Round (float.Parse (words [0]) / Time.deltaTime) && !Host.stopped; i++) {
			Input.keys = keys;
			// These buttons exist only in the level scenes; elsewhere Find gives null and nothing
			// is tinted.
			foreach (string name in new[] { "left", "right", "jump" }) {
				GameObject button = GameObject.Find (name + "Button");
				if (button) {
					ColorBlock colors = button.GetComponent<Button> ().colors;
					// A held button takes its pressed tint, (0.8, 0.8, 0.8, 1) times 1 with the
					// default colours, and a free one goes back to white; the two differ, which is
					// how a touch press is told apart.
					button.GetComponent<CanvasRenderer> ().SetColor (keys.Contains ("t" + name) ? colors.pressedColor * colors.colorMultiplier : Color.white);
				}
			}
			// One step of the game; keys and tints are set again before each step so they stay
			// held for the whole span.
			Host.frame ();
		}
		return describe ();
	}

	/// <summary>
	/// Builds the line printed after each play: time and build index, then the player, a boss and
	/// the shown cutscene children, each only when Find returns it.
	/// </summary>
	static string describe() {
		string state = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene ().buildIndex}";
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (player)
			state += $" player={player.transform.position} life={player.GetComponent<Hit> ().life} anim={player.transform.Find ("sprite").GetComponent<Animator> ().state} weapon={player.GetComponent<PlayerControl> ().weapon_id}";
		// Each level makes only one of these bosses, and a boss that Find does not return, such as
		// Boss5 before its trigger, is skipped.
		foreach (string name in new[] { "Boss4", "Boss5" }) {
			GameObject boss = GameObject.Find (name);
			if (boss)
				state += $" {name}={boss.transform.position} life={boss.GetComponent<Hit> ().life} anim={boss.transform.Find ("sprite").GetComponent<Animator> ().state}";
		}
		// Lists the cutscene's active children in order and adds :state for those with an
		// Animator, as in "thankYou player:stand titiza:bisou".
		GameObject cinematique = GameObject.Find ("cinematique");
		if (cinematique)
			foreach (Transform shown in cinematique.transform.Cast<Transform> ().Where (c => c.gameObject.activeSelf))
				state += " " + shown.gameObject.name + (shown.GetComponent<Animator> () ? ":" + shown.GetComponent<Animator> ().state : "");
		return state;
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to it; without a parent they
	/// are world coordinates.
	/// </summary>
	static GameObject make(string name, float x, float y, Transform parent = null) {
		var obj = new GameObject (name);
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3 (x, y, 0);
		return obj;
	}

	static BoxCollider2D box(GameObject obj, float width, float height, bool trigger = false) {
		BoxCollider2D collider = obj.AddComponent<BoxCollider2D> ();
		collider.size = new Vector2 (width, height);
		collider.isTrigger = trigger;
		return collider;
	}

	/// <summary>An inactive prefab: a projectile on the "Weapons" layer, or with no collider an explosion.</summary>
	static GameObject prefab(string name, Vector3 speed, GameObject explosion = null) {
		GameObject obj = make (name, 0, 0);
		obj.AddComponent<Animator> ();
		Bullet bullet = obj.AddComponent<Bullet> ();
		bullet.speed = speed;
		bullet.explosionPrefab = explosion;
		// The explosion argument decides the kind: a projectile gets the Weapons layer and a solid
		// circle of radius 0.2, and the explosion itself plays "explosion" with a lifeTime of 0.4.
		if (explosion) {
			obj.layer = LayerMask.NameToLayer ("Weapons");
			obj.AddComponent<CircleCollider2D> ().radius = 0.2f;
		} else {
			bullet.anim_idle = "explosion";
			bullet.lifeTime = 0.4f;
		}
		// Left inactive so Find and physics pass it by; shooters copy it with Instantiate and
		// activate the copy.
		obj.SetActive (false);
		return obj;
	}

	static void intro() {
		GameObject cinematique = make ("cinematique", 0, 0);
		CinematiqueStart start = cinematique.AddComponent<CinematiqueStart> ();
		start.helpMeJack = make ("helpMeJack", 0, 0, cinematique.transform).transform;
		start.saveYouJill = make ("saveYouJill", 0, 0, cinematique.transform).transform;
	}

	static void ending() {
		GameObject cinematique = make ("cinematique", 0, 0);
		CinematiqueEnd end = cinematique.AddComponent<CinematiqueEnd> ();
		end.thankYou = make ("thankYou", 0, 0, cinematique.transform).transform;
		end.playerAnim = make ("player", 0, 0, cinematique.transform).AddComponent<Animator> ();
		end.titizaAnim = make ("titiza", 0, 0, cinematique.transform).AddComponent<Animator> ();
	}

	/// <summary>
	/// Ground from x -30 to 60 with its top at y 157.5; past its left end the kill zone. Level 1 has
	/// Boss4, started by jumping above y 160.5; level 2 has Boss5, started past x 20.
	/// </summary>
	static void level(bool walkingBoss) {
		// A bullet's collider is a solid circle, so without this the player's body would be pushed
		// out of its own shots; the player's trigger box still meets them, which Hit depends on.
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Player"), LayerMask.NameToLayer ("Weapons"));
		// One explosion prefab, shared by every projectile made below.
		GameObject explosion = prefab ("explosion", new Vector3 ());

		GameObject manager = make ("GameManager", 0, 0);
		manager.AddComponent<GameManager> ();
		// GameManager plays its sounds by index and takes index 2 as the boss music, so it needs
		// three of them.
		for (int i = 0; i < 3; i++)
			manager.AddComponent<AudioSource> ();
		make ("music", 0, 0).AddComponent<AudioSource> ().isPlaying = true;
		make ("PlayerStart", -20, ground + 0.5f);
		GameObject borders = make ("borders", 0, 0);
		make ("borderLeft", -40, 0, borders.transform);
		make ("borderRight", 60, 0, borders.transform);

		// A centre of x 15 with width 90 and y 155 with height 5 gives that span.
		GameObject level = make ("Level", 15, ground - 2.5f);
		level.layer = LayerMask.NameToLayer ("Ground");
		box (level, 90, 5);

		// 3 wide and 0.3 thick, centred at y 159.7, so its top is at 159.85 and a player circle of
		// radius 0.5 rests at 160.35; the Transition moves it between x 0 and 8, and
		// MovingPlateform measures the resulting speed.
		GameObject plateform = make ("plateform", 0, ground + 2.2f);
		plateform.layer = LayerMask.NameToLayer ("One_way_ground");
		plateform.tag = "MovingPlateform";
		box (plateform, 3, 0.3f);
		Transition path = plateform.AddComponent<Transition> ();
		path.v_list.Add (plateform.transform.position);
		path.v_list.Add (plateform.transform.position + new Vector3 (8, 0, 0));
		path.speed = 0.1f;
		path.playInStat = path.updateSelfTransform = true;
		plateform.AddComponent<MovingPlateform> ();

		// A small trigger box centred at (-10, 161); in the ledge test the player hangs from it at
		// (-10, 160.3).
		GameObject ledge = make ("ledge", -10, ground + 3.5f);
		ledge.tag = "AttachPlateform";
		box (ledge, 0.4f, 0.4f, true);

		// A trigger from x -60 to -30 and y 146.5 to 148.5, so a player who runs off the ground's
		// left end at -30 falls into it.
		GameObject killzone = make ("killzone", -45, ground - 10);
		killzone.AddComponent<AudioSource> ();
		killzone.AddComponent<Remover> ();
		box (killzone, 30, 2, true);

		// AddComponent returns the Renderer, and its gameObject is the same background that gets
		// the ScrollingUV.
		make ("background", 0, ground).AddComponent<Renderer> ().gameObject.AddComponent<ScrollingUV> ().speed = new Vector2 (0.3f, 0);

		// At y 158 the body circle, radius 0.5 by default, has its bottom on the ground top at
		// 157.5; the 1x1 trigger box added below is what bullets hit.
		GameObject player = make ("player", -20, ground + 0.5f);
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer ("Player");
		player.AddComponent<Hit> ().life = 5;
		player.AddComponent<Rigidbody2D> ().mass = 2;
		player.AddComponent<CircleCollider2D> ().sharedMaterial = new PhysicsMaterial2D ();
		box (player, 1, 1, true);
		for (int i = 0; i < 5; i++)
			player.AddComponent<AudioSource> ();
		make ("groundCheck", 0, 0, player.transform);
		make ("groundCheckEnd", 0, -0.6f, player.transform);
		make ("playerUp", 0, 0.5f, player.transform);
		GameObject sprite = make ("sprite", 0, 0, player.transform);
		sprite.AddComponent<Animator> ();
		// A child of the sprite, so flipping the sprite moves the spawn point to the player's
		// other side, as the running test checks.
		make ("weaponSpawn", 0.8f, 0, sprite.transform);
		PlayerControl control = player.AddComponent<PlayerControl> ();
		control.spriteObj = sprite.transform;
		control.weaponsPrefab = prefab ("bullet", new Vector3 (), explosion);
		control.leftButton = button ("leftButton");
		control.rightButton = button ("rightButton");
		control.jumpButton = button ("jumpButton");
		// The full width of 200 stands for life 5; the hit test reads 160 at life 4, that is 200 ×
		// 4 / 5.
		control.healthBar = make ("healthBar", 0, 0).AddComponent<RectTransform> ().transform;
		control.healthBar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (200, 20);

		GameObject camera = make ("camera", -20, ground + 2);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		CameraFollow follow = camera.AddComponent<CameraFollow> ();
		// The vertical limits keep the camera within 10 of the ground.
		follow.minXAndY.y = ground - 10;
		follow.maxXAndY.y = ground + 10;

		// Boss5 stands on the ground at (45, 158.5), and Boss4 hangs at (15, 163.7).
		GameObject boss = make (walkingBoss ? "Boss5" : "Boss4", walkingBoss ? 45 : 15, walkingBoss ? ground + 1 : 163.7f);
		boss.AddComponent<Transition> ();
		boss.AddComponent<Hit> ().life = 10;
		sprite = make ("sprite", 0, 0, boss.transform);
		sprite.AddComponent<Animator> ();
		// Boss5's trigger sits on the ground at x 20, and Boss4's is at (0, 160.5).
		GameObject activation = make ("bossActivate", walkingBoss ? 20 : 0, walkingBoss ? ground : ground + 3);
		box (activation, 1, 1, true);
		BossActivate activate = activation.AddComponent<BossActivate> ();
		activate.boss = boss.transform;
		if (walkingBoss) {
			// Two trigger boxes of different sizes give Boss5 its hit area.
			foreach (Vector2 size in new[] { new Vector2 (2, 2), new Vector2 (3, 1.5f) }) {
				PolygonCollider2D collider = boss.AddComponent<PolygonCollider2D> ();
				collider.size = size;
				collider.isTrigger = true;
			}
			make ("weaponSpawn", 1.5f, -0.5f, sprite.transform);
			make ("weaponSpawn2", 0, 8, sprite.transform);
			Boss5 boss5 = boss.AddComponent<Boss5> ();
			boss5.sprite = sprite.transform;
			boss5.groundFirePrefab = prefab ("groundFire", new Vector3 (), explosion);
			boss5.fallFirePrefab = prefab ("fallFire", new Vector3 (0, -6, 0), explosion);
			boss5.fireDown = make ("fireDown", 1.5f, -0.5f, boss.transform);
			boss5.fireUp = make ("fireUp", 0, 1, boss.transform);
			activate.cam_min = 10;
		} else {
			box (boss, 2, 2, true).offset = new Vector2 (0.3f, 0);
			make ("weaponSpawn", 1, 0, sprite.transform);
			make ("weaponSpawn2", 0, -0.3f, sprite.transform);
			Boss4 boss4 = boss.AddComponent<Boss4> ();
			boss4.sprite = sprite.transform;
			boss4.weaponsPrefab = prefab ("bone", new Vector3 (), explosion);
			activate.up_boss = true;
			activate.cam_min = ground;
			activate.cam_max = 40;
		}
	}

	/// <summary>
	/// A bare on-screen button: the Button supplies the colours, and play sets the CanvasRenderer's
	/// colour.
	/// </summary>
	static Transform button(string name) {
		GameObject obj = make (name, 0, 0);
		obj.AddComponent<Button> ();
		obj.AddComponent<CanvasRenderer> ();
		return obj.transform;
	}
}
