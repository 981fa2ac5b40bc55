using UnityEngine;

/// <summary>
/// Health of the player and the bosses. A bullet from another shooter takes its damage from life,
/// then "onDeath" is sent at 0 or less, else "onHit".
/// </summary>
public class Hit : MonoBehaviour {
	public float life = 10f;
	public bool receive_hit = true;

	void OnTriggerEnter2D(Collider2D other) {
		Bullet bullet = other.GetComponent<Bullet> ();
		if (!bullet || bullet.shooter == transform || !receive_hit)
			return;

		life -= bullet.damage;
		bullet.destroy ();

		// Not every owner has both handlers; Boss4 has no onHit.
		if (life <= 0)
			SendMessage ("onDeath", SendMessageOptions.DontRequireReceiver);
		else
			SendMessage ("onHit", SendMessageOptions.DontRequireReceiver);
	}
}
