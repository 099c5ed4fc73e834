// Stand-in for Physics raycasts, RaycastHit and the box collider: rays against enabled colliders' boxes, no bodies.
using System.Collections.Generic;
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// A plain Collider never reports a hit, so only box colliders are struck by rays, whereas
		/// Unity hits every collider shape.
		/// </summary>
		internal virtual bool Intersect(Vector3 v3Origin, Vector3 v3Direction, out float fT) { fT = 0f; return false; }
		/// <summary>
		/// A plain collider's bounds are a zero-size box at its position, not the shape's extent as
		/// in Unity.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 v3Min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), v3Max = -v3Min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
					v3Min = new Vector3(Mathf.Min(v3Min.x, p.x), Mathf.Min(v3Min.y, p.y), Mathf.Min(v3Min.z, p.z));
					v3Max = new Vector3(Mathf.Max(v3Max.x, p.x), Mathf.Max(v3Max.y, p.y), Mathf.Max(v3Max.z, p.z));
				}
				return new Bounds((v3Min + v3Max) * 0.5f, v3Max - v3Min);
			}
		}

		internal override bool Intersect(Vector3 v3Origin, Vector3 v3Direction, out float fT)
		{
			Vector3 o = transform.InverseTransformPoint(v3Origin) - center, d = transform.InverseTransformPoint(v3Origin + v3Direction) - center - o;
			float fMin = float.NegativeInfinity, fMax = float.PositiveInfinity;
			bool bHit = Slab(o.x, d.x, size.x * 0.5f, ref fMin, ref fMax) && Slab(o.y, d.y, size.y * 0.5f, ref fMin, ref fMax) && Slab(o.z, d.z, size.z * 0.5f, ref fMin, ref fMax);
			fT = fMin;
			return bHit && fMin >= 0f;
		}
		static bool Slab(float o, float d, float h, ref float fMin, ref float fMax)
		{
			if (Mathf.Abs(d) < 1e-9f) return Mathf.Abs(o) <= h;
			float t1 = (-h - o) / d, t2 = (h - o) / d;
			fMin = Mathf.Max(fMin, Mathf.Min(t1, t2));
			fMax = Mathf.Min(fMax, Mathf.Max(t1, t2));
			return fMin <= fMax;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> l = new List<RaycastHit>();
			direction = direction.normalized;
			foreach (GameObject go in UnityHost.s_lObjects)
			{
				if (((1 << go.layer) & layerMask) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_lComponents)
				{
					Collider oCol = c as Collider;
					float f;
					if (oCol != null && oCol.enabled && !c.m_bDestroyed && oCol.Intersect(origin, direction, out f) && f <= maxDistance)
						l.Add(new RaycastHit { collider = oCol, distance = f });
				}
			}
			// Hits come nearest first here; Unity's RaycastAll returns them in no set order.
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] a = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = a.Length > 0 ? a[0] : new RaycastHit();
			return a.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
	}
}
