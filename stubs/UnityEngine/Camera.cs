// Stand-in for the Unity engine: an orthographic camera looking down +z, and its view box.
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private float? _aspect;

		public float orthographicSize = 5f;

		/// <summary>The active, enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.SceneObjects().Where(go => go.tag == "MainCamera").Select(go => go.camera).FirstOrDefault(c => c != null && c.enabled); }
		}

		public float aspect
		{
			get { return _aspect ?? (float)Screen.width / Screen.height; }
			set { _aspect = value; }
		}

		public void ResetAspect() { _aspect = null; }

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}

		/// <summary>What the camera sees, flat in z.</summary>
		internal Bounds ViewBox
		{
			get { return new Bounds(transform.position, new Vector3(2f * orthographicSize * aspect, 2f * orthographicSize, 0f)); }
		}

		/// <summary>Overlap in x and y alone, as a 2D view sees it.</summary>
		internal static bool Overlaps2D(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
		}
	}

	public static class GeometryUtility
	{
		/// <summary>The four sides of the camera's view box, normals pointing in.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Bounds v = camera.ViewBox;
			return new[]
			{
				new Plane(Vector3.right, -v.min.x), new Plane(Vector3.right * -1f, v.max.x),
				new Plane(Vector3.up, -v.min.y), new Plane(Vector3.up * -1f, v.max.y)
			};
		}

		/// <summary>False when the box lies wholly outside any plane.</summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				Vector3 far = new Vector3(p.normal.x >= 0 ? bounds.max.x : bounds.min.x, p.normal.y >= 0 ? bounds.max.y : bounds.min.y, p.normal.z >= 0 ? bounds.max.z : bounds.min.z);
				if (p.GetDistanceToPoint(far) < 0)
					return false;
			}
			return true;
		}
	}
}
