/// <summary>
/// Entering the season room clears all message boxes and the window priority message queue.
/// </summary>
public class SceneSeasonRoom : SceneGame
{
	public override void OnEnter(UnityEngine.GameObject obj)
	{
		base.OnEnter(obj);
		global::Singleton<global::MsgBox>.Instance.ClearAll();
		global::Singleton<global::WindowPriorityMessageQueue>.Instance.Clear();
	}
}
