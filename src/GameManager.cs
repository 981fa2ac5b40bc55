using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the level's sounds and moves between scenes. Its own AudioSources are the sounds; index 2
/// is the boss music.
/// </summary>
public class GameManager : MonoBehaviour {
	private AudioSource[] sounds;

	void Awake() {
		sounds = GetComponents<AudioSource> ();
	}

	public void playSound(int i) {
		sounds [i].Play ();
	}

	/// <summary>
	/// Stops every sound and pauses the level music, which Remover unpauses before a reload.
	/// </summary>
	public void stopSounds() {
		foreach (AudioSource sound in sounds)
			sound.Stop ();
		if (GameObject.Find ("music"))
			GameObject.Find ("music").GetComponent<AudioSource> ().Pause ();
	}

	public void onReplyLevel() {
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}

	/// <summary>
	/// Adds the boss's score and unlocks one more weapon for PlayerControl.onPressSwitchButton, then
	/// loads the next scene in the build list.
	/// </summary>
	public void onLevelFinished(int score) {
		PlayerPrefs.SetInt ("score", PlayerPrefs.GetInt ("score") + score);
		PlayerPrefs.SetInt ("maxWeapons", PlayerPrefs.GetInt ("maxWeapons") + 1);
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
	}
}
