namespace CarLogic
{
	/// <summary>
	/// The steps of an item's life passed to CarCallBack.OnAffectedByItem.
	/// </summary>
	public enum ItemCallbackType
	{
		IsToggle,
		Start,
		End,
		Hitted,
		Close,
		IsCheck,
		IsAffect,
		IsBreak,
		OnItemMiss,
		OnItemHitTarget,
		OnLevelChanged,
		InitEffect,
		ShowBegan,
		ShowFinished,
		Trigger,
		WEAPON_NOS_ON_OTHER,

		UseItem = IsToggle,
		ACTION_START = Start,
		START_AFFECT = Start,
		BeginEffect = Start,
		OnEnter = Start,
		ON_EFFECT = Start,
		FINISH_AFFECT = End,
		OnExit = End,
	}
}
