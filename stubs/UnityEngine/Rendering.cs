// Stand-in for the Unity engine: renderers, sprites, text meshes, particles and animators. Nothing is drawn;
// a renderer is visible while it is enabled, active and its bounds meet the main camera's view.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public bool isVisible { get; private set; }

		/// <summary>A point at the object's position, unless the renderer knows its size.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>Going from visible to not sends OnBecameInvisible to the object, while it is active.</summary>
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in Engine.objects.ToList())
				foreach (Renderer r in go.components.OfType<Renderer>().ToList())
				{
					if (go.destroyed || Engine.IsAsset(go))
						continue;
					bool now = cam != null && r.enabled && go.activeInHierarchy && Camera.Overlaps2D(cam.ViewBox, r.bounds);
					bool was = r.isVisible;
					r.isVisible = now;
					if (was && !now)
						Engine.SendToObject(go, "OnBecameInvisible");
				}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		/// <summary>The sprite's size times the object's scale, at its position.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Vector3 s = transform.lossyScale, size = Vector3.Scale(sprite.bounds.size, s);
				return new Bounds(transform.position + Vector3.Scale(sprite.bounds.center, s), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class Texture2D : Object
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public int width { get; private set; }
		public int height { get; private set; }
	}

	/// <summary>A blank placeholder: only its size counts.</summary>
	public sealed class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Bounds bounds { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { rect = rect, bounds = new Bounds(center, size), name = texture.name };
		}
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		private Particle[] _particles = new Particle[0];

		public float startSize = 1f;
		public float startSpeed = 5f;
		public float duration = 5f;

		public bool isPlaying { get; private set; }
		public int particleCount { get { return _particles.Length; } }

		public struct Particle
		{
			public Vector3 position;
		}

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		/// <summary>Replaces the live particles with the first size of the given ones.</summary>
		public void SetParticles(Particle[] particles, int size) { _particles = particles.Take(size).ToArray(); }
	}

	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { _bools[name] = value; }
		public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
		/// <summary>There is no state machine here to take the trigger.</summary>
		public void SetTrigger(string name) { }
	}
}
