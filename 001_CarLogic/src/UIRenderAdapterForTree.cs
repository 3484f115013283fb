/*
 * On Start, walks its own object and every descendant recursively. It adds or reuses a
 * UIRenderAdapter on each object with a renderer and copies the base widget, offset, RunOnce and
 * material settings into it. When no base widget is set, the parent's UIWidget is used. If none is
 * found, the component disables itself.
 */
using UnityEngine;

public class UIRenderAdapterForTree : MonoBehaviour {
	public UIWidget BaseWidget;
	public int RenderQueueOffset = 1;
	public bool RunOnce = true;
	public bool UseSharedMaterial = false;

	/// <summary>
	/// Uses the same renderer lookup order as UIRenderAdapter.Start, so exactly the objects that
	/// adapter can drive are chosen.
	/// </summary>
	bool hasRenderer(GameObject obj){
		Renderer render; 
		render = obj.GetComponent<Renderer>();
		if(render == null)
		{
			ParticleSystem partSys=obj.GetComponent<ParticleSystem>();
			if(partSys)
			{
				render = partSys.GetComponent<Renderer>();
			}
		}
		
		if(render == null)
		{
			render = obj.GetComponent<MeshRenderer>();
		}

		return render != null;
	}

	void setupGameobjectTree(GameObject obj){
		if(hasRenderer(obj)){
			UIRenderAdapter newObj = obj.transform.GetComponent<UIRenderAdapter>();
			if(newObj == null){
				newObj = obj.AddComponent<UIRenderAdapter>();
			}
			newObj.BaseWidget = BaseWidget;
			newObj.RenderQueueOffset = RenderQueueOffset;
			newObj.RunOnce = RunOnce;
			newObj.UseSharedMaterial = UseSharedMaterial;
			// Enabling here turns on adapters that were already present but disabled.
			newObj.enabled = true;
		}

		for(int i=0;i<obj.transform.childCount;i++)
		{
			GameObject childNode=obj.transform.GetChild(i).gameObject;
			if(childNode!=null)
				setupGameobjectTree(childNode);
			
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	void Start(){
		setup ();
	}

	void setup(){
		if(BaseWidget == null){
			D.LogError("BaseWidget is null!!!" + " get from parent");
			BaseWidget = this.transform.parent.GetComponent<UIWidget>();
		}

		if(BaseWidget != null){
			setupGameobjectTree (this.gameObject);
		}else{
			this.enabled = false;
			D.LogError("get BaseWidget fail !!! " );
		}
	}
}
