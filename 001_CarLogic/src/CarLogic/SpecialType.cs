namespace CarLogic
{
	/// <summary>
	/// Kinds of special track triggers.
	/// </summary>
	public enum SpecialType
	{
		None,
		Acc,
		FIRE,
		IronWall,
		QTE,
		Translate,

		TRANSLATE = Translate,
	}
}
