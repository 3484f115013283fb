/*
 * Adds a UIHandler menu entry exposing a slider reference; its Init is empty.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/UISliderSender")]
public class UISliderSender : UIMessageSender {
	private UISlider slider;

	public UISlider Slider { get { return slider; } }

	protected override void Init()
	{
	}
}
