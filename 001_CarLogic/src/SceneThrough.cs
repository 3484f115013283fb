/// <summary>
/// Section scene that refuses any subId beyond the current unlocked section and resets the selected
/// card on release.
/// </summary>
public class SceneThrough : SceneGame
{
	public override void Release()
	{
		base.Release();
		// Both card ids are set to -1 on release, and the through actions are cleared.
		SectionCardSendInfo currentCardInfo = Singleton<global::CarRaceGlobal.GlobalData>.Instance.currentCardInfo;
		currentCardInfo.cardStyleID = -1;
		currentCardInfo.cardID = -1;
		ThroughAction.Instance.Clear();
	}

	public override bool Loadable(int subId, out string msg)
	{
		int currentSubId = ThroughDefines.ConvertToSubId(ThroughDefines.CurrentStyle, ThroughDefines.CurrentCard);
		if (subId > currentSubId)
		{
			msg = Singleton<global::UIText>.Instance.GetTextValue("ThroughThisSectionIsNotOpen");
			return false;
		}
		return base.Loadable(subId, out msg);
	}

	public override void OnEnter(UnityEngine.GameObject obj)
	{
		base.OnEnter(obj);
		UISectionMainView uISectionMainView = obj.GetComponent<UISectionMainView>();
		// An existing UISectionMainView is reused, so re-entering does not add a second one.
		if (uISectionMainView == null)
		{
			uISectionMainView = obj.AddComponent<UISectionMainView>();
		}
		uISectionMainView.OnSectionMainStartUIMessage();
	}
}
