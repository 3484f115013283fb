namespace CarLogic
{
	/// <summary>
	/// Who drives a car: the local player, another player synced over the net, or an AI.
	/// </summary>
	public enum PlayerType : byte
	{
		Local = 0,
		Other = 1,
		AI = 2,

		Self = Local,
		SELF = Local,
		MySelf = Local,
		SELF_CAR = Local,
		SELF_PLAYER = Local,
		LocalPlayer = Local,
		LOCAL = Local,
		USER = Local,
		Player = Local,
		HUMAN = Local,
		Human = Local,
		OTHER_CAR = Other,
		PlayerSync = Other,
		AI_CAR = AI,
		Robot = AI,
	}
}
