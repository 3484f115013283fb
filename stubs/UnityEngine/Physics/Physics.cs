// Stand-in for UnityEngine.Physics: no physics scene exists; a ray hits the nearest world box of the enabled colliders of the
// active objects on its layers, and each fixed step tells a trigger and the collider it overlaps (by their world boxes), one
// of them on a rigidbody, when one enters or leaves the other.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float nearest = 0f;
			foreach (var go in StandIn.Engine.GameObjects())
				if (go.activeInHierarchy && (layerMask & 1 << go.layer) != 0)
					foreach (var c in go.componentList)
						if (c is Collider col && col.enabled && Enter(ray, col.WorldBounds(), out float d) && d <= maxDistance && (hitInfo.collider == null || d < nearest))
						{
							nearest = d;
							hitInfo = new RaycastHit { collider = col, point = ray.GetPoint(d) };
						}
			return hitInfo.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

		// How far along the ray it enters the box (axis by axis, the slabs); a ray that starts inside does not hit it, as in Unity.
		static bool Enter(Ray ray, Bounds box, out float distance)
		{
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { box.min.x, box.min.y, box.min.z }, max = { box.max.x, box.max.y, box.max.z };
			float near = float.NegativeInfinity, far = Mathf.Infinity;
			for (int i = 0; i < 3; i++)
			{
				if (dir[i] == 0f)
				{
					if (o[i] < min[i] || o[i] > max[i]) far = float.NegativeInfinity;
					continue;
				}
				float t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0f;
		}

		// The pairs that overlapped at the last step.
		static HashSet<(Collider, Collider)> lastOverlaps = new HashSet<(Collider, Collider)>();

		// After FixedUpdate: the enabled colliders of the active objects, two by two, a trigger among them and not on the same
		// rigidbody (nor both on none); a pair that starts to overlap gets OnTriggerEnter, one that stops OnTriggerExit
		// (not when a collider is gone or off), on the scripts of each collider's object and of its rigidbody's.
		internal static void Step()
		{
			var colliders = new List<Collider>();
			foreach (var go in StandIn.Engine.GameObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.componentList)
						if (c is Collider col && col.enabled) colliders.Add(col);
			var bodies = colliders.ConvertAll(c => c.GetComponentInParent<Rigidbody>());
			var boxes = colliders.ConvertAll(c => c.WorldBounds());
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if (!colliders[i].isTrigger && !colliders[j].isTrigger || bodies[i] == bodies[j])
						continue;
					Vector3 amin = boxes[i].min, amax = boxes[i].max, bmin = boxes[j].min, bmax = boxes[j].max;
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z)
						continue;
					touching.Add((colliders[i], colliders[j]));
					if (!lastOverlaps.Contains((colliders[i], colliders[j])))
					{
						Send(colliders[i], bodies[i], "OnTriggerEnter", colliders[j]);
						Send(colliders[j], bodies[j], "OnTriggerEnter", colliders[i]);
					}
				}
			var live = new HashSet<Collider>(colliders);
			foreach (var p in lastOverlaps)
			{
				if (touching.Contains(p) || !live.Contains(p.Item1) || !live.Contains(p.Item2))
					continue;
				Send(p.Item1, p.Item1.GetComponentInParent<Rigidbody>(), "OnTriggerExit", p.Item2);
				Send(p.Item2, p.Item2.GetComponentInParent<Rigidbody>(), "OnTriggerExit", p.Item1);
			}
			lastOverlaps = touching;
		}

		static void Send(Collider c, Rigidbody body, string message, Collider other)
		{
			var gos = body == null || body.gameObject == c.gameObject ? new[] { c.gameObject } : new[] { c.gameObject, body.gameObject };
			StandIn.Engine.SendMessage(gos, message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
