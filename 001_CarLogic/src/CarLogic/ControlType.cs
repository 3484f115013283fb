namespace CarLogic
{
	/// <summary>
	/// Steering modes; saved by name in the player's preferences.
	/// </summary>
	public enum ControlType
	{
		JoyStick,
		Gyroscope,
		GAES,
		SimpleDrift,
		Convenient,
		Tilt,
		Gravity,
		VirtualKey,
		Motion,
		ShakeUD,
		FLIP_HANDED,
		FLIP_RIGHT_HANDED,
		TOUCH_LEFT_OR_RIGHT,
		TOUCH_TWO_SIDES,
		eTiltControl,
		eScreenTouch,
		eVirtualControlJoyStick,
		eVirtualControlLeftButton,
		eVirtualControlRightButton,
	}
}
