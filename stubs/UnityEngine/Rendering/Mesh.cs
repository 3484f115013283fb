// Stand-in for UnityEngine.Mesh, MeshFilter and CombineInstance: vertex data kept in arrays, normals and mesh
// combining computed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] texCoords = new Vector2[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])texCoords.Clone(); } set { texCoords = (Vector2[])value.Clone(); } }
		public int subMeshCount { get { return subMeshes.Count; } }
		public int[] triangles
		{
			get { var all = new List<int>(); foreach (int[] s in subMeshes) all.AddRange(s); return all.ToArray(); }
			// No check that the indices fit the vertex array, unlike Unity, which refuses
			// out-of-range indices and logs an error.
			set { subMeshes = new List<int[]> { (int[])value.Clone() }; }
		}
		public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
		public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; texCoords = new Vector2[0]; subMeshes = new List<int[]> { new int[0] }; }
		public void RecalculateNormals()
		{
			Vector3[] v = verts, n = new Vector3[v.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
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
			verts = vs.ToArray(); norms = ns.ToArray(); texCoords = uvs.ToArray();
			subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : subs;
		}
	}
	public class MeshFilter : Component
	{
		Mesh assigned;
		bool ownCopy;
		public Mesh sharedMesh { get { return assigned; } set { assigned = value; ownCopy = false; } }
		public Mesh mesh
		{
			get
			{
				// The copy gets " (own copy)" appended to its name, while Unity appends "
				// Instance".
				if (!ownCopy && assigned != null) { assigned = (Mesh)Instantiate(assigned); assigned.name += " (own copy)"; }
				ownCopy = true;
				return assigned;
			}
			set { assigned = value; ownCopy = true; }
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}
}
