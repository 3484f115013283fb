/*
 * Lets a mesh or particle renderer sort and clip with NGUI widgets. The material's render queue is
 * set just after a base widget's draw call or panel. The panel's clip rectangles and a
 * world-to-panel matrix are copied into the material's shader properties. Start resolves the
 * renderer and disables the component without a renderer or base widget. LateUpdate then applies
 * the settings each frame, or once per enable when RunOnce is set in play mode.
 */
using UnityEngine;

public class UIRenderAdapter : MonoBehaviour {

	[Header("基准UIWidget，尽量使用同一UIPanel下的UISprite")]
	public UIWidget BaseWidget;

	public int RenderQueueOffset=1;
	public int RenderQueue = 0;
	public bool RunOnce=true;

	private static int[] _clipRange=null;
	private static int[] _clipArgs=null;
	private static Matrix4x4 _matrix =new Matrix4x4();
	private static int _world2PanelLocal;
	public bool UseSharedMaterial=false;
	
	private Renderer _render;
	private bool _done=false;
	private Transform _camTrans;
	
	public void Start()
	{
		// Looks up a Renderer, then the ParticleSystem's renderer on the same object, then a
		// MeshRenderer.
		_render=GetComponent<Renderer>();
		if(_render==null)
		{
			ParticleSystem _parSys=GetComponent<ParticleSystem>();
			if(_parSys)
			{
				_render=_parSys.GetComponent<Renderer> ();
			}
		}
		
		if(_render==null)
		{
			_render=GetComponent<MeshRenderer>();
		}
		
		if(_render==null || BaseWidget==null)
		{
			
			enabled=false;
		}
		
		setPropertyIDs();
	}
	
	public void OnEnable()
	{
		// Clearing the flag makes a RunOnce adapter apply again after each re-enable.
		_done=false;
	}
	
	public void LateUpdate()
	{
		if(RunOnce)
		{
			if(_done && Application.isPlaying)
			{
				return;
			}
		}
		// Edit mode always uses the shared material, so no per-object material instance is created
		// outside play mode.
		Material mat=UseSharedMaterial || !Application.isPlaying ? _render.sharedMaterial : _render.material;
		
		if(mat!=null){
			
			// For example, a draw call with final queue 3000 and offset 1 gives 3001. With neither
			// a draw call nor a panel, it returns without setting _done, so it retries next frame.
			if(BaseWidget.drawCall!=null){
				mat.renderQueue=BaseWidget.drawCall.finalRenderQueue + RenderQueueOffset;
				RenderQueue = mat.renderQueue;

				measureClips(BaseWidget.panel, mat);
				
			}else if(BaseWidget.panel!=null){
				mat.renderQueue=BaseWidget.panel.startingRenderQueue + RenderQueueOffset;
				RenderQueue = mat.renderQueue;

				measureClips(BaseWidget.panel, mat);
				
			}else{
				return;
			}
		}else{
			D.LogError("mat is null!!");
		}
		_done=true;
	}
	
	
	private void measureClips(UIPanel panel,Material mat)
	{
		if (panel == null || panel.clipping == UIDrawCall.Clipping.None || mat.shader == null)
			return;

		setPropertyIDs ();
		
		int s = panel.clipCount;
		
		if (s == 0)
			return;
		
		// Switches to the shader variant for the clip count. For example, "Foo" with two clips
		// becomes "Foo 2". If that shader cannot be found, the material keeps its shader and no
		// clip data is set.
		string baseName=mat.shader.name;
		
		if (!baseName.EndsWith(" " + s))
		{
			baseName=baseName+" "+s;
			Shader shader=Shader.Find(baseName);
			if (shader)
			{
				mat.shader=shader;
			}
			else
			{
				return;
			}
		}
		
		UIPanel p = panel;
		// Walks from the panel through its parents. Only clipping panels use a property slot, so i
		// counts clipping panels only.
		for (int i = 0; p != null; p = p.parentPanel)
		{
			if (!p.hasClipping) continue;
			// Figure out the pass's offset
			float angle = 0f;
			Vector4 v = p.drawCallClipRange;
			
			// A parent's clip range is shifted by the child panel's position in the parent's space
			// and rotated by the z-angle difference between the two.
			if (p != panel)
			{
				Vector3 offset = p.cachedTransform.InverseTransformPoint(panel.cachedTransform.position);
				v.x -= offset.x;
				v.y -= offset.y;
				
				// Take the panel's rotation into consideration
				Vector3 rot = panel.cachedTransform.rotation.eulerAngles;
				Vector3 rot2 = p.cachedTransform.rotation.eulerAngles;
				Vector3 rd = rot2 - rot;
				
				// Normalize the angles
				rd.x = NGUIMath.WrapAngle(rd.x);
				rd.y = NGUIMath.WrapAngle(rd.y);
				rd.z = NGUIMath.WrapAngle(rd.z);
				
				// We can only adjust the rendering of rotation along Z axis
				if (Mathf.Abs(rd.x) > 0.001f || Mathf.Abs(rd.y) > 0.001f)
				{
					D.LogWarning("Panel can only be clipped properly if X and Y rotation is left at 0", panel);
				}
				angle = rd.z;
			}
			setClipping(i++, v, p.clipSoftness, angle,  mat);
		}
		
		Transform transform = panel.cachedTransform;
		// Particle renderers not in mesh mode use a position relative to the anchor camera, or the
		// root when there is none.
		if(_render is ParticleSystemRenderer &&  ((ParticleSystemRenderer)_render).renderMode!=ParticleSystemRenderMode.Mesh)
		{
			if(_camTrans==null)
			{
				Camera cam=BaseWidget.anchorCamera;
				_camTrans = (cam==null?transform.root:cam.transform);
			}
			
			_matrix.SetTRS(transform.position - _camTrans.position, transform.rotation, transform.lossyScale);
		}
		else
		{
			_matrix.SetTRS(transform.position, transform.rotation, transform.lossyScale);
		}
		Matrix4x4 matrix= _matrix.inverse;
		mat.SetMatrix(_world2PanelLocal, matrix);
		
	}
	
	
	
