/*
 * Maps a value clamped to [min, max] onto the base slider's 0–1 fill and shows it, plus the
 * maximum, in optional labels formatted with `format`.
 */
using UnityEngine;

public class UIMSlider : UISlider {

	[SerializeField]
	private float _min = 1.0f;

	[SerializeField]
	private float _max = 1.0f;

	[SerializeField]
	public string format = "{0:F0}";

	[SerializeField]
	private float _cur = 1.0f;

	public float min{ get{ return _min;} set{ _min = value;} }
	public float max{ get{ return _max;} set{ _max = value;} }
	public float cur{
		get
		{
			return _cur;
		}
		// For example, with min 0 and max 10, setting 15 clamps to 10 and gives a fill of 1, while
		// 5 gives 0.5. Equal bounds force a fill of 1 to avoid dividing by zero. Changing min or
		// max alone does not refresh the fill.
		set
		{
			_cur = Mathf.Clamp(value, min, max);
			if(_max == _min){
				base.value = 1;
			}else{
				base.value = (_cur - _min)/(_max - _min); 
			}

			if(lblCur != null)
			{
				// cur is a float, so keep format compatible with float (integer-only
				// specifiers such as "D" are not).
				lblCur.text = string.Format(format, _cur);
				lblCur.gameObject.SetActive(true);
			}

			if(lblMax != null)
			{
				lblMax.text = string.Format(format, _max);
				lblMax.gameObject.SetActive(true);
			}
		}
	}

	public UILabel lblCur;
	public UILabel lblMax;

	/// <summary>
	/// The labels stay hidden until cur is first assigned.
	/// </summary>
	void Awake(){
		if(lblCur != null){
			lblCur.gameObject.SetActive (false);
		}

		if(lblMax != null){
			lblMax.gameObject.SetActive (false);
		}
	}
}
