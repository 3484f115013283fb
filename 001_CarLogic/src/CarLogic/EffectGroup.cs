namespace CarLogic
{
	/// <summary>
	/// Effect ids a flying car shows while drifting or driving normally.
	/// </summary>
	public class EffectGroup
	{
		public int driftBackId;
		public int driftDownId;
		public int normalBackId;
		public int normalDownId;
	}
}
