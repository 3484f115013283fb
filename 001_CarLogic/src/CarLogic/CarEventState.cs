namespace CarLogic
{
	/// <summary>
	/// Steps of a drift, passed to CarCallBack.OnDrift.
	/// </summary>
	public enum CarEventState
	{
		DriftBegin,
		Drifting,
		DriftEnd,
		DriftBreak,

		Enter = DriftBegin,
		StateEnter = DriftBegin,
		StateChanged = Drifting,
		Exit = DriftEnd,
		StateExit = DriftEnd,
		StateFail = DriftBreak,
		Stop = DriftBreak,
	}
}
