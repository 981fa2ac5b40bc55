/*
 * Kills the player on contact: stops camera following, plays a sound, deactivates the player and
 * stops the manager's sounds, then after four seconds unpauses any "music" object and asks the
 * GameManager to replay the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Remover : MonoBehaviour {

	public GameObject splash;

	private GameManager manager;
	private AudioSource sound;

	void Awake()
	{
		sound = GetComponent<AudioSource> ();
		manager = GameObject.Find ("GameManager").GetComponent<GameManager>();
	}

	void OnTriggerEnter2D(Collider2D col){
		
		if(col.gameObject.tag == "Player")
		{
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraFollow> ().enabled = false;

			sound.Play();
			col.gameObject.SetActive(false);

			manager.stopSounds();

			// The coroutine runs on this object, so deactivating the player doesn't stop it.
			StartCoroutine ("ReloadGame");
		}
	}

	IEnumerator ReloadGame()
	{		
		yield return new WaitForSeconds(4);

		if(GameObject.Find("music"))
			GameObject.Find ("music").GetComponent<AudioSource> ().UnPause ();
		manager.onReplyLevel();

	}
}
