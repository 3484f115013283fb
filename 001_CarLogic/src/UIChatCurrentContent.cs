/*
 * Shows a chat bubble for one message in the current channel. CreateChatCurrentContent loads a
 * left or right prefab asynchronously and hands its component to a callback. Assigning MsgDefine
 * clones the message, rebuilds the message node under tranMsgNode, recolours VIP text, resizes the
 * background and picks the background sprite. IsLeft and PlayerSexType are read during that
 * rebuild, so they should be set before MsgDefine. SetVisibleTime and SetVisible together with
 * Update can hide the bubble automatically after a delay.
 */
using CarRaceGlobal;
using UnityEngine;

internal class UIChatCurrentContent : UIBase
{
    public UISprite spriteBg;
    public Transform tranMsgNode;

    static private string _path = "ResUIPrefabs/ChatWindow/ChatCurrentContent";
    static private string _rightPath = "ResUIPrefabs/ChatWindow/ChatCurrentContentRight";

    #region 属性

    private int _playerId;

    public int PlayerId
    {
        get { return _playerId; }
        set { _playerId = value; }
    }

    private ChannelMsgDefine _msgDefine;
    private SexType _playerSexType;

    public SexType PlayerSexType
    {
        get { return _playerSexType; }
        set { _playerSexType = value; }
    }

    public ChannelMsgDefine MsgDefine
    {
        get { return _msgDefine; }
        set
        {
            // The clone is stored instead of the caller's instance; updateMsg runs before
            // updateBg, and both read the stored message.
            _msgDefine = value.Clone();
            updateMsg();
            updateBg();
        }
    }

    public bool IsLeft = true;

    #endregion

