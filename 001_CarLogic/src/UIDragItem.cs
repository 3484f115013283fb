using System;
using UnityEngine;

/// <summary>
/// UIDragObject that also reports drags, presses and LateUpdate through AcOnDrag, AcOnPress and
/// AcLateUpdate. With DelegateOnly the listener moves things itself; with restrictOriginPosition
/// the target stays where it is.
/// </summary>
public class UIDragItem : UIDragObject
{
	public object UserData;
	public bool DelegateOnly;
	public bool restrictOriginPosition;
	public Action<Vector2, UIDragItem> AcOnDrag;
	public Action<bool, UIDragItem> AcOnPress;
	public Action<UIDragItem> AcLateUpdate;

	void OnPress(bool pressed)
	{
		if (AcOnPress != null)
		{
			AcOnPress(pressed, this);
		}
	}

	public override void OnDrag(Vector2 delta)
	{
		if (AcOnDrag != null)
		{
			AcOnDrag(delta, this);
		}
		if (!DelegateOnly && !restrictOriginPosition)
		{
			base.OnDrag(delta);
		}
	}

	void LateUpdate()
	{
		if (AcLateUpdate != null)
		{
			AcLateUpdate(this);
		}
	}
}
