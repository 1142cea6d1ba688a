// Stand-in for the Unity engine's built-in components and assets (physics, lights, sound, cameras,
// meshes, materials, particles) and for UnityEngine.UI's Image and Text. Plain: bodies move by
// their velocity, colliders are boxes; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
	}

	// A box of the given size, centred on its transform; its body is the nearest Rigidbody above.
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		internal Rigidbody body => GetComponentInParents();
		Rigidbody GetComponentInParents()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.rigidbody) return t.rigidbody;
			return null;
		}
		/// <summary>
		/// min and max ignore the transform's rotation and scale, unlike Unity's BoxCollider, which
		/// turns and scales with its object.
		/// </summary>
		internal Vector3 min => transform.position - size / 2;
		internal Vector3 max => transform.position + size / 2;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
		public Collider collider;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() => Host.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList();

		public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray.origin, ray.direction, out _, maxDistance);

		// Slab test against every box, leaving out a box that the ray starts in.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders())
			{
				float near = 0, far = maxDistance;
				bool inside = true;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float o = Axis(origin, i), dir = Axis(d, i), lo = Axis(c.min, i), hi = Axis(c.max, i);
					inside &= o > lo && o < hi;
					if (dir == 0) { if (o < lo || o > hi) near = far + 1; continue; }
					float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (!inside && near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { distance = near, point = origin + d * near, collider = c };
			}
			return hitInfo.collider != null;
		}

		static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		// Moves every body by its velocity, then tells both sides of each box pair that begins to overlap.
		internal static void Step(float dt)
		{
			foreach (var rb in Host.all.Where(g => g.activeInHierarchy).Select(g => g.rigidbody).Where(r => r).ToList())
				rb.transform.position += rb.velocity * dt;
			var cs = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					if (a.body == b.body) continue;
					Vector3 lo = new Vector3(Mathf.Max(a.min.x, b.min.x), Mathf.Max(a.min.y, b.min.y), Mathf.Max(a.min.z, b.min.z));
					Vector3 hi = new Vector3(Mathf.Min(a.max.x, b.max.x), Mathf.Min(a.max.y, b.max.y), Mathf.Min(a.max.z, b.max.z));
					if (hi.x <= lo.x || hi.y <= lo.y || hi.z <= lo.z) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					// The normal lies along the axis of least overlap.
					Vector3 o = hi - lo, ab = a.transform.position - b.transform.position;
					Vector3 n = o.x <= o.y && o.x <= o.z ? new Vector3(ab.x < 0 ? -1 : 1, 0, 0) : o.y <= o.z ? new Vector3(0, ab.y < 0 ? -1 : 1, 0) : new Vector3(0, 0, ab.z < 0 ? -1 : 1);
					Tell(a, b, (lo + hi) / 2, n);
					Tell(b, a, (lo + hi) / 2, -n);
				}
			touching = now;
		}

		static void Tell(Collider self, Collider other, Vector3 point, Vector3 normal)
		{
			Vector3 v = self.body ? self.body.velocity : Vector3.zero, w = other.body ? other.body.velocity : Vector3.zero;
			var c = new Collision
			{
				contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } },
				relativeVelocity = w - v,
				collider = other
			};
			GameObject target = self.body ? self.body.gameObject : self.gameObject;
			foreach (var mb in target.components.OfType<MonoBehaviour>().ToList()) mb.Call("OnCollisionEnter", c);
		}
	}

	public class Light : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying;
		/// <summary>
		/// Play only sets the flag, which then stays true; in Unity, isPlaying turns false when the
		/// clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float[] layerCullDistances = new float[32];
		public static Camera main => Host.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
	}

	public class Texture : Object { }
	public class Cubemap : Texture { }

	// Keeps what is set on it, by property name.
	public class Material : Object
	{
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetTexture(string name, Texture value) => values[name] = value;
		public void SetColor(string name, Color value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public void SetTextureOffset(string name, Vector2 value) => values[name + "_Offset"] = value;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>
		/// A plain field here, whereas Unity's Renderer.materials getter hands back instanced
		/// copies.
		/// </summary>
		public Material[] materials;
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Color32[] colors = new Color32[0];
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		public Color32[] colors32 { get => (Color32[])colors.Clone(); set => colors = (Color32[])value.Clone(); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity's, which recomputes the bounds.
		/// </summary>
		public void RecalculateBounds() { }
	}

	// Like the engine, the first read of mesh gives this filter a copy of its own.
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh own;
		public Mesh mesh => own ??= new Mesh { name = sharedMesh.name, vertices = sharedMesh.vertices, colors32 = sharedMesh.colors32 };
	}

	public class ParticleEmitter : Component
	{
		public float minEmission, maxEmission;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Image : Graphic
	{
		public float fillAmount = 1;
	}

	public class Text : Graphic
	{
		public string text;
	}
}