    static public void CreateChatCurrentContent(bool isRight, System.Action<UIChatCurrentContent> CreateSuccessCallBack)
    {
        // With a null callback nothing is loaded at all.
        if (null != CreateSuccessCallBack)
        {
            string path = _path;
            if (isRight)
            {
                // isRight selects the right-side prefab; otherwise the default left-side prefab
                // path is used.
                path = _rightPath;
            }
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (o, data) =>
            {
                GameObject obj = GameObject.Instantiate(o) as GameObject;
                UIChatCurrentContent clsData = obj.GetComponent<UIChatCurrentContent>();
                CreateSuccessCallBack(clsData);
                return;
            }, null);
        }
    }

    #region 弹出框管理

    /// <summary>
    /// A negative value disables auto-hide, because Update counts down only when this is zero or
    /// more.
    /// </summary>
    private float fVisibleTime = -1;

    public void SetVisibleTime(float afterTime)
    {
        fVisibleTime = afterTime;
    }

    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        if (isVisible)
        {
            // Each show restarts the countdown; for example, after SetVisibleTime(3) and
            // SetVisible(true) the bubble hides itself about three seconds later.
            fVisibleRestTime = fVisibleTime;
        }
    }

    private float fVisibleRestTime;

    void Update()
    {
        if (gameObject.activeSelf && fVisibleTime >= 0f)
        {
            float fDeltaTime = Time.deltaTime;
            fVisibleRestTime -= fDeltaTime;

            if (fVisibleRestTime <= 0f)
            {
                SetVisible(false);
            }
        }
    }

    #endregion 弹出框管理

    #region 显示控制

    private Chat_MsgItemCurrent_Info _node;

    /// <summary>
    /// 更新本身背景大小
    /// </summary>
    private void updateBg()
    {
        // Any sex other than male gets the female bubble.
        string spriteName = "PVPScene_liaotianqipaonan_Background_Normal";

        if (_playerSexType == SexType.male)
        {
            spriteName = "PVPScene_liaotianqipaonan_Background_Normal";
        }
        else
        {
            spriteName = "PVPScene_liaotianqipaonv_Background_Normal";
        }
        
        // For noble players, a non-empty bubble name from SvipData replaces the sex-based sprite;
        // an empty name keeps it.
        if (SvipData.isSvip(_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel))
        {
            string svipChatBubble = SvipData.Instance.paopaoBGName(_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel);
            if (!string.IsNullOrEmpty(svipChatBubble))
            {
                spriteName = svipChatBubble;
            }
        }
        
        spriteBg.spriteName = spriteName;
    }

    /// <summary>
    /// 更新本身内容
    /// </summary>
    private void updateMsg()
    {
        if (_node != null)
        {
            // Destroy takes effect at the end of the frame, so the old node is deactivated first
            // to hide it at once.
            _node.m_go.SetActive(false);
            GameObject.Destroy(_node.m_go);
            _node = null;
        }

        // The message counts as the player's own when its sender id matches the local player's id.
        bool isMsgOwner = (this.MsgDefine.m_PlayerId == GlobalData.Instance.PlayerInfo.PlayerId);
        _node = Chat_MsgItemGenerator_Current.Generate(IsLeft, isMsgOwner, this.MsgDefine.m_Msg, tranMsgNode, "msgItem");

        setVipColor();
        
        // resizeBG measures whatever _node holds at this moment, so it depends on whether
        // setVipColor has already replaced the node.
        resizeBG();
    }

    const int nBaseHeight = 12;
    
    [SerializeField] protected int bgWidthOffset = 45;
    [SerializeField] protected int bgHeightOffset = 30;
    [SerializeField] protected int bgPosOffset = -8;

    [ContextMenu("ResizeBG")]
    protected void resizeBG()
    {    
        // The background is the measured node plus fixed padding; with the default offsets, a 200
        // by 40 node gives a 245 by 70 sprite.
        Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(_node.m_go.transform);
        
        spriteBg.width = (int)bound.size.x + bgWidthOffset;
        spriteBg.height = (int)bound.size.y + bgHeightOffset;

        if (IsLeft)
        {
            //只有一行的时候，BG默认跟随最长的行进行变化，所以需要重新设置一下背景正确的位置。 
            if (_node.m_LineCount == 1 || (_node.m_LineCount >= 2 && bound.size.x < Chat_GlobalDefine.m_CurrentMsgWidth * 0.8))
            {
                float nWidthOffset = Chat_GlobalDefine.m_CurrentMsgWidth - bound.size.x + bgPosOffset;
                this._node.m_go.transform.localPosition = new Vector3(nWidthOffset, 0, 0);
            }
        }
    }

    #endregion 显示控制
    
    public override void OnRelease()
    {
        // Only the reference is dropped here; the node's GameObject is not destroyed.
        _node = null;
        base.OnRelease();
    }
    
    public void OnChatVoiceClick()
    {
        ChatMain.GetInstance().showMainChat();
    }
	
	protected void setVipColor()
	{
		// Recolouring applies only to VIP players whose message uses the default colour.
		if(MsgDefine.m_VipLevel <= 0)
		{
			return;
		}
        
		if(MsgDefine.m_Color != ChatColor.eCOLOR_DEFAULT)
		{
			return;
		}
		
		// The message node stays hidden while the colour is looked up; it is shown again at the
		// end of the callback, whether or not a colour was found.
		this.tranMsgNode.gameObject.SetActive(false);
		
		Singleton<VipSuperPowerConfig>.Instance.GetValue<string>(MsgDefine.m_VipLevel, SuperPowerTypes.Vip_RChatColor, 
		(string strColor)=>{
	
			if(!string.IsNullOrEmpty(strColor))
			{
				Transform cacheTransform = this.tranMsgNode.transform;
				// Children are removed from last to first, because DestroyImmediate detaches each
				// child at once and would shift the indices of a forward loop.
				for(int i= cacheTransform.childCount - 1; i >= 0; i--)
				{
					GameObject.DestroyImmediate(cacheTransform.GetChild(i).gameObject);
				}
				
				string strOwnerChatText = ChatHelpfulUtil.SetupStrColor(strColor, MsgDefine.m_Msg);

				bool isMsgOwner = (this.MsgDefine.m_PlayerId == GlobalData.Instance.PlayerInfo.PlayerId);
				_node = Chat_MsgItemGenerator_Current.Generate(IsLeft, isMsgOwner, strOwnerChatText, tranMsgNode, "msgItem");
			}	
			this.tranMsgNode.gameObject.SetActive(true);
		});
	}
}
