/*
 * Plays a timed opening: two text objects hidden at Start are shown one at a time, from 5–10 s and
 * 13.5–17 s, and the next scene in build order loads at 18 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CinematiqueStart : MonoBehaviour {
	public Transform helpMeJack;
	public Transform saveYouJill;

	// Use this for initialization
	void Start () {
		helpMeJack.gameObject.SetActive (false);
		saveYouJill.gameObject.SetActive (false);

		Invoke ("onShowHelpMe", 5.0f);
		// onHideText is scheduled twice, once to close each text.
		Invoke ("onHideText", 10.0f);
		Invoke ("onShowSaveYou", 13.5f);
		Invoke ("onHideText", 17.0f);
		Invoke ("onStartGame", 18.0f);
	}
	
	// Update is called once per frame
	void Update () {

	}

	void onShowHelpMe(){
		helpMeJack.gameObject.SetActive (true);
		saveYouJill.gameObject.SetActive (false);
	}

	void onShowSaveYou(){
		helpMeJack.gameObject.SetActive (false);
		saveYouJill.gameObject.SetActive (true);
	}

	void onHideText(){
		helpMeJack.gameObject.SetActive (false);
		saveYouJill.gameObject.SetActive (false);
	}

	void onStartGame(){
		helpMeJack.gameObject.SetActive (false);
		saveYouJill.gameObject.SetActive (false);
		// Loads the scene at the next build index, so one must exist there.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
	}
}
