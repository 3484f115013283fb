// Stand-in for UnityEngine.Camera: projection settings and plain pinhole/orthographic point conversions; nothing renders.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
	public enum DepthTextureMode { None = 0, Depth = 1 }

	public class Camera : Behaviour
	{
		float fixedAspect = -1f;
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public DepthTextureMode depthTextureMode { get; set; }
		float[] cullDistances = new float[32];
		public float[] layerCullDistances { get { return (float[])cullDistances.Clone(); } set { cullDistances = (float[])value.Clone(); } }
		public RenderTexture targetTexture { get; set; }
		float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; }
			set { fixedAspect = value; }
		}

		/// <summary>
		/// Always null in this stub, unlike Unity, where it is the camera being rendered during
		/// render callbacks.
		/// </summary>
		public static Camera current { get { return null; } }
		public static Camera[] allCameras { get { return System.Array.FindAll(FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled); } }
		public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }

		/// <summary>
		/// Does nothing here, unlike Unity, which renders the camera's view at once.
		/// </summary>
		public void Render() { }

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
	}
}
