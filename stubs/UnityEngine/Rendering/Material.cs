// Stand-in for UnityEngine.Material and Shader: shaders are named placeholders (none are compiled); material
// properties are kept in a dictionary keyed by property id.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<int, object> m_Props = new Dictionary<int, object>();
		int m_RenderQueue = -1;
		internal Material() { name = ""; }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; m_RenderQueue = source.m_RenderQueue;
			m_Props = source.m_Props;
		}
		public Shader shader { get; set; }
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : shader != null ? shader.renderQueue : 2000; } set { m_RenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale
		{
			get { object v; return m_Props.TryGetValue(Shader.PropertyToID("_MainTex_ST"), out v) ? (Vector2)(Vector4)v : Vector2.one; }
			set { Vector4 st = GetVector("_MainTex_ST"); st.x = value.x; st.y = value.y; SetVector("_MainTex_ST", st); }
		}
		// Written as a new dictionary, so a shallow copy (Instantiate) never shares later changes.
		void Put(int id, object v) { var d = new Dictionary<int, object>(m_Props); d[id] = v; m_Props = d; }
		T Get<T>(int id) { object v; return m_Props.TryGetValue(id, out v) && v is T t ? t : default(T); }
		public void SetFloat(string name, float value) { Put(Shader.PropertyToID(name), value); }
		public void SetFloat(int id, float value) { Put(id, value); }
		public void SetColor(string name, Color value) { Put(Shader.PropertyToID(name), value); }
		public void SetColor(int id, Color value) { Put(id, value); }
		public Color GetColor(string name) { return Get<Color>(Shader.PropertyToID(name)); }
		public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
		public void SetVector(int id, Vector4 value) { Put(id, value); }
		public Vector4 GetVector(string name) { return Get<Vector4>(Shader.PropertyToID(name)); }
		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public void SetTexture(int id, Texture value) { Put(id, value); }
		public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name)); }
		public void SetMatrix(int id, Matrix4x4 value) { Put(id, value); }
		public bool SetPass(int pass) { return true; }
		public void CopyPropertiesFromMaterial(Material mat) { m_Props = mat.m_Props; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		public static int globalMaximumLOD { get; set; } = int.MaxValue;
		public int renderQueue { get { return 2000; } }
		public bool isSupported { get { return true; } }
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null) return null;
			if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name)
		{
			int id;
			lock (s_Ids) if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
			return id;
		}
		public static void WarmupAllShaders() { }
	}
}
