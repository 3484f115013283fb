// Stand-in for UnityEngine.Material and Shader: shaders are named placeholders (none are compiled); material
// properties are kept in a dictionary keyed by property id.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<int, object> props = new Dictionary<int, object>();
		int queue = -1;
		internal Material() { name = ""; }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; queue = source.queue;
			props = source.props;
		}
		public Shader shader { get; set; }
		public int renderQueue { get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; } set { queue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale
		{
			get { object v; return props.TryGetValue(Shader.PropertyToID("_MainTex_ST"), out v) ? (Vector2)(Vector4)v : Vector2.one; }
			set { Vector4 st = GetVector("_MainTex_ST"); st.x = value.x; st.y = value.y; SetVector("_MainTex_ST", st); }
		}
		// Written as a new dictionary, so a shallow copy (Instantiate) never shares later changes.
		void Put(int id, object v) { var d = new Dictionary<int, object>(props); d[id] = v; props = d; }
		T Get<T>(int id) { object v; return props.TryGetValue(id, out v) && v is T t ? t : default(T); }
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
		/// <summary>
		/// Always true here, whatever the pass, unlike Unity, which can return false for a pass
		/// that should not be rendered.
		/// </summary>
		public bool SetPass(int pass) { return true; }
		public void CopyPropertiesFromMaterial(Material mat) { props = mat.props; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static int globalMaximumLOD { get; set; } = int.MaxValue;
		/// <summary>
		/// Fixed at 2000 in this stub, unlike Unity, which reads the queue the shader declares.
		/// </summary>
		public int renderQueue { get { return 2000; } }
		public bool isSupported { get { return true; } }
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null) return null;
			// Any name yields a shader in this stub, unlike Unity, where a name that matches no
			// shader gives null.
			if (!shaders.TryGetValue(name, out s) || s == null) shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name)
		{
			int id;
			lock (propertyIds) if (!propertyIds.TryGetValue(name, out id)) propertyIds[name] = id = propertyIds.Count + 1;
			return id;
		}
		public static void WarmupAllShaders() { }
	}
}
