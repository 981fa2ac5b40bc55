/*
 * Plays a timed end scene: Invoke calls set up in Start switch the two animators and reveal
 * thankYou at set times, then the next scene in build order loads at 22 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CinematiqueEnd : MonoBehaviour {
	public Transform thankYou;
	public Animator playerAnim;
	public Animator titizaAnim;

	// Use this for initialization
	void Start () {
		thankYou.gameObject.SetActive (false);
		Invoke ("onPlayerStand", 5.5f);
		Invoke ("onPlayerAttack", 7.0f);
		// onPlayerStand runs a second time to return to stand 0.5 s after the shoot at 7 s.
		Invoke ("onPlayerStand", 7.5f);
		Invoke ("onTitizaReleased", 8.0f);
		Invoke ("onTitizaBisou", 10.0f);
		Invoke ("onEndGame", 22.0f);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void onPlayerStand(){
		playerAnim.Play ("stand");
	}

	void onPlayerAttack(){
		playerAnim.Play ("shoot");
	}

	void onTitizaReleased(){
		titizaAnim.Play ("released");
	}

	void onTitizaBisou(){
		titizaAnim.Play ("bisou");
		thankYou.gameObject.SetActive (true);
	}

	void onEndGame(){
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
	}
}
