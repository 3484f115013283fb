/// <summary>
/// Loads only when season racing is open and the base check passes.
/// </summary>
public class SceneSeason : SceneGame
{
	public override bool Loadable(int subId, out string msg)
	{
		if (!global::TipManager.IsSystemOpen(SystemLimitType.SeasonRace, out msg))
		{
			return false;
		}
		return base.Loadable(subId, out msg);
	}
}
