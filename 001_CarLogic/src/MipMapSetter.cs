/*
 * Applies a mip-map bias to the main texture of a renderer's shared material when the component
 * starts.
 */
using UnityEngine;

/// <summary>
/// Mip贴图过滤（对特定材质进行更好的过滤） 
/// </summary>
//当前默认应用物件为赛车(自拼贴图不能很好的过滤)
[AddComponentMenu("CarLogic/Mip Maps Setter")]
public class MipMapSetter : MonoBehaviour {
	/// <summary>
	/// 目标物体渲染器
	/// </summary>
	public Renderer TargetRender;
	/// <summary>
	/// Mip贴图偏移量
	/// </summary>
	public float MipMapBias;

	void Start() {
		if (TargetRender == null) {
			TargetRender = GetComponent<Renderer>();
		}
		UpdateMipMap();
	}
	
	/// <summary>
	/// 更新Mip贴图的偏移量
	/// </summary>
	public void UpdateMipMap() {
		if (TargetRender != null && TargetRender.sharedMaterial != null && TargetRender.sharedMaterial.mainTexture != null) {
			// The bias is set on the texture asset, so it affects every material that uses that
			// texture.
			TargetRender.sharedMaterial.mainTexture.mipMapBias = MipMapBias;
		}
	}
}
