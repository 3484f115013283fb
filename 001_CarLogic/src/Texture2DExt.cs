/*
 * Texture2D extension that resamples a texture to a new size on the CPU, using bilinear sampling
 * and SetPixel for each pixel. It steps the size down in stages before the final size.
 */
using UnityEngine;

//利用GetPixelBilinear方法,十分消耗cpu
public static class Texture2DExt {
	/// <summary>
	/// 对2D贴图执行缩放. 
	/// </summary>
	/// <param name='source'>资源贴图. </param>
	/// <param name='targetWidth'>目标贴图宽度. </param>
	/// <param name='targetHeight'>目标贴图高度. </param>
	/// <param name='timeScale'>时间细分倍数. </param>
	public static Texture2D Scale(this Texture2D source, int targetWidth, int targetHeight, int timeScale){
		// When both sides already match, the source itself is returned, not a copy.
		if(targetHeight == source.height && targetWidth == source.width){
			return source;
		}
		
		int scaleCount = 0;
		int currentWidth = source.width;
		int currentHeight = source.height;
		// Shrinking 100x100 to 40x40 with timeScale 3 gives a step of 20, so passes run at 80 and
		// 40, and the third, at -20, ends the loop.
		int offsetWidth = Mathf.Abs(currentWidth - targetWidth) / timeScale;
		int offsetHeight = Mathf.Abs(currentHeight - targetHeight) / timeScale;
		
		Texture2D ret = new Texture2D(source.width, source.height, source.format, false);
		
		while(true){
			scaleCount++;
			currentWidth -= offsetWidth * scaleCount;
			currentHeight -= offsetHeight * scaleCount;
			
			// A target larger than the source, or a step of 0 on both sides, leaves the loop at
			// once, before any pass.
			if(targetHeight > currentHeight || targetWidth > currentWidth || (offsetWidth == 0 && offsetHeight == 0)){
				break;
			}
			
			ret.Resize(currentWidth, currentHeight);
			for(int i = 0; i < currentHeight; i++){
				for(int j = 0; j < currentWidth; j++){
					// Every pass, including the final one, samples the original source rather than
					// ret.
					Color color = source.GetPixelBilinear((float)j / (float)currentWidth, (float)i / (float)currentHeight);
					ret.SetPixel(j, i, color);
				}
			}
			
			ret.Apply();
		}
		
		ret.Resize(targetWidth, targetHeight);
		for(int i = 0; i < targetHeight; i++){
			for(int j = 0; j < targetWidth; j++){
				Color color = source.GetPixelBilinear((float)j / (float)targetWidth, (float)i / (float)targetHeight);
				ret.SetPixel(j, i, color);
			}
		}
		
		ret.Apply();
		
		return ret;
	}
}
