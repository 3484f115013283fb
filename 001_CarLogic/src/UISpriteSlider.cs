/*
 * Shows a value from 0 to 1 as the fill of a Filled foreground sprite, either set directly or
 * animated by a TweenSpriteFill on the same object.
 */
using System;
using Glow11;

#pragma warning disable 0618

public class UISpriteSlider : UnityEngine.MonoBehaviour
{
	public bool                 useTween;
	public UISprite             background;
	public UISprite             foreground;
	public UIBasicSprite.FillDirection fillDirection;
	private TweenSpriteFill     twFill;  

	void Awake()
	{
		if(foreground != null)
		{
			foreground.type = UIBasicSprite.Type.Filled;
			foreground.fillDirection = fillDirection;
		}
		if(useTween)
		{
			// twFill is created here if useTween was set before Awake; otherwise Set creates it
			// when it is first needed.
			twFill = GetComponent<TweenSpriteFill>();
			if(twFill == null)
				twFill = gameObject.AddComponent<TweenSpriteFill>();
		}
	}
	
	private float _sliderValue;
	public float sliderValue
	{
		get { return _sliderValue; }
		set 
		{
			// The setter clamps, so 1.5 is stored as 1.
			_sliderValue = UnityEngine.Mathf.Clamp01(value);
			Set(_sliderValue);
		}
	}

	private void Set(float val)
	{
		val = UnityEngine.Mathf.Clamp01(val);
		if(useTween)
		{
			if(twFill == null)
				twFill = GetComponent<TweenSpriteFill>();
			if(twFill == null)
				twFill = gameObject.AddComponent<TweenSpriteFill>();
			// Each tween starts at the previous target, but a full value plays from empty: 0.4
			// then 1 animates 0 to 1, not 0.4 to 1.
			twFill.from = ((val >= 1f)? 0f: twFill.to);
			twFill.to = val;
			twFill.ResetToBeginning();
			twFill.Play(true);
		}
		else if(foreground != null)
		{
			foreground.fillAmount = val;
		}
	}
}
