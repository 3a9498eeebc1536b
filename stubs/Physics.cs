// Plain stand-in for the Unity engine's physics: axis-aligned BoxColliders (rotation and scale
// ignored), Rigidbody marking the objects that get trigger events, raycasts, sphere overlaps and
// OnTriggerEnter. No forces, gravity or collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 min { get { return transform.position + center - size * 0.5f; } }
		internal Vector3 max { get { return transform.position + center + size * 0.5f; } }
	}

	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Line", "StaticObstacle", "MoveFloor" };

		public static int NameToLayer(string name) { return System.Array.IndexOf(names, name); }
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static IEnumerable<BoxCollider> Colliders(int layerMask)
		{
			return GameObject.all.Where(g => (layerMask & (1 << g.layer)) != 0 && g.activeInHierarchy)
				.SelectMany(g => g.GetComponents<BoxCollider>());
		}

		/// <summary>The nearest box the ray enters within maxDistance; boxes holding the origin are not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (var box in Colliders(layerMask))
			{
				float near = float.MinValue, far = float.MaxValue;
				Vector3 min = box.min, max = box.max;
				if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)) continue;
				if (!Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)) continue;
				if (!Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)) continue;
				if (near < 0f || near > far || near > maxDistance || near >= hit.distance) continue;
				hit = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = box };
			}
			return hit.collider != null;
		}

		static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
		{
			if (dir == 0f) return origin >= min && origin <= max;
			float a = (min - origin) / dir, b = (max - origin) / dir;
			near = Mathf.Max(near, Mathf.Min(a, b));
			far = Mathf.Min(far, Mathf.Max(a, b));
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(box =>
			{
				Vector3 min = box.min, max = box.max;
				var nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				return (nearest - position).sqrMagnitude <= radius * radius;
			}).ToArray<Collider>();
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		static bool HasRigidbody(Transform t)
		{
			for (; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		/// <summary>Sends OnTriggerEnter to both objects when a trigger starts to overlap a collider
		/// of an object with a Rigidbody.</summary>
		internal static void CheckTriggers()
		{
			// All layers meet all layers here, while Unity skips pairs turned off in its layer
			// collision matrix.
			var all = Colliders(~0).ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (var body in all.Where(c => HasRigidbody(c.transform)))
				foreach (var trigger in all.Where(c => c.isTrigger && c.gameObject != body.gameObject))
					if (Overlap(trigger, body)) now.Add((trigger, body));
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray())
			{
				if (!pair.Item1 || !pair.Item2 || !pair.Item1.gameObject.activeInHierarchy || !pair.Item2.gameObject.activeInHierarchy) continue;
				pair.Item1.gameObject.SendMessage("OnTriggerEnter", pair.Item2);
				pair.Item2.gameObject.SendMessage("OnTriggerEnter", pair.Item1);
			}
			// A pair that stops overlapping just leaves the set: no OnTriggerExit or OnTriggerStay
			// is sent, though Unity sends both.
			touching = now;
		}
	}
}
