// Stand-in for UnityEngine.Renderer and its kinds: materials (instanced on first .material access), flags and
// bounds kept; nothing is drawn.
namespace UnityEngine
{
	public enum SkinQuality { Auto = 0, Bone4 = 4 }
	public enum ParticleSystemRenderMode { Billboard = 0, Mesh = 4 }

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;
		public bool enabled { get; set; } = true;
		public Bounds bounds { get; set; }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }
		public Material material { get { return materials.Length > 0 ? m_Materials[0] : null; } set { sharedMaterial = value; m_Instanced = true; } }
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null) { m_Materials[i] = new Material(m_Materials[i]); m_Materials[i].name += " (Instance)"; }
					m_Instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public SkinQuality quality { get; set; }
	}
	public class TrailRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderMode renderMode { get; set; }
	}
}
