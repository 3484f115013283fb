// Stand-in for UnityEngine.Transform: keeps parent, children, local position, rotation and scale; world values are computed through the parents.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_Pos, m_Scale = Vector3.one;
		Quaternion m_Rot = Quaternion.identity;
		Vector3? m_EulerHint;
		internal void CopyLocal(Transform s) { m_Pos = s.m_Pos; m_Rot = s.m_Rot; m_Scale = s.m_Scale; m_EulerHint = s.m_EulerHint; }

		public Vector3 localPosition { get { return m_Pos; } set { m_Pos = value; } }
		public Quaternion localRotation { get { return m_Rot; } set { m_Rot = value; m_EulerHint = null; } }
		public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }
		public Vector3 localEulerAngles
		{
			get { return m_EulerHint ?? m_Rot.eulerAngles; }
			set { m_Rot = Quaternion.Euler(value); m_EulerHint = value; }
		}
		public Vector3 position
		{
			get { return m_Parent == null ? m_Pos : m_Parent.TransformPoint(m_Pos); }
			set { m_Pos = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_Rot : m_Parent.rotation * m_Rot; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_Scale : Vector3.Scale(m_Parent.lossyScale, m_Scale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { var v = m_Pos + m_Rot * Vector3.Scale(m_Scale, p); return m_Parent == null ? v : m_Parent.TransformPoint(v); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_Rot) * (p - m_Pos), m_Scale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { var r = m_Rot * Vector3.Scale(m_Scale, v); return m_Parent == null ? r : m_Parent.TransformVector(r); }
		static Vector3 Div(Vector3 a, Vector3 s) { return new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z); }

		public void Rotate(float x, float y, float z) { localRotation = m_Rot * Quaternion.Euler(x, y, z); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = m_Rot * Quaternion.AngleAxis(angle, axis);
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

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public int GetChildCount() { return m_Children.Count; }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			if (p != null && IsAncestor(p)) { Debug.LogError("Cannot parent a transform to its own child"); return; }
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool was = m_GameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				m_Scale = p == null ? scale : Div(scale, p.lossyScale);
			}
			Engine.ParentChanged(this, was);
		}
		bool IsAncestor(Transform p) { for (var t = p; t != null; t = t.m_Parent) if (t == this) return true; return false; }
		public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null); }

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in t.m_Children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public IEnumerator GetEnumerator() { for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i]; }
	}
}
