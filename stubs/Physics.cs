// Stands in for UnityEngine's physics queries: ray and sphere casts against box and mesh-bounds colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual Bounds? LocalBounds() => null;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds? LocalBounds() => new Bounds(center, size);
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		/// <summary>
		/// A mesh collider counts as its mesh's bounds box here, while Unity tests the triangles,
		/// so rays through empty parts of the box hit.
		/// </summary>
		internal override Bounds? LocalBounds() => sharedMesh == null ? (Bounds?)null : sharedMesh.bounds;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~4;

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(ray, 0, maxDistance, layerMask);

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(ray, radius, maxDistance, layerMask);

		// Each collider is an oriented box in its transform's space; the sphere's radius widens the box.
		static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Component c in EngineLoop.components.ToArray())
			{
				if (!(c is Collider col) || col.destroyed || !col.enabled || !col.gameObject.activeInHierarchy || (layerMask >> col.gameObject.layer & 1) == 0) continue;
				Bounds? lb = col.LocalBounds();
				if (lb == null) continue;
				Transform t = col.transform;
				Vector3 s = t.lossyScale;
				// Widening the box by the radius, unlike Unity's rounded sweep, lets a sphere
				// passing near an edge or corner hit.
				Vector3 ext = lb.Value.extents + new Vector3(radius / Math.Abs(s.x), radius / Math.Abs(s.y), radius / Math.Abs(s.z));
				Vector3 lo = lb.Value.center - ext, hi = lb.Value.center + ext;
				Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
					float a = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, b = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
					if (di == 0) { if (oi < a || oi > b) near = float.PositiveInfinity; continue; }
					float t1 = (a - oi) / di, t2 = (b - oi) / di;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near > far || far < 0 || near > maxDistance) continue;
				if (near < 0)
				{
					// A ray starting inside a collider misses it; a sphere starting inside touches it at once.
					if (radius == 0) continue;
					hits.Add(new RaycastHit { collider = col, distance = 0, point = Vector3.zero });
				}
				else hits.Add(new RaycastHit { collider = col, distance = near, point = ray.GetPoint(near) });
			}
			return hits.ToArray();
		}
	}
}
