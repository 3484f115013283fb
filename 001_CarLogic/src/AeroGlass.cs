/*
 * Blurs the camera image: DoEffect shrinks the frame by VirtualFactor, runs BlurPower passes of
 * the AeroGlass material between temporary render textures, then draws the result into dest with
 * one more material pass. CheckResources must succeed first; if it fails, the frame is copied to
 * dest unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class AeroGlass : PostEffectsBase
{
	public Material _AGMaterial;
	public Shader AGShader;

	public int VirtualFactor = 6;
	public int BlurPower = 4;
	public int BlurRadius = 10;

	int _RTWidth = 2;
	int _RTHeight = 2;

	public override bool CheckResources()
	{
		CheckSupport(false);
		this.AGShader = this.AGShader ? this.AGShader : Shader.Find("PostEffect/AeroGlass");
		this._AGMaterial = CreateMaterial(this.AGShader, this._AGMaterial);
		
		if(!AGShader.isSupported)
		{
			NotSupported();
			ReportAutoDisable();
		}
		
		return isSupported;
	}

	public override void DoEffect(RenderTexture source, RenderTexture dest)
	{
		if(!CheckResources())
		{
			Graphics.Blit(source, dest);
			return;
		}
		
	       // Rounding up keeps at least one pixel per side; a 1920x1080 frame with VirtualFactor 6
	       // gives a 320x180 target.
	       _RTWidth = Mathf.CeilToInt((float)source.width / VirtualFactor);  
	       _RTHeight = Mathf.CeilToInt((float)source.height / VirtualFactor);   
	       RenderTexture tmpTarget = RenderTexture.GetTemporary(_RTWidth, _RTHeight, 0, source.format);
	       tmpTarget.wrapMode = TextureWrapMode.Clamp;  
		this._AGMaterial.SetFloat("_BlurRadius", this.BlurRadius);

	       Graphics.Blit(source, tmpTarget);  
	       for (int i = 0; i < BlurPower; i++) {  
	           RenderTexture tmpBuffer = RenderTexture.GetTemporary(_RTWidth, _RTHeight, 0, source.format);
	           tmpBuffer.wrapMode = TextureWrapMode.Clamp;
	           Graphics.Blit(tmpTarget, tmpBuffer, this._AGMaterial);
	           // Each pass writes to a fresh buffer and then frees the previous one, so only one
	           // temporary is held between passes.
	           RenderTexture.ReleaseTemporary(tmpTarget);
	           tmpTarget = tmpBuffer;
	       }    
		
		Graphics.Blit(tmpTarget, dest, this._AGMaterial);
		
		RenderTexture.ReleaseTemporary(tmpTarget);
	}
}
