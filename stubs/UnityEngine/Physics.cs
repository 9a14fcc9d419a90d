// Stand-in for the Unity engine's physics parts: Rigidbody, the colliders and joints kept as state, and
// Physics.Raycast testing enabled colliders on the mask's layers. Nothing is simulated: bodies move only
// through MovePosition and the scripts; AddForce changes the kept velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool isKinematic, useGravity = true, freezeRotation;

		/// <summary>
		/// The transform moves at once here, unlike Unity, which moves the body at the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;

		/// <summary>A force over one step changes the velocity of a body of unit mass.</summary>
		public void AddForce(Vector3 force)
		{
			// Velocity changes at once by force times Time.deltaTime and ignores mass, unlike
			// Unity, which applies the force at the next physics step with mass and the fixed time
			// step.
			if (!isKinematic)
				velocity += force * Time.deltaTime;
		}
		public void AddRelativeForce(Vector3 force) => AddForce(transform.TransformDirection(force));
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>Distance along the ray to where it enters this collider, or a negative number.</summary>
		internal virtual float Hit(Ray ray) => -1;

		/// <summary>Where a ray meets a sphere of that centre and radius, -1 when it misses.</summary>
		internal static float Sphere(Ray ray, Vector3 centre, float radius)
		{
			Vector3 m = ray.origin - centre;
			float b = Vector3.Dot(m, ray.direction);
			float c = Vector3.Dot(m, m) - radius * radius;
			if (c <= 0)
				return 0;
			float d = b * b - c;
			if (b > 0 || d < 0)
				return -1;
			return -b - (float)Math.Sqrt(d);
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float Hit(Ray ray)
		{
			Vector3 s = transform.localScale;
			return Sphere(ray, transform.position, radius * Math.Max(s.x, Math.Max(s.y, s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;

		/// <summary>Marches the ray in small steps against the capsule's axis segment.</summary>
		internal override float Hit(Ray ray)
		{
			float half = Math.Max(0, height / 2 - radius);
			Vector3 a = transform.TransformPoint(Vector3.up * half), b = transform.TransformPoint(-Vector3.up * half);
			float r = radius * Math.Max(transform.localScale.x, transform.localScale.z);
			float best = -1;
			for (int i = 0; i <= 16; i++)
			{
				float hit = Sphere(ray, a + (b - a) * (i / 16f), r);
				if (hit >= 0 && (best < 0 || hit < best))
					best = hit;
			}
			return best;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		/// <summary>Slab test in the box's own space.</summary>
		internal override float Hit(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (Math.Abs(os[i]) > hs[i])
						return -1;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0)
				return -1;
			return Math.Max(near, 0) / d.magnitude;
		}
	}

	/// <summary>
	/// Hit stays at -1, so Raycast never hits a character controller here, unlike Unity, which hits
	/// it as a capsule.
	/// </summary>
	public class CharacterController : Collider { }

	public class HingeJoint : Component
	{
		public Rigidbody connectedBody;
	}

	public class CharacterJoint : Component
	{
		public bool enableProjection;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Player_1", "Player_2", "Player_3", "Animal", "Ragdoll", "Ragdoll_No_Eat" };

		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };

		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
	}

	public static class Physics
	{
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		internal static void Reset() => ignored.Clear();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
				ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
			else
				ignored.Remove((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			// Sphere, capsule and box tests give distance 0 for a ray that starts inside the
			// collider, so such a collider is hit here, unlike Unity, which does not detect it.
			var hits = Engine.Live().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled)
				.Select(c => (collider: c, distance: c.Hit(ray))).Where(h => h.distance >= 0 && h.distance <= maxDistance)
				.OrderBy(h => h.distance).ToList();
			if (hits.Count == 0)
				return false;
			hitInfo = new RaycastHit { collider = hits[0].collider, point = ray.GetPoint(hits[0].distance) };
			return true;
		}
	}
}
