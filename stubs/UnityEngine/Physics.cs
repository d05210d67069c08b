// Part of the Unity engine stand-in: colliders keep their values; rays are cast against box colliders; nothing moves by physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		public virtual Bounds bounds { get { return new Bounds (transform.position, Vector3.zero); } }

		public bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default (RaycastHit);
			return enabled && gameObject.activeInHierarchy && Intersect (ray, maxDistance, ref hitInfo);
		}

		/// <summary>
		/// Any collider type that does not override this is never hit, unlike Unity, where sphere,
		/// capsule and mesh colliders are raycast too.
		/// </summary>
		internal virtual bool Intersect (Ray ray, float maxDistance, ref RaycastHit hitInfo) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get {
				Vector3 h = size * 0.5f;
				var b = new Bounds (transform.TransformPoint (center), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					b.Encapsulate (transform.TransformPoint (center + new Vector3 ((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				}
				return b;
			}
		}

		// The ray against the box in the box's own space (a slab test).
		internal override bool Intersect (Ray ray, float maxDistance, ref RaycastHit hitInfo)
		{
			Vector3 o = transform.InverseTransformPoint (ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint (ray.origin + ray.direction) - center - o;
			Vector3 h = size * 0.5f;
			float near = 0f, far = float.PositiveInfinity;
			for (int a = 0; a < 3; a++) {
				if (Math.Abs (d [a]) < 1e-12f) {
					if (o [a] < -h [a] || o [a] > h [a]) return false;
					continue;
				}
				float t1 = (-h [a] - o [a]) / d [a], t2 = (h [a] - o [a]) / d [a];
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
				if (near > far) return false;
			}
			// d is the image of the world ray's unit direction, so t is a world distance.
			float distance = near;
			// A ray starting inside the box hits it at distance zero here, unlike Unity, where a
			// raycast does not detect a collider that contains its origin.
			if (distance > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint (distance), distance = distance, collider = this };
			return true;
		}
	}

	public struct Ray
	{
		Vector3 directionValue;

		internal Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			directionValue = direction.normalized;
		}

		internal Vector3 origin { get; }

		internal Vector3 direction { get { return directionValue; } }

		internal Vector3 GetPoint (float distance) { return origin + directionValue * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		internal float distance { get; set; }

		public Collider collider { get; set; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		int value;

		public static implicit operator int (LayerMask mask) { return mask.value; }

		// The engine's built-in layers keep their numbers; the project's own layer names (its tag
		// manager is not here) each get the next free user layer, the same one every time.
		public static int NameToLayer (string layerName)
		{
			if (string.IsNullOrEmpty (layerName)) return -1;
			int i = names.IndexOf (layerName);
			if (i >= 0) return i;
			if (names.Count == 32) return -1;
			// An unknown name gets a new layer here, unlike Unity's NameToLayer, which returns -1
			// for a name that is not defined.
			names.Add (layerName);
			return names.Count - 1;
		}
	}

	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Collide = 2,
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast (ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
		}

		// Triggers are hit too (the engine's default).
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			hitInfo = default (RaycastHit);
			bool found = false;
			foreach (RaycastHit hit in Hits (ray, maxDistance, layerMask)) {
				if (found && hit.distance >= hitInfo.distance) continue;
				hitInfo = hit;
				found = true;
			}
			return found;
		}

		public static RaycastHit[] RaycastAll (Ray ray, float maxDistance)
		{
			return new List<RaycastHit> (Hits (ray, maxDistance, DefaultRaycastLayers)).ToArray ();
		}

		static IEnumerable<RaycastHit> Hits (Ray ray, float maxDistance, int layerMask)
		{
			foreach (Object o in Host.LiveObjects (typeof (Collider))) {
				var c = (Collider)o;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast (ray, out RaycastHit hit, maxDistance)) yield return hit;
			}
		}
	}
}
