/*
 * Sets the Svip badge from the grade, using grade 1 when the grade is 0 or less, and names the
 * digit sprite after the level.
 */
using UnityEngine;

public class SvipIcon : MonoBehaviour {
	
	public UISprite IconNumber;
	
	public void SetIcon(int SvipGrade,int Sviplevel){
		
		if (SvipGrade>0) {
			transform.GetComponent<UISprite>().spriteName = SvipData.svipIcon(SvipGrade,0);
		}else{
			transform.GetComponent<UISprite>().spriteName = SvipData.svipIcon(1,0);
		}
		IconNumber.spriteName ="Svip_shuzitxt_Background_Normal"+Sviplevel;
	}
}
