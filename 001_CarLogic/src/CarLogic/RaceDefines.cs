namespace CarLogic
{
	public static class RaceDefines
	{
		/// <summary>
		/// A full gas gauge; it turns into one gas item.
		/// </summary>
		public const float MAX_GAS_VALUE = 100f;
	}
}
