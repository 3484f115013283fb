// Stand-in for UnityEngine.Ray, Plane, RaycastHit and RaycastHit2D: rays, plane intersection and hit records.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; }
		public Vector3 direction { get; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct Plane
	{
		readonly Vector3 normal, anyPoint;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; anyPoint = inPoint; }
		// How far along the ray it meets the plane; a ray along the plane, or one that points away, does not.
		public bool Raycast(Ray ray, out float enter)
		{
			float towards = Vector3.Dot(ray.direction, normal);
			enter = Math.Abs(towards) < 1e-6f ? 0f : Vector3.Dot(anyPoint - ray.origin, normal) / towards;
			return enter > 0f;
		}
	}

	public struct RaycastHit2D
	{
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
	}
}
