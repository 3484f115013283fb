namespace CarLogic
{
	/// <summary>
	/// What a car did with a special track trigger, passed to CarCallBack.OnSpecialCallback.
	/// </summary>
	public enum SpecialCallback
	{
		Enter,
		Exit,

		Entered = Enter,
		OnBegin = Enter,
		TRIGGERED = Enter,
	}
}
