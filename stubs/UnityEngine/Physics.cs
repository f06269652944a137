// Stand-in for the Unity engine: 2D bodies and colliders. No physics engine: bodies fall by gravity and move
// by their velocity, and overlapping bounds make the contacts the scripts listen for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		/// <summary>The bounds of the object's renderer.</summary>
		public virtual Bounds bounds
		{
			get { return gameObject.renderer != null ? gameObject.renderer.bounds : new Bounds(transform.position, Vector3.zero); }
		}
	}

	public sealed class BoxCollider2D : Collider2D { }

	public sealed class EdgeCollider2D : Collider2D
	{
		private Vector2[] _points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public Vector2[] points { get { return (Vector2[])_points.Clone(); } set { _points = (Vector2[])value.Clone(); } }
		public int pointCount { get { return _points.Length; } }

		/// <summary>Back to a single edge of two points.</summary>
		public void Reset() { _points = new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) }; }

		/// <summary>The box around the points, placed and scaled with the object.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, p = transform.position;
				var world = _points.Select(q => p + Vector3.Scale(s, q)).ToList();
				var min = new Vector3(world.Min(w => w.x), world.Min(w => w.y), p.z);
				var max = new Vector3(world.Max(w => w.x), world.Max(w => w.y), p.z);
				return new Bounds((min + max) / 2f, max - min);
			}
		}
	}

	public sealed class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics2D
	{
		internal static readonly HashSet<Tuple<int, int>> ignored = new HashSet<Tuple<int, int>>();

		public static Vector2 gravity = new Vector2(0f, -9.81f);

		/// <summary>The project's layer collision matrix: layers that never touch.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			var pair = Tuple.Create(Math.Min(layer1, layer2), Math.Max(layer1, layer2));
			if (ignore)
				ignored.Add(pair);
			else
				ignored.Remove(pair);
		}

		private static bool Ignored(int layer1, int layer2)
		{
			return ignored.Contains(Tuple.Create(Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
		}

		/// <summary>A non-kinematic body gains gravity times its scale; every body moves by its velocity.</summary>
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Engine.SceneObjects())
				foreach (Rigidbody2D body in go.components.OfType<Rigidbody2D>())
				{
					if (!body.isKinematic)
						body.velocity += gravity * body.gravityScale * dt;
					go.transform.position += (Vector3)(body.velocity * dt);
				}
		}

		/// <summary>
		/// Pairs of enabled colliders on different objects, one with a body, that overlap now. A pair
		/// that starts to overlap sends OnCollisionEnter2D to both, when neither is a trigger; a pair
		/// with a trigger that stops overlapping sends OnTriggerExit2D to the other one.
		/// </summary>
		internal static HashSet<Tuple<Collider2D, Collider2D>> Contacts(HashSet<Tuple<Collider2D, Collider2D>> before)
		{
			var colliders = Engine.SceneObjects().SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			var now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject != b.gameObject && (a.rigidbody2D != null || b.rigidbody2D != null)
						&& !Ignored(a.gameObject.layer, b.gameObject.layer) && Camera.Overlaps2D(a.bounds, b.bounds))
						now.Add(Tuple.Create(a, b));
				}
			foreach (var pair in now.Where(p => !before.Contains(p) && !p.Item1.isTrigger && !p.Item2.isTrigger).ToList())
			{
				Engine.SendToObject(pair.Item1.gameObject, "OnCollisionEnter2D", new Collision2D { collider = pair.Item2 });
				Engine.SendToObject(pair.Item2.gameObject, "OnCollisionEnter2D", new Collision2D { collider = pair.Item1 });
			}
			foreach (var pair in before.Where(p => !now.Contains(p) && p.Item1.isTrigger != p.Item2.isTrigger))
			{
				Collider2D trigger = pair.Item1.isTrigger ? pair.Item1 : pair.Item2, other = pair.Item1.isTrigger ? pair.Item2 : pair.Item1;
				if (other != null && other.enabled)
					Engine.SendToObject(other.gameObject, "OnTriggerExit2D", trigger);
			}
			return now;
		}
	}
}
