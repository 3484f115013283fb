namespace CarLogic
{
	/// <summary>
	/// Timing and values of one item kind, from the item parameter table.
	/// </summary>
	public class RaceItemParameters
	{
		public RaceItemId ID;
		public float LifeTime;
		public float AffectedTime;
		public string[] Params;
	}
}
