namespace CarRaceLogic
{
	/// <summary>
	/// How well a jump's QTE was hit; kept in CarState.TransQTEok.
	/// </summary>
	public enum TranslateRangeFlag : ushort
	{
		MISS = 0,
		PERFECT = 1,
	}

	/// <summary>
	/// The HUD praise shown for a QTE (RaceUIManager.ShowEffect).
	/// </summary>
	public enum EffectType
	{
		Good = 0,
		Perfect = 1,
	}
}
