/// <summary>
/// Always loadable with an empty message; entering adds the seven-day activities window component
/// to the scene object.
/// </summary>
public class SceneSevenDayActivities : SceneGame
{
	public override void OnEnter(UnityEngine.GameObject obj)
	{
		base.OnEnter(obj);
		obj.AddComponent<UISevenDayActivitiesWindow>();
	}

	public override bool Loadable(int subId, out string msg)
	{
		msg = string.Empty;
		return true;
	}

	public override void Release()
	{
		base.Release();
	}
}
