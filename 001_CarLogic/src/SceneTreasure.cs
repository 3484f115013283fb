/// <summary>
/// Loadability depends only on the chest system being open, not on base.Loadable; release clears
/// the game objects stored in TreasureData.
/// </summary>
public class SceneTreasure : SceneGame
{
	public override void OnEnter(UnityEngine.GameObject obj)
	{
		base.OnEnter(obj);
		obj.AddComponent<UITreasureCabinetWindow>();
	}

	public override bool Loadable(int subId, out string msg)
	{
		return TipManager.IsSystemOpen(SystemLimitType.Chest, out msg);
	}

	public override void Release()
	{
		base.Release();
		TreasureData.Data.TheGameObjects.Clear();
	}
}
