// Stand-in for UnityEngine.Renderer and its kinds: materials (instanced on first .material access), flags and
// bounds kept; nothing is drawn.
namespace UnityEngine
{
	public enum SkinQuality { Auto = 0, Bone4 = 4 }
	public enum ParticleSystemRenderMode { Billboard = 0, Mesh = 4 }

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool ownCopies;
		public bool enabled { get; set; } = true;
		public Bounds bounds { get; set; }
		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; ownCopies = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); ownCopies = false; } }
		public Material material { get { return materials.Length > 0 ? mats[0] : null; } set { sharedMaterial = value; ownCopies = true; } }
		public Material[] materials
		{
			get
			{
				if (!ownCopies)
				{
					// Each copied material's name gets " (own copy)" added in this stub, where
					// Unity adds " (Instance)".
					for (int i = 0; i < mats.Length; i++)
						if (mats[i] != null) { mats[i] = new Material(mats[i]); mats[i].name += " (own copy)"; }
					ownCopies = true;
				}
				return (Material[])mats.Clone();
			}
			set { mats = (Material[])value.Clone(); ownCopies = true; }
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
