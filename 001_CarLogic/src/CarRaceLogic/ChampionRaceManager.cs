namespace CarRaceLogic
{
	/// <summary>
	/// A match of the champion race career: a speed race whose result the race server sends.
	/// </summary>
	public class ChampionRaceManager : SpeedRaceManager
	{
	}
}
