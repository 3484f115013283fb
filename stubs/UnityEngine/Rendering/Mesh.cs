// Stand-in for UnityEngine.Mesh, MeshFilter and CombineInstance: vertex data kept in arrays, normals and mesh
// combining computed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public int subMeshCount { get { return m_SubMeshes.Count; } }
		public int[] triangles
		{
			get { var all = new List<int>(); foreach (int[] s in m_SubMeshes) all.AddRange(s); return all.ToArray(); }
			set { m_SubMeshes = new List<int[]> { (int[])value.Clone() }; }
		}
		public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
		public void Clear() { m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_SubMeshes = new List<int[]> { new int[0] }; }
		public void RecalculateNormals()
		{
			Vector3[] v = m_Vertices, n = new Vector3[v.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var vs = new List<Vector3>(); var ns = new List<Vector3>(); var uvs = new List<Vector2>(); var subs = new List<int[]>(); var merged = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int baseIndex = vs.Count;
				Vector3[] cv = ci.mesh.vertices, cn = ci.mesh.normals;
				Vector2[] cu = ci.mesh.uv;
				for (int i = 0; i < cv.Length; i++)
				{
					vs.Add(useMatrices ? ci.transform.MultiplyPoint3x4(cv[i]) : cv[i]);
					Vector3 nn = i < cn.Length ? cn[i] : Vector3.zero;
					ns.Add(useMatrices ? ci.transform.MultiplyVector(nn).normalized : nn);
					uvs.Add(i < cu.Length ? cu[i] : Vector2.zero);
				}
				int[] tri = ci.mesh.GetTriangles(ci.subMeshIndex);
				for (int i = 0; i < tri.Length; i++) tri[i] += baseIndex;
				if (mergeSubMeshes) merged.AddRange(tri); else subs.Add(tri);
			}
			m_Vertices = vs.ToArray(); m_Normals = ns.ToArray(); m_Uv = uvs.ToArray();
			m_SubMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : subs;
		}
	}
	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Instanced;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced && m_Mesh != null) { m_Mesh = (Mesh)Instantiate(m_Mesh); m_Mesh.name += " Instance"; }
				m_Instanced = true;
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}
}
