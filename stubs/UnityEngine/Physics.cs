// Stand-in for the Unity engine: plain 2D physics. Every collider is an axis-aligned box (a circle by
// its bounding square); bodies fall, move and are pushed out of solid colliders; overlaps that begin
// send OnTriggerEnter2D or OnCollisionEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }

	public class PhysicsMaterial2D : Object {
		public float friction = 0.4f;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;

		public Vector2 position {
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
			velocity += force * ((mode == ForceMode2D.Force ? Time.deltaTime : 1) / mass);
	}

	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		internal abstract Vector2 extents { get; }

		internal Vector2 center {
			get {
				Vector3 s = transform.TransformVector(new Vector3(offset.x, offset.y, 0));
				return new Vector2(transform.position.x + s.x, transform.position.y + s.y);
			}
		}

		internal Vector2 half {
			get {
				Vector3 s = transform.TransformVector(new Vector3(extents.x, extents.y, 0));
				return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		internal bool live => enabled && gameObject.activeInHierarchy;
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 extents => size * 0.5f;
	}

	/// <summary>A box of the given size in the stand-in.</summary>
	public class PolygonCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 extents => size * 0.5f;
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override Vector2 extents => new Vector2(radius, radius);
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public float distance;
	}

	public static class LayerMask {
		static readonly List<string> names = new List<string> { "Default" };

		/// <summary>
		/// An unknown name is added as a new layer, while Unity returns -1.
		/// </summary>
		public static int NameToLayer(string name) {
			if (!names.Contains(name))
				names.Add(name);
			return names.IndexOf(name);
		}
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>Solid colliders of these two layers pass through each other; triggers still meet.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			foreach (var pair in new[] { (layer1, layer2), (layer2, layer1) })
				if (ignore)
					ignored.Add(pair);
				else
					ignored.Remove(pair);
		}

		/// <summary>Two solid colliders on layers that pass through each other.</summary>
		static bool passing(Collider2D a, Collider2D b) =>
			!a.isTrigger && !b.isTrigger && ignored.Contains((a.gameObject.layer, b.gameObject.layer));

		/// <summary>How far a and b overlap on each axis; both positive when they overlap.</summary>
		static Vector2 overlap(Collider2D a, Collider2D b) {
			Vector2 ca = a.center, cb = b.center, ha = a.half, hb = b.half;
			return new Vector2(ha.x + hb.x - Math.Abs(ca.x - cb.x), ha.y + hb.y - Math.Abs(ca.y - cb.y));
		}

		internal static void step() {
			Collider2D[] colliders = Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();
			foreach (Rigidbody2D body in Host.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b && !b.isKinematic).ToArray())
				move(body, colliders);

			var now = new HashSet<(Collider2D, Collider2D)>();
			// Every pair of colliders is tested, even with no Rigidbody2D on either; Unity reports
			// contacts only when a Rigidbody2D is involved.
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					Vector2 o = overlap(a, b);
					if (a.gameObject == b.gameObject || o.x <= 0 || o.y <= 0 || passing(a, b))
						continue;
					now.Add((a, b));
					if (touching.Contains((a, b)) || !a.live || !b.live)
						continue;
					// Only enter messages are sent here, while Unity also sends stay and exit
					// messages.
					if (a.isTrigger || b.isTrigger) {
						send(a, "OnTriggerEnter2D", b);
						send(b, "OnTriggerEnter2D", a);
					} else {
						send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
						send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
					}
				}
			touching = now;
		}

		static void send(Collider2D to, string message, object argument) {
			foreach (Component c in to.gameObject.components.ToArray())
				if (to.live)
					Host.call(c, message, argument);
		}

		/// <summary>Gravity, velocity, then the body's circle is pushed out of solid colliders along the shallower axis.</summary>
		static void move(Rigidbody2D body, Collider2D[] colliders) {
			body.velocity += gravity * Time.deltaTime;
			body.position += body.velocity * Time.deltaTime;
			// Only the body's solid circle is pushed out of other colliders, while Unity resolves
			// every collider on the body.
			CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
			if (!circle || !circle.enabled || circle.isTrigger)
				return;
			foreach (Collider2D other in colliders.Where(c => c.gameObject != body.gameObject && !c.isTrigger && !passing(circle, c))) {
				Vector2 o = overlap(circle, other), d = circle.center - other.center;
				if (o.x <= 0 || o.y <= 0)
					continue;
				if (o.x < o.y) {
					body.position += new Vector2(Mathf.Sign(d.x) * o.x, 0);
					if (body.velocity.x * d.x < 0)
						body.velocity.x = 0;
					continue;
				}
				body.position += new Vector2(0, Mathf.Sign(d.y) * o.y);
				if (body.velocity.y * d.y < 0)
					body.velocity.y = 0;
				if (d.y > 0) {
					float slow = (circle.sharedMaterial ? circle.sharedMaterial.friction : 0) * -gravity.y * Time.deltaTime;
					body.velocity.x = Math.Abs(body.velocity.x) <= slow ? 0 : body.velocity.x - Math.Sign(body.velocity.x) * slow;
				}
			}
		}

		/// <summary>The nearest collider of the mask's layers that a circle swept from origin along direction meets.</summary>
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
			var best = new RaycastHit2D { distance = float.MaxValue };
			foreach (Collider2D c in Host.objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled)) {
				Vector2 center = c.center, half = c.half;
				float enter = 0, exit = distance;
				for (int axis = 0; axis < 2; axis++) {
					float o = origin[axis], d = direction[axis], low = center[axis] - half[axis] - radius, high = center[axis] + half[axis] + radius;
					if (Math.Abs(d) < 1e-6f) {
						if (o < low || o > high)
							exit = -1;
						continue;
					}
					float t1 = (low - o) / d, t2 = (high - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter > exit || enter >= best.distance)
					continue;
				Vector2 tip = origin + direction * (enter + radius);
				best = new RaycastHit2D {
					collider = c, distance = enter,
					point = new Vector2(Mathf.Clamp(tip.x, center.x - half.x, center.x + half.x), Mathf.Clamp(tip.y, center.y - half.y, center.y + half.y))
				};
			}
			return best.collider ? best : new RaycastHit2D();
		}
	}
}
