/*
 * Scrolls the main texture by Time.time times speed, keeping only the fractional part, e.g. 2.75
 * gives 0.75 and -2.75 gives -0.75.
 */
using UnityEngine;

public class ScrollingUV : MonoBehaviour {

	public Vector2 speed = new Vector2(0.0f, 0.0f);
	void Start () {
		
	}

	void Update () {
		
		float offset_x = Time.time * speed[0];
		float offset_y = Time.time * speed[1];		
		float offsetValue_x = offset_x - (int)offset_x;
		float offsetValue_y = offset_y - (int)offset_y;
		
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offsetValue_x, offsetValue_y));
	
	}
}
