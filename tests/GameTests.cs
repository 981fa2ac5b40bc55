/*
 * Plays the example's scenes through Example.play and Host.frame, then checks positions, animation
 * states, life, sounds, the scene index and saved prefs. The tests run one at a time because they
 * share static state such as GameObject.all and PlayerPrefs. Every test begins with Host.start,
 * directly or through open. open loads a build index and runs one short step so the scene has run
 * a frame before anything is read. shoot does a shooter's part: it copies a projectile prefab to a
 * point, sets its shooter and runs one frame so the hit has landed when it returns.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each job of the game, played on the example's scenes with keys as a player would.</summary>
public class GameTests {
	/// <summary>
	/// Null once the player is inactive or destroyed, as after the kill zone, because
	/// FindGameObjectWithTag skips those.
	/// </summary>
	static GameObject player => GameObject.FindGameObjectWithTag ("Player");
	static Vector3 at(string name) => GameObject.Find (name).transform.position;
	/// <summary>
	/// Projectiles carry their Animator on themselves, while the player and the bosses carry it on
	/// a child named sprite.
	/// </summary>
	static string anim(GameObject obj) => (obj.transform.Find ("sprite") ?? obj.transform).GetComponent<Animator> ().state;

	static void open(int scene) {
		Host.start (Example.scenes);
		SceneManager.LoadScene (scene);
		Example.play ("0.02");
	}

	/// <summary>What a shooter's Instantiate does: its projectile, active at a place.</summary>
	static void shoot(GameObject prefab, Transform shooter, Vector3 place) {
		GameObject bullet = UnityEngine.Object.Instantiate (prefab, place, Quaternion.identity);
		// Hit ignores a bullet whose shooter is its own transform, so the shooter decides whether
		// the shot counts.
		bullet.GetComponent<Bullet> ().shooter = shooter;
		// The copy of an inactive prefab stays inactive until this call, which also wakes it.
		bullet.SetActive (true);
		// During this frame physics sees the overlap and sends OnTriggerEnter2D.
		Host.frame ();
	}

	[Fact]
	public void TheIntroShowsTwoTextsThenLoadsTheFirstLevelAt18s() {
		Host.start (Example.scenes);
		// Timeline: nothing is shown until 5 s, helpMeJack is gone by 10.1, saveYouJill is up at
		// 13.6, and level 1 loads between 17.9 and 18.1 with the player at its start.
		Assert.Equal ("t=4.90 scene=0", Example.play ("4.9"));
		Assert.Equal ("t=5.10 scene=0 helpMeJack", Example.play ("0.2"));
		Assert.Equal ("t=10.10 scene=0", Example.play ("5"));
		Assert.Equal ("t=13.60 scene=0 saveYouJill", Example.play ("3.5"));
		Assert.Equal ("t=17.90 scene=0", Example.play ("4.3"));
		Assert.StartsWith ("t=18.10 scene=1 player=(-20.00, 158.00)", Example.play ("0.2"));
	}

	[Fact]
	public void RunningMovesAndFlipsThePlayerAndTheCameraFollowsWithinTheBorders() {
		open (1);
		Transform camera = GameObject.FindGameObjectWithTag ("MainCamera").transform;
		Example.play ("1 right");
		// One second of running right from x -20 ends between -16 and -14, so the speed is about 4
		// to 6 units a second.
		Assert.InRange (player.transform.position.x, -16f, -14f);
		Assert.Equal ("anim_run", anim (player));
		Assert.InRange (camera.position.x, -18f, -14f);
		Example.play ("0.5 tleft");
		Assert.False (player.GetComponent<PlayerControl> ().facingRight);
		// Facing left flips the sprite, which puts its weaponSpawn child on the player's left.
		Assert.True (at ("weaponSpawn").x < player.transform.position.x);
		Assert.InRange (player.transform.position.x, -18f, -16f);
		Example.play ("14 tright");
		Assert.True (player.transform.position.x > 52);
		// After 14 s the player is past 52 of the ground's 60, and the camera stops between 51 and
		// 52.
		Assert.InRange (camera.position.x, 51f, 52f);
		// The camera limits come from the screen's width when the scene opens, so the width is set
		// before open and put back right after for the other tests.
		Screen.width = 450;
		open (1);
		Screen.width = 800;
		Assert.Equal (-34f, GameObject.Find ("camera").GetComponent<CameraFollow> ().minXAndY.x);
	}

	[Fact]
	public void JumpingPassesUpThroughTheMovingPlateformAndRidesIt() {
		open (1);
		Example.play ("5.15 right");
		Example.play ("0.1");
		// The jump starts under the moving plateform, and the player passes up through it.
		Example.play ("0.3 tjump");
		Assert.Equal ("anim_jump", anim (player));
		Example.play ("2.5");
		// This is standing on it: the plateform's top at 159.85 plus the circle's radius of 0.5
		// gives 160.35.
		Assert.InRange (player.transform.position.y, 160.3f, 161f);
		float x = player.transform.position.x;
		Example.play ("1");
		Assert.Equal ("anim_idle", anim (player));
		Assert.Equal (0.8f, GameObject.Find ("plateform").GetComponent<MovingPlateform> ().velocity.x, 2);
		// While idle on the plateform, the player is carried at its velocity, so 0.8 further in
		// one second.
		Assert.Equal (x + 0.8f, player.transform.position.x, 1);
		Example.play ("1 right");
		Example.play ("1.5");
		// After walking off, the player is back on the ground at 157.5 + 0.5.
		Assert.Equal (158f, player.transform.position.y, 2);
	}

	[Fact]
	public void ALedgeIsCaughtOnlyWhileFallingAndLeftByJumping() {
		open (1);
		Example.play ("2 right");
		Example.play ("0.5 jump");
		// On the way up the ledge is passed without being caught.
		Assert.InRange (player.transform.position.y, 160.3f, 161.7f);
		Assert.Equal ("anim_jump", anim (player));
		Example.play ("1.5");
		// Falling back onto it catches it: the player plays climb and is held at (-10, 160.3), 0.7
		// under the ledge's centre.
		Assert.Equal ("anim_climb", anim (player));
		Assert.Equal (new Vector3 (-10, 160.3f, 0).ToString (), player.transform.position.ToString ());
		Example.play ("0.3 jump right");
		Example.play ("2.5");
		Assert.Equal ("anim_idle", anim (player));
		Assert.Equal (158f, player.transform.position.y, 2);
	}

	[Fact]
	public void TheFourWeaponsShootAndSwitchOnlyOnceUnlocked() {
		open (1);
		Example.play ("0.1 switch");
		// While maxWeapons is unset, switching keeps weapon 0.
		Assert.Equal (0, player.GetComponent<PlayerControl> ().weapon_id);
		PlayerPrefs.SetInt ("maxWeapons", 3);
		// Each weapon's bullet plays an animation named after it, and with maxWeapons 3 the fourth
		// switch wraps back to 0.
		foreach (string weapon in new[] { "bone", "hammer", "arrow", "mokli" }) {
			Example.play ("0.2 tshoot");
			Assert.Equal (weapon, anim (GameObject.Find ("bullet")));
			Example.play ("3 tswitch");
		}
		Assert.Equal (0, player.GetComponent<PlayerControl> ().weapon_id);
	}

	[Fact]
	public void ProjectilesFlyExpireFallAndBurstOnTheLevel() {
		open (1);
		Example.play ("0.2 fire");
		Example.play ("0.5");
		// 0.7 s after firing, the first weapon's bullet is flying level at the player's height.
		Assert.Equal (new Vector3 (-14, 158, 0).ToString (), at ("bullet").ToString ());
		Example.play ("0.8");
		// By 1.5 s it is gone, and it left no burst.
		Assert.Null (GameObject.Find ("bullet"));
		Assert.Null (GameObject.Find ("explosion"));
		PlayerPrefs.SetInt ("maxWeapons", 1);
		Example.play ("0.1 switch");
		Example.play ("1 fire");
		// The second weapon's shot arcs above 161, then falls and bursts near the ground top at
		// about 157.6.
		Assert.True (at ("bullet").y > 161);
		Example.play ("0.8");
		Assert.Null (GameObject.Find ("bullet"));
		Assert.Equal (157.6f, at ("explosion").y, 1);
	}

	[Fact]
	public void HitsFromOthersLowerLifeAndKnockBackUntilThePlayerDiesAndTheLevelReplays() {
		open (1);
		GameObject bone = GameObject.Find ("Boss4").GetComponent<Boss4> ().weaponsPrefab;
		Transform boss = GameObject.Find ("Boss4").transform;
		Example.play ("0.1 left");
		shoot (player.GetComponent<PlayerControl> ().weaponsPrefab, player.transform, player.transform.position);
		// The player's own bullet leaves life at 5.
		Assert.Equal (5f, player.GetComponent<Hit> ().life);
		shoot (bone, boss, player.transform.position);
		// A Boss4 bone takes one life, shrinks the bar to 160 (200 × 4 / 5), plays hit and leaves
		// an explosion.
		Assert.Equal (4f, player.GetComponent<Hit> ().life);
		Assert.Equal (160f, GameObject.Find ("healthBar").GetComponent<RectTransform> ().sizeDelta.x);
		Assert.Equal ("hit", anim (player));
		Assert.NotNull (GameObject.Find ("explosion"));
		shoot (bone, boss, player.transform.position);
		// A second bone straight after takes nothing, so for a while after a hit no other hit is
		// taken.
		Assert.Equal (4f, player.GetComponent<Hit> ().life);
		Example.play ("0.5");
		Assert.True (player.transform.position.x > -18);
		// With 2.5 s between bones every bone lands, taking life from 3 down to 0.
		for (int life = 3; life >= 0; life--) {
			Example.play ("2.5");
			shoot (bone, boss, player.transform.position);
			Assert.Equal (life, player.GetComponent<Hit> ().life);
		}
		Assert.Equal ("death", anim (player));
		// At 0 the player plays death and the level music is paused.
		Assert.False (GameObject.Find ("music").GetComponent<AudioSource> ().isPlaying);
		Example.play ("5.9");
		Assert.Equal ("death", anim (player));
		Example.play ("0.2");
		Assert.Equal (5f, player.GetComponent<Hit> ().life);
		// About 6 s after the death, the same level reloads with life 5.
		Assert.Equal (1, SceneManager.GetActiveScene ().buildIndex);
	}

	[Fact]
	public void FallingIntoTheKillZoneHidesThePlayerAndReloadsTheLevel4sLater() {
		open (1);
		// Running left for 2.6 s passes the ground's end at -30, and the player drops into the
		// kill zone.
		Example.play ("2.6 left");
		Example.play ("1");
		Assert.Null (player);
		Assert.False (GameObject.Find ("camera").GetComponent<CameraFollow> ().enabled);
		Assert.False (GameObject.Find ("music").GetComponent<AudioSource> ().isPlaying);
		Example.play ("3.5");
		Assert.Null (player);
		Example.play ("1");
		// Between 4.5 and 5.5 s after the fall, the level is back with the player at its start and
		// the music playing.
		Assert.Equal (new Vector3 (-20, 158, 0).ToString (), player.transform.position.ToString ());
		Assert.True (GameObject.Find ("music").GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void ABossFightStartsPastTheTriggerWithCameraLimitsMusicAndTheBossAfterItsDelay() {
		open (1);
		CameraFollow camera = GameObject.Find ("camera").GetComponent<CameraFollow> ();
		AudioSource bossMusic = GameObject.Find ("GameManager").GetComponents<AudioSource> () [2];
		// In Boss4's level a jump from the start is enough, and the camera's limits change at
		// once.
		Example.play ("0.4 jump");
		Assert.Equal (157.5f, camera.minXAndY.y);
		Assert.Equal (34f, camera.maxXAndY.x);
		Example.play ("2.8");
		Assert.False (bossMusic.isPlaying);
		// Until about 3.1 s the boss has played no animation and its music is silent.
		Assert.Equal ("", anim (GameObject.Find ("Boss4")));
		Example.play ("0.3");
		// Then the boss music takes over from the level music, and the boss's box collider is
		// enabled.
		Assert.True (bossMusic.isPlaying);
		Assert.False (GameObject.Find ("music").GetComponent<AudioSource> ().isPlaying);
		Assert.True (GameObject.Find ("Boss4").GetComponent<BoxCollider2D> ().enabled);
	}

	[Fact]
	public void Boss4FliesThrowsBoneVolleysAndWhenKilledScores1000AndEndsTheLevel() {
		open (1);
		Example.play ("3 right");
		Example.play ("0.4 jump");
		Example.play ("5");
		// Boss4 rises to y 170.5, then comes back down to 163.7 throwing bones.
		Assert.Equal (170.5f, at ("Boss4").y, 1);
		Example.play ("4.5");
		Assert.Equal (163.7f, at ("Boss4").y, 1);
		Assert.NotNull (GameObject.Find ("bone"));
		// Ten of the player's bullets use up its life of 10.
		for (int i = 0; i < 10; i++)
			shoot (player.GetComponent<PlayerControl> ().weaponsPrefab, player.transform, at ("Boss4"));
		Assert.Equal ("dead", anim (GameObject.Find ("Boss4")));
		Example.play ("4.9");
		// Once dead it falls to about 158.5 within 4.9 s while level 1 is still loaded; 0.2 s
		// later level 2 loads with a score of 1000 and one more weapon.
		Assert.Equal (158.52f, at ("Boss4").y, 1);
		Assert.Equal (1, SceneManager.GetActiveScene ().buildIndex);
		Example.play ("0.2");
		Assert.Equal (2, SceneManager.GetActiveScene ().buildIndex);
		Assert.Equal (1000, PlayerPrefs.GetInt ("score"));
		Assert.Equal (1, PlayerPrefs.GetInt ("maxWeapons"));
	}

	[Fact]
	public void Boss5WalksAtThePlayerSpitsFireIsKnockedBackAndWhenKilledScores10000() {
		open (2);
		Example.play ("8.5 right");
		// Boss5 cannot be found until the player has passed its trigger at x 20.
		Assert.Null (GameObject.Find ("Boss5"));
		Example.play ("2");
		Vector3 start = at ("Boss5");
		Assert.Equal ("walk", anim (GameObject.Find ("Boss5")));
		Example.play ("1");
		// It walks toward the player, 2 units in one second.
		Assert.Equal (start.x - 2, at ("Boss5").x, 1);
		shoot (player.GetComponent<PlayerControl> ().weaponsPrefab, player.transform, at ("Boss5"));
		// One hit pushes it back by 0.16.
		Assert.Equal (start.x - 2 + 0.16f, at ("Boss5").x, 1);
		Example.play ("8.5");
		Assert.Equal ("fire_up", anim (GameObject.Find ("Boss5")));
		Assert.NotNull (GameObject.Find ("fallFire"));
		Assert.True (GameObject.Find ("fireUp"));
		// Nine more make ten hits, its whole life.
		for (int i = 0; i < 9; i++)
			shoot (player.GetComponent<PlayerControl> ().weaponsPrefab, player.transform, at ("Boss5"));
		Assert.Equal ("death", anim (GameObject.Find ("Boss5")));
		Example.play ("5.1");
		// About 5 s after its death the ending loads, and the score is 10000.
		Assert.Equal (3, SceneManager.GetActiveScene ().buildIndex);
		Assert.Equal (10000, PlayerPrefs.GetInt ("score"));
	}

	[Fact]
	public void TheBackgroundScrollsByTheFractionOfItsOffset() {
		open (1);
		Example.play ("4");
		// 4 s at 0.3 a second gives 1.2, and only the fraction 0.2 is kept.
		Assert.Equal (4 * 0.3f - 1, GameObject.Find ("background").GetComponent<Renderer> ().material.textureOffset.x, 2);
	}

	[Fact]
	public void TheEndingPlaysItsAnimationsShowsThanksAndAsksForTheNextScene() {
		open (3);
		// The ending first shows player stand and titiza released; by 10.1 s thankYou is up and
		// titiza plays bisou.
		Assert.Equal ("t=9.90 scene=3 player:stand titiza:released", Example.play ("9.88"));
		Assert.Equal ("t=10.10 scene=3 thankYou player:stand titiza:bisou", Example.play ("0.2"));
		Example.play ("11.8");
		Assert.False (Host.stopped);
		Example.play ("0.2");
		// About 22 s in, the ending asks for the next scene and the host stops.
		Assert.True (Host.stopped);
	}

	[Fact]
	public void ATransitionWalksItsPathAndCallsBackOnceAtTheEnd() {
		Transition path = null;
		// A one-scene host that holds only a Transition, which the lambda keeps in path.
		Host.start (() => path = new GameObject ("path").AddComponent<Transition> ());
		int calls = 0;
		foreach (Vector3 point in new[] { new Vector3 (0, 0, 0), new Vector3 (1, 0, 0), new Vector3 (1, 2, 0) })
			path.v_list.Add (point);
		// The callback adds 1 for the argument end and 100 for anything else, so a total of 1
		// proves exactly one call with end.
		path.play (new Vector3 (), new Vector3 (), 2, arg => calls += arg == "end" ? 1 : 100, "end");
		Example.play ("0.76");
		// After 0.76 s it has turned the corner: x is 1 and y rounds to 1, partway up the second
		// leg.
		Assert.Equal (1, path.v_out.x);
		Assert.Equal (1, path.v_out.y, 0);
		Example.play ("2");
		// At the end it rests on the last point, has called back once and is no longer playing.
		Assert.Equal (new Vector3 (1, 2, 0).ToString (), path.v_out.ToString ());
		Assert.Equal (1, calls);
		Assert.False (path.playing);
	}
}
