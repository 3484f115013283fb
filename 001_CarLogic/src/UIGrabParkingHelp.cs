/*
 * Help panel; Show only makes it visible.
 */
using UnityEngine;

public class UIGrabParkingHelp : UIBase
{
	public void Show()
	{
		Visable = true;
	}
}
