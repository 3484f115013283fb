// Stand-in for UnityEngine.Transform: keeps parent, children, local position, rotation and scale; world values are computed through the parents.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentLink;
		internal readonly List<Transform> childList = new List<Transform>();
		Vector3 pos, scale = Vector3.one;
		Quaternion rot = Quaternion.identity;
		Vector3? eulerHint;
		internal void CopyLocal(Transform s) { pos = s.pos; rot = s.rot; scale = s.scale; eulerHint = s.eulerHint; }

		public Vector3 localPosition { get { return pos; } set { pos = value; } }
		public Quaternion localRotation { get { return rot; } set { rot = value; eulerHint = null; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 localEulerAngles
		{
			get { return eulerHint ?? rot.eulerAngles; }
			set { rot = Quaternion.Euler(value); eulerHint = value; }
		}
		public Vector3 position
		{
			get { return parentLink == null ? pos : parentLink.TransformPoint(pos); }
			set { pos = parentLink == null ? value : parentLink.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentLink == null ? rot : parentLink.rotation * rot; }
			set { localRotation = parentLink == null ? value : Quaternion.Inverse(parentLink.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// The scales are multiplied axis by axis without the parent's rotation, so a rotated
		/// parent with non-uniform scale gives other values than Unity.
		/// </summary>
		public Vector3 lossyScale { get { return parentLink == null ? scale : Vector3.Scale(parentLink.lossyScale, scale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { var v = pos + rot * Vector3.Scale(scale, p); return parentLink == null ? v : parentLink.TransformPoint(v); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentLink != null) p = parentLink.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(rot) * (p - pos), scale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { var r = rot * Vector3.Scale(scale, v); return parentLink == null ? r : parentLink.TransformVector(r); }
		static Vector3 Div(Vector3 a, Vector3 s) { return new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z); }

		public void Rotate(float x, float y, float z) { localRotation = rot * Quaternion.Euler(x, y, z); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = rot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return parentLink; } set { SetParent(value); } }
		public Transform root { get { var t = this; while (t.parentLink != null) t = t.parentLink; return t; } }
		public int childCount { get { return childList.Count; } }
		public Transform GetChild(int index) { return childList[index]; }
		public int GetChildCount() { return childList.Count; }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentLink) return;
			if (p != null && IsAncestor(p)) { Debug.LogError("SetParent: " + p.name + " lies under " + name + ", so it cannot be its parent"); return; }
			Vector3 worldPos = position, worldScale = lossyScale; Quaternion worldRot = rotation;
			bool was = owner.activeInHierarchy;
			parentLink?.childList.Remove(this);
			parentLink = p;
			p?.childList.Add(this);
			if (worldPositionStays)
			{
				position = worldPos; rotation = worldRot;
				scale = p == null ? worldScale : Div(worldScale, p.lossyScale);
			}
			Engine.ParentChanged(this, was);
		}
		bool IsAncestor(Transform p) { for (var t = p; t != null; t = t.parentLink) if (t == this) return true; return false; }
		public void DetachChildren() { foreach (var c in childList.ToArray()) c.SetParent(null); }

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in t.childList) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public IEnumerator GetEnumerator() { for (int i = 0; i < childList.Count; i++) yield return childList[i]; }
	}
}
