/*
 * Interpolates a Vector3 from v1 to v2 at speed per second into v_out, and into this object's
 * position when updateSelfTransform is set. With two or more points in v_list it walks consecutive
 * pairs and calls callback with callback_arg after the last one. play restarts from t = 0; init
 * snaps everything to one point and clears the path.
 */
using UnityEngine;
using System.Collections.Generic;

public class Transition : MonoBehaviour {

	public Vector3 v1, v2, v_out;
	public float speed;
	public System.Action<string> callback;
	public string callback_arg = string.Empty;
	public float t;
	public bool playing;

	public int current_v;
	public List<Vector3> v_list = new List<Vector3>();
	public bool playInStat;
	public bool updateSelfTransform;
	public float playInStartDelay;

	void Start()
	{
		if(playInStat)
		{
			CancelInvoke("play");
			Invoke("play", playInStartDelay);
		}
	}

	void Update () {

		if (playing) 
		{
			t += Time.deltaTime * speed;
			
			if(t >= 1)
			{
				// With under two points the single v1 to v2 segment ends here.
				if(v_list.Count < 2)
				{
					t = 1;
					playing = false;
					
					if(callback != null)
						callback(callback_arg); 
					
				}else{

					// With 4 points the segments run 0-1, 1-2, 2-3, and the path ends when
					// current_v reaches 2; a middle step resets t to 0, dropping the overshoot.
					if(current_v >= v_list.Count - 2)
					{
						t = 1;
						playing = false;
						
						if(callback != null)
							callback(callback_arg); 
					}
					else
					{
						current_v ++;
						t = 0;
						v1 = v_list [current_v];
						v2 = v_list [current_v + 1];					
					}
				}
			}
			
			v_out = Vector3.Lerp(v1, v2, t);	
		
			if(updateSelfTransform)
				transform.position = v_out;
		}
	}

	public void play(Vector3 _v1, Vector3 _v2, float _speed, System.Action<string> _callback = null, string _callback_arg = "")
	{
		v1 = _v1;
		v2 = _v2;
		speed = _speed;
		callback = _callback;
		callback_arg = _callback_arg;
		play ();
	}

	public void play()
	{		
		t = 0;
		playing = true;
		current_v = 0;

		if(v_list.Count >= 2)
		{
			v1 = v_list[current_v];
			v2 = v_list[current_v + 1];
		}
	}

	public void init(Vector3 p)
	{
		v1 = p;
		v2 = p;
		v_out = p;
		
		t = 0;
		speed = 0;
		playing = false;
		current_v = 0;
		v_list.Clear ();
	}

	public void stop()
	{
		playing = false;
	}
}
