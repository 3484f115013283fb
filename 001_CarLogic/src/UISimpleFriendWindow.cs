/*
 * Hosts a UISimpleFriendList in a popup window. The static Create methods load the prefab
 * asynchronously, so they return before the window exists. Their load callback instantiates it and
 * sets the list's mode, button style, title and guild toggle. Toggle handlers forward the chosen
 * list type to the list, which requests the data. Closing resets the FriendAction callbacks and
 * destroys the window, and a scene change also destroys it.
 */
using System;
using UnityEngine;
using CarRaceGlobal;

//好友界面页面对象
public class UISimpleFriendWindow : MonoBehaviour
{
    /// <summary>
    /// Every factory loads this one prefab.
    /// </summary>
    public const string PREFAB_PATH = "ResUIPrefabs/FriendWindow/SimpleFriendWindow";


    public UILabel LabelTitle;
    public UISimpleFriendList InviteList;

    public UIButton BtnClose;
    //选择类型
    private FriendListType TypeCurrent;

    /// 是否拥有车会
    public GameObject GobjToggleGuild;
    public UIGrid GridToggles;
    
    // 新增车会邀请提示文字
    public UILabel labelTip;

    //交友显示排序的开关，目前暂时存储在本地
    public UIButton ButtonSortByChannel;
    public GameObject SpriteSelected;

    // PVP和学车界面，列表排序方式需本地记录，方式key与用户id绑定
    private string sortByChannelkey;

