/// <summary>
/// Shows a queued pop-up that invites the player to visit another player's hut. The manager builds
/// it with the inviter's ids and name. After the base class loads the prefab, SetWeight finds the
/// extra name, background and button-label widgets, and UpdateUI fills them. A button click either
/// shows a toast or requests entry to the house, then hides the widgets and releases the frame.
/// </summary>
public class FriendHouseTipUIFrame : TipUIFrame
{
	public UILabel TipNameLabel;
    private UISprite TipBlackSp ;
    private UILabel  TipButtonLabel;
	private const string friendPath ="Custom-PublicAtlas-FriendHouseFramePrefab";
	int playerId = -1;
	int visitId = -1;
	string playerName = string.Empty;
	/// <summary>
	/// path picks the prefab the base class loads on first display; visitId is later passed with
	/// playerId to RequestEnterHouse.
	/// </summary>
	public FriendHouseTipUIFrame(int playerId,string playerName,int visitId)
	{
		path = friendPath;
		
		this.playerId = playerId;
		this.playerName = playerName;
		this.visitId = visitId;
	}
	//因为继承的原因，返回朋友访问弹窗
	public override TipFrameCategory Category 
	{
		get{
			return TipFrameCategory.FriendHouseUI;
		}
		
	}
	public override void OnMessage(UIMessage msg)
	{
		FunctionType type = msg.Type;
		switch(type)
		{
			case FunctionType.BUTTON_CLICK:
			// Only clicks from the widget named TipButton are handled; every other message is
			// ignored.
			if(msg.Script.name.Equals(buttonName))
			{
                //点击按钮做了啥，==》接口
                SceneGame parentScene = SceneManager.Instance.CurrentScene.ParentScene;
                if (parentScene.Id == SceneId.Pvp && parentScene.subId == 6)//场景id==pvp&&subid==6（私人聚会）
                {
                    Toast.MakeText(UIText.Instance.GetTextValue("You_are_invited_to_visit_the_hut"), 2f, ToastMark.correct);
                }
                else
                {
                    HouseViewModel.Instance.RequestEnterHouse(playerId, visitId);
                }

                //清除自己
                DisplayFrame(false);
                // OnRelease frees the manager slot and nulls bg, so the manager's later bg checks
                // skip the slide-out for this frame.
                OnRelease();
			}
			break;
		}
		
	}
    public void DisplayFrame(bool enable)
    {
        if (TipNameLabel != null)
        {
            TipNameLabel.enabled = enable;
        }
        if (TipBlackSp != null)
        {
            TipBlackSp.enabled = enable;
        }
        if (TipContextLabel != null)
        {
            TipContextLabel.enabled = enable;
        }
        if (TipButton != null)
        {
            TipButton.gameObject.SetActive (enable);
        }

        // The move node is only ever deactivated here, never reactivated.
        if (moveNode != null && enable == false)
        {
            //父类移动
            moveNode.SetActive(enable);
        }
    }
	/// <summary>
	/// Returns before anything else when the handler is missing. Otherwise the base call resolves
	/// the shared label, button and move node, and each hut-specific widget is looked up only while
	/// its field is still null.
	/// </summary>
	public override  void SetWeight()
	{
		if(handler == null) {
            return;
        }
        base.SetWeight();
        if (TipNameLabel == null)
        {
            TipNameLabel = handler.GetWidgetByName<UILabel>("TipNameLabel");
        }
        if (TipBlackSp == null)
        {
            TipBlackSp = handler.GetWidgetByName<UISprite>("TipBackSprite");
        }
        if (TipButtonLabel == null)
        {
            TipButtonLabel = handler.GetWidgetByName<UILabel>("TipButtonLabel");
        }
	}
	public override  void UpdateUI()
	{
		if(TipNameLabel != null)
        {
            TipNameLabel.text = playerName;
        }
		if(TipButtonLabel != null)
		{
			TipButtonLabel.text = UIText.Instance.GetTextValue("Friend_Accept");
		}
		if(TipContextLabel != null)
        {
			TipContextLabel.text = "邀请你参观小屋";
        }
	}
	public override void OnRelease()
	{
		// Gives the slot back to the manager and sets index to -1, so a second release cannot
		// clear a slot another frame may have taken since.
		if(index != -1 &&Singleton<TipUIFrameManager>.Instance != null
		   && index != -1 &&index < Singleton<TipUIFrameManager>.Instance.UIMark.Count)
		{
			Singleton<TipUIFrameManager>.Instance.UIMark[index] = false;
			index = -1;
		}
		if(TipNameLabel != null)
		{
			TipNameLabel = null;
		}
		base.OnRelease();
	}
}