	/// <summary>
	/// Convenience function that sets the appropriate shader properties to enable clipping.
	/// </summary>
	
	private void setClipping (int index, Vector4 cr, Vector2 soft, float angle, Material mat)
	{
		
		angle *= -Mathf.Deg2Rad;
		
		// With no softness the factor stays 1000. Otherwise it is the clip size over the softness,
		// so width 200 with softness 10 gives 20.
		Vector2 soft2 = new Vector2(1000f, 1000f);
		
		if (soft.x > 0f) soft2.x = cr.z / soft.x;
		if (soft.y > 0f) soft2.y = cr.w / soft.y;
		// The range is stored as offset and scale, (-x/z, -y/w, 1/z, 1/w). Slots beyond the cached
		// ID arrays, four entries, are skipped.
		if(index<_clipRange.Length)
		{
			mat.SetVector(_clipRange[index], new Vector4(-cr.x / cr.z, -cr.y / cr.w, 1f / cr.z, 1f / cr.w));
			mat.SetVector(_clipArgs[index], new Vector4(soft2.x, soft2.y, Mathf.Sin(angle), Mathf.Cos(angle)));
		}
	}
	
	
	/// <summary>
	/// Property IDs are resolved once and cached statically for all instances.
	/// </summary>
	private static void setPropertyIDs()
	{
		if(_clipRange==null)
		{
			_clipRange=new int[]{ Shader.PropertyToID("_ClipRange0"),Shader.PropertyToID("_ClipRange1"),Shader.PropertyToID("_ClipRange2"),Shader.PropertyToID("_ClipRange4")};
			_clipArgs=new int[]{Shader.PropertyToID("_ClipArgs0"),Shader.PropertyToID("_ClipArgs1"),Shader.PropertyToID("_ClipArgs2"),Shader.PropertyToID("_ClipArgs3")};
			_world2PanelLocal=Shader.PropertyToID("_world2local");
		}
	}
	
	
	
	
}