    /// <summary>
    /// Couple mode with the invite button and an opposite-sex tip; it repeats Create's setup
    /// inline.
    /// </summary>
    static public void CreateCupid(string title, bool isNeedGuildList, bool viewEnabled, Action<FriendListType, FriendVO> onInviteClick)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PREFAB_PATH, (obj, data) =>
        {
            GameObject go = Instantiate(obj) as GameObject;
            if (go != null)
            {
                UISimpleFriendWindow wnd = go.GetComponent<UISimpleFriendWindow>();
                wnd.InviteList.OnItemClick = onInviteClick;
                wnd.InviteList.ButtonStyle = FriendListType.Invite;
                wnd.InviteList.ViewHeadEnabled = viewEnabled;
                wnd.LabelTitle.text = title;
                // The guild toggle appears only when requested and the player's GuildID is above
                // 0.
                bool hasGuild = Singleton<GlobalData>.Instance.PlayerInfo.GuildID > 0;
                wnd.GobjToggleGuild.SetActive(isNeedGuildList && hasGuild);
                wnd.InviteList.Mode = UIInviteMode.Couple;
                wnd.labelTip.text = Singleton<UIText>.Instance.GetTextValue("Only_to_heterosexual_players");
            }
        }, null);
    }

    /// <summary>
    /// Guide mode, with no guild toggle, the head view on and a same-server tip.
    /// </summary>
    static public void CreateGuild(string title, Action<FriendListType, FriendVO> onInviteClick)
    {
        Create(title, false, true, onInviteClick, UIInviteMode.Guide, (window) =>
        {
            window.labelTip.text = Singleton<UIText>.Instance.GetTextValue("只能向同服玩家发送车队邀请");
        });
    }

    /// <summary>
    /// Pvp mode with the guild toggle allowed and the head view off. It also shows the sort switch,
    /// builds the preference key and shows SpriteSelected when the stored value is nonzero.
    /// </summary>
    static public void CreatePvp(string title, Action<FriendListType, FriendVO> onInviteClick)
    {
        Create(title, true, false, onInviteClick, UIInviteMode.Pvp,(window)=> {

            window.ButtonSortByChannel.gameObject.SetActive(true);
            // 排序方式为本地存储
            window.sortByChannelkey = Singleton<GlobalData>.Instance.ZoneConfig.ZoneId + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + "sortByChannelkey";
            window.SpriteSelected.SetActive(!PlayerPrefs.GetInt(window.sortByChannelkey).Equals(0));
            
        });
    }

    /// <summary>
    /// Picker: a click destroys the window before forwarding, so a pick closes it. Mode None takes
    /// the list's default branches, which skip the server checks, and bTipVisible false hides the
    /// tip.
    /// </summary>
    static public void CreateSelect(bool isNeedGuildList, Action<FriendListType, FriendVO> onSelectClick,bool bTipVisible = true)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PREFAB_PATH, (obj, data) =>
        {
            GameObject goInviteWindow = Instantiate(obj) as GameObject;
            if (goInviteWindow != null)
            {
                UISimpleFriendWindow window = goInviteWindow.GetComponent<UISimpleFriendWindow>();
                window.InviteList.OnItemClick = (type, vo) =>
                {
                    Destroy(goInviteWindow);
                    if (onSelectClick != null)
                    {
                        onSelectClick(type, vo);
                    }
                };
                window.InviteList.Mode = UIInviteMode.None;
                window.labelTip.text = Singleton<UIText>.Instance.GetTextValue("CrossServer_Present");
                window.InviteList.ButtonStyle = FriendListType.Select;
                window.LabelTitle.text = Singleton<UIText>.Instance.GetTextValue("选择玩家");
                bool hasGuild = Singleton<GlobalData>.Instance.PlayerInfo.GuildID > 0;
                window.GobjToggleGuild.SetActive(isNeedGuildList && hasGuild);
                if (!bTipVisible)
                {
                    window.labelTip.gameObject.SetActive(false);
                }
            }
        }, null);
    }

    /// <summary>
    /// Shared setup for Guild and Pvp. callBackExt runs last, so it can adjust anything set before
    /// it.
    /// </summary>
    static private void Create(string title, bool isNeedGuildList, bool viewEnabled, Action<FriendListType, FriendVO> onInviteClick, UIInviteMode raceMode,Action<UISimpleFriendWindow> callBackExt)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PREFAB_PATH, (obj, data) =>
        {
            GameObject go = Instantiate(obj) as GameObject;
            if (go != null)
            {
                UISimpleFriendWindow wnd = go.GetComponent<UISimpleFriendWindow>();
                wnd.InviteList.OnItemClick = onInviteClick;
                wnd.InviteList.ButtonStyle = FriendListType.Invite;
                wnd.InviteList.ViewHeadEnabled = viewEnabled;
                wnd.LabelTitle.text = title;
                bool hasGuild = Singleton<GlobalData>.Instance.PlayerInfo.GuildID > 0;
                wnd.GobjToggleGuild.SetActive(isNeedGuildList && hasGuild);
                wnd.InviteList.Mode = raceMode;
                if(callBackExt!=null)
                {
                    callBackExt(wnd);
                }
            }
        }, null);
    }

    /// <summary>
    /// The scene event is static, so OnSceneChange and OnDestroy both unsubscribe to stop it
    /// calling a destroyed window.
    /// </summary>
    void Awake()
    {
        BtnClose.onClick.Add(new EventDelegate(onClose));

        SceneManager.OnChangeToScene += OnSceneChange;
    }

    void OnSceneChange(SceneGame sg)
    {
        SceneManager.OnChangeToScene -= OnSceneChange;
        // Deactivates first, because Destroy only takes effect at the end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    //好友Toggle点击事件
    public void onToggleFriend()
    {
        // The handler also runs when the toggle turns off; returning then means only the newly
        // selected type sends a request.
        if (!UIToggle.current.value)
        {
            return;
        }
        setTypeCurrent(FriendListType.Friend);
    }

    //近邻Toggle点击事件
    public void onToggleNear()
    {
        if (!UIToggle.current.value)
        {
            return;
        }
        setTypeCurrent(FriendListType.Near);
    }

    public void onToggleRecent()
    {
        if (!UIToggle.current.value)
        {
            return;
        }
        setTypeCurrent(FriendListType.Recent);
    }

    public void onToggleOnline()
    {
        if (!UIToggle.current.value)
        {
            return;
        }
        setTypeCurrent(FriendListType.Online);
    }
    
    public void onToggleGuild()
    {
        if (!UIToggle.current.value)
        {
            return;
        }
        setTypeCurrent(FriendListType.Guild);
    }

    /// <summary>
    /// Flips the stored value between 0 and 1, mirrors it on SpriteSelected and recounts the list
    /// rows from data already loaded.
    /// </summary>
    public void onSwitchSorting()
    {
        // 排序切换，改变PlayerPrefs的value，根据value决定更新列表数据和显示
        if (PlayerPrefs.GetInt(sortByChannelkey).Equals(0))
        {
            PlayerPrefs.SetInt(sortByChannelkey, 1);

            SpriteSelected.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt(sortByChannelkey, 0);

            SpriteSelected.SetActive(false);
        }

        InviteList.UpdateDataNow();
    }

    //设置显示类型
    private void setTypeCurrent(FriendListType type)
    {
        
        // Stored here, then pushed to the list, whose setter sends the request.
        TypeCurrent = type;
        onTypeCurrentChange();
    }
    // 设置选择类型
    private void onTypeCurrentChange()
    {
        // Unity's null check also covers a list that is unassigned or destroyed.
        if(InviteList)
        {
            InviteList.TypeCurrent = TypeCurrent;
        }
    }

    //关闭邀请玩家房间列表
    public void onClose()
    {
        // ClearActions runs before Destroy so responses arriving later hit no-op handlers instead
        // of the destroyed list.
        InviteDefine.ClearTimeRecode();
        ClearActions();
        Destroy(gameObject);
    }

    private void ClearActions()
    {
        FriendAction.Instance.onReceiveAllBlackLisk = (i, i1, arg3) => { };
        FriendAction.Instance.onReceiveInviteeList = invitees => { };
        FriendAction.Instance.onReceiveInviteSuccess = status => { };
    }

    private void OnDestroy()
    {
        // Runs on every destroy path, including onClose, so the static event never keeps this
        // window.
        SceneManager.OnChangeToScene -= OnSceneChange;
    }
}
