/*
 * Shows a wrapping list of player head cells for invite and selection popups, fed by server
 * responses. Setting TypeCurrent sends the request for that list type, and FriendAction answers
 * through OnReceiveInviteeList or OnReceiveAllBlackLisk. The FriendVos setter then moves the
 * partner entry forward, builds sortedInviteeList for Pvp and Couple modes and sets ItemCount.
 * OnItemRender must read each cell from the same list that produced that count. Clicks pass
 * mode-specific server and licence checks before OnItemClick fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;
using System.Linq;

/// <summary>
/// Mode picks the filtering in UpdateInviteTable, the source list in OnItemRender and the checks in
/// the click handler; modes without a case of their own take the default branches.
/// </summary>
public enum UIInviteMode
{
    Pvp = 0,// PK，好友、近邻，线上玩家，最近玩家
    Traffic,//同行
    Couple,// 情侣，好友
    Guild,//车队
    Guide,// 好友 线上玩家 车队引导
    Blacklist,// 黑名单
    None// 无
}
//横向滑动列表对象
public class UISimpleFriendList : MonoBehaviour
{
    // Invite player list
    public UIWrapTable WtbInviteTable;
    /// <summary>
    /// The window factories set Mode right after instantiation; it is only read once data arrives
    /// or cells render.
    /// </summary>
    public UIInviteMode Mode= UIInviteMode.Pvp;
    //邀请按钮类型
    public FriendListType ButtonStyle=FriendListType.Invite;
    public bool ViewHeadEnabled = true;

    //表头数量
    public UILabel LabelListCount;

    /// <summary>
    /// Write-only: assigning stores the list and also rebuilds the table count, so data must come
    /// through here and not the field.
    /// </summary>
    public List<FriendVO> FriendVos
    {
        set
        {
            friendVos = value;
            UpdateInviteTable();
        }
    }

    //已发起邀请
    private List<int> listPlayerIdsHasInvited;

    //移除黑名单按钮需要的回调参数
    // 左侧列表类型，被操作对象Vo
    public Action<FriendListType/*List type */, FriendVO, Action<bool>> OnOutBlacklist;

    //按钮点击回调
    // 左侧列表类型，点击对象Vo
    public Action<FriendListType/*Player list type*/, FriendVO> OnItemClick;

    private bool needRequestFriendList = false;

    /// <summary>
    /// Key of a per-zone, per-player PlayerPrefs int. The window's sort switch flips it between 0
    /// (full list) and 1 (filtered list), and it matters in Pvp mode.
    /// </summary>
    private string sortByChannelkey;

    private List<FriendVO> friendVos;

    /// <summary>
    /// Filtered subset of friendVos in their original order: licence matches in Pvp mode, and
    /// eligible opposite-sex players in Couple mode.
    /// </summary>
    private List<FriendVO> sortedInviteeList;

    private FriendListType typeCurrent;
    //选择类型
    public FriendListType TypeCurrent
    {
        get { return typeCurrent; }
        set
        {
            typeCurrent = value;
            OnListTypeChanged(value);
        }
    }

    /// <summary>
    /// Builds the same key string as UISimpleFriendWindow.CreatePvp so both read one preference.
    /// Assigning the FriendAction callbacks replaces any earlier handler, so only the most recently
    /// awakened list receives responses.
    /// </summary>
    void Awake()
    {
        // 好友，车队，线上玩家，最近玩家，近邻，PVP 列表按不同方式排序，但不同服务器数据需分开排序
        sortByChannelkey = Singleton<GlobalData>.Instance.ZoneConfig.ZoneId + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + "sortByChannelkey";

        sortedInviteeList = new List<FriendVO>();

        listPlayerIdsHasInvited = new List<int> ();

        WtbInviteTable.OnItemChange = OnItemRender;
        FriendAction.Instance.onReceiveAllBlackLisk = OnReceiveAllBlackLisk;

        FriendAction.Instance.onReceiveInviteeList = OnReceiveInviteeList;
    }

    private void OnReceiveInviteeList(List<FriendVO> friendVos)
    {
        // Routed through the setter so the table count is rebuilt.
        FriendVos = friendVos;
    }

    private void OnReceiveAllBlackLisk(int index,int count,List<FriendVO> vos)
    {
        // Lists in any other mode ignore blacklist responses.
        if(Mode != UIInviteMode.Blacklist)
        {
            return;
        }
        UpdateListCount();
        FriendVos = vos;
    }

    private void UpdateListCount()
    {
        // The label is optional; Unity's bool conversion skips it when unassigned.
        if(LabelListCount)
        {
            LabelListCount.text = string.Format(UIText.Str("屏蔽数量:") + "{0}/{1}", SocialityData.Data.BlacklistNum, SocialityData.Data.BlacklistMax);
        }
    }

    //按类型选择
    private void OnListTypeChanged(FriendListType value)
    {
        // Guide mode passes different request arguments for friends and online players. Types with
        // no case here, such as Near, send no request.
        switch (value)
        {
            case FriendListType.Friend:
                if (Mode == UIInviteMode.Guide)
                {
                    // 车队邀请联系人规则
                    FriendSendData.RequestFriendGroupMember(1, 1000, 1);
                }
                else
                {
                    FriendManager.GetInstance().RequestFriend();
                }
                needRequestFriendList = false;
                break;
            case FriendListType.Online:
                if (Mode == UIInviteMode.Guide)
                {
                    // 车队邀请联系人规则
                    FriendSendData.RequestOnlinePlayerList(1, 50, 1);
                }
                else
                {
                    FriendSendData.RequestOnlinePlayerList(1, 50, 0);
                }
                break;
            case FriendListType.Recent:
                // 最近玩家
                List<FriendVO> vos = FriendRecently.RequestRecentlyPlayer();
                // Recent players come from a local record, and only their ids are sent.
                int[] ids = new int[vos.Count];
                for (int i = 0; i < vos.Count; i++)
                {
                    ids[i] = vos[i].id;
                }
                if (ids.Length > 0)
                {
                    FriendSendData.RequestPlayerRecent(ids);
                }
                else
                {
                    // With no recent players, the empty list goes straight through the callback so
                    // the table still clears without a request.
                    FriendAction.Instance.onReceiveInviteeList(new List<FriendVO>());
                }
                break;
            case FriendListType.Guild:
                FriendSendData.RequestGuildMembers(1, 50);
                break;
            case FriendListType.BlackList :
                FriendSendData.RequestAllBlackList(1, 50);
                break;
        }
    }

    private void OnItemRender(int index, Transform item)
    {
        FriendVO inviteeInfo;
        int idInvitedPlayer;

        UICellFriendHead head = item.GetComponent<UICellFriendHead>();

        // Picks the entry from whichever list set ItemCount. In Pvp, preference 0 means friendVos
        // and any other value means sortedInviteeList. Couple always uses the filtered list, and
        // other modes use friendVos, with Blacklist leaving isInvite untouched.
        switch (Mode)
        {
            
            case UIInviteMode.Pvp:
                inviteeInfo = PlayerPrefs.GetInt(sortByChannelkey).Equals(0) ? friendVos[index] : sortedInviteeList[index];
                idInvitedPlayer = inviteeInfo.id;

                if (PlayerPrefs.GetInt(sortByChannelkey).Equals(0))
                {
                    friendVos[index].isInvite = listPlayerIdsHasInvited.Contains(idInvitedPlayer);
                }
                else
                {
                    sortedInviteeList[index].isInvite = listPlayerIdsHasInvited.Contains(idInvitedPlayer);
                }
                break;
            case UIInviteMode.Couple:
                //  交友
                inviteeInfo = sortedInviteeList[index];
                idInvitedPlayer = inviteeInfo.id;
                sortedInviteeList[index].isInvite = listPlayerIdsHasInvited.Contains(idInvitedPlayer);
                break;
            case UIInviteMode.Blacklist:
                inviteeInfo = friendVos[index];
                idInvitedPlayer = inviteeInfo.id;
                break;
            default:
                inviteeInfo = friendVos[index];
                idInvitedPlayer = inviteeInfo.id;
                friendVos[index].isInvite = listPlayerIdsHasInvited.Contains(idInvitedPlayer);
                break;
        }

        head.SetButtonStyle(ButtonStyle, ViewHeadEnabled);
        head.FriendInfo = inviteeInfo;
       
        // 队外跨服标记
        if (!IsSameServer(inviteeInfo))
        {
            head.SpriteOtherServerMark.gameObject.SetActive(true);
        }
        else
        {
            head.SpriteOtherServerMark.gameObject.SetActive(false);
        }

        // Online and Guild lists hide the cross-server mark whatever the check above decided.
        if (typeCurrent == FriendListType.Online || typeCurrent == FriendListType.Guild)
        {
            head.SpriteOtherServerMark.gameObject.SetActive(false);
        }

        // The handler captures this render's inviteeInfo and id. Blocked clicks return early and
        // skip the WrapValue refresh at the end.
        head.ButtonClickEvent = (type, info, headPanel) =>
        {
            if (type == UICellFriendHead.ActionType.OutBlacklist)
            {
                // Once the caller reports success, the entry leaves both the data list and the
                // table, and the blacklist count drops by one.
                OnOutBlacklist(TypeCurrent, inviteeInfo,(success)=> {
                    if(success)
                    {
                        friendVos.Remove(inviteeInfo);
                        WtbInviteTable.RemoveItemTransform(headPanel.gameObject.transform);
                        SocialityData.Data.BlacklistNum--;
                        UpdateListCount();
                    }
                });
            }
            else
            {
               /*
                * 车会添加成员操作验证逻辑
                * 不同服检验验证机制
                * 跨服邀请车会成员判定
                */

                if (Mode == UIInviteMode.Pvp)
                {
                    // Pvp: Recent players with no licence pass. Otherwise, guild members on
                    // another server are refused, and the room's licence check must pass, showing
                    // its message on failure.
                    if (typeCurrent == FriendListType.Recent&&info.driversLicence == DriverLevelType.None)
                    {
                        // 学车状态不做驾照判断
                    }
                    else
                    {
                        // 跨服判断
                        // 车队，不同服不能约战
                        if (typeCurrent == FriendListType.Guild && !IsSameServer(inviteeInfo))
                        {
                            Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("CrossServer_PvP"));
                            return;
                        }
                        // PVP场景下，需判断驾照
                        RoomHallVo tempRoomHallVo = Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo;
                        string toastTxt;
                        if (!tempRoomHallVo.CheckDriversLicence(info, out toastTxt))
                        {
                            Toast.MakeText(toastTxt, 2f, ToastMark.correct);
                            return;
                        }
                    }
                }
                else if (Mode == UIInviteMode.Traffic)
                {
                    // Traffic: the Shop-1 scene allows everyone. Elsewhere, cross-server players
                    // are allowed only from the Online and Guild lists.
                    if(Singleton<SceneManager>.Instance.CurrentScene.GId == "Shop-1")
                    {
                        // 同行赠礼页面不做屏蔽
                    }
                    else if (!IsSameServer(inviteeInfo)&&typeCurrent!=FriendListType.Online&&typeCurrent!=FriendListType.Guild)
                    {
                        // 跨服判断
                        // 赠礼，车队，线上玩家列表可选跨服玩家
                        Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("CrossServer_Present"));                 
                        return;
                    }
                }else if (Mode == UIInviteMode.Guide)
                {
                    // 跨服判断
                    // 车队，车队列表可选跨服玩家
                    if (!IsSameServer(inviteeInfo) && typeCurrent != FriendListType.Online)
                    {
                        Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("CrossServer_Guild"));
                        return;
                    }
                }
                // Accepted click: mark the cell, notify the owner and record the id once, so later
                // renders keep the cell marked.
                headPanel.SetInvited(true);
                OnItemClick(TypeCurrent, inviteeInfo);

                if (!listPlayerIdsHasInvited.Contains(idInvitedPlayer))
                {
                    listPlayerIdsHasInvited.Add(idInvitedPlayer);
                }
            }
            WtbInviteTable.WrapValue();
        };
    }

    /// <summary>
    /// Rebuilt from scratch on each call. It keeps friendVos order and only drops players who fail
    /// the room's licence match.
    /// </summary>
    private void DoSortInviteeList()
    {
        sortedInviteeList.Clear();
        RoomHallVo roomHallVo = Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo;
        foreach (var friendVo in friendVos)
        {
            if (roomHallVo.MatchDriversLicence(friendVo))
            {
                sortedInviteeList.Add(friendVo);
            }
        }
    }

    private void UpdateInviteTable()
    {
        // Moves the online entry matching fereId to the front. Removing at i and inserting at 0
        // shifts earlier items up by one, so nothing is skipped: [A, B, C] with C matching becomes
        // [C, A, B].
        for (int i = 0; i < friendVos.Count; i++)
        {
            if (friendVos[i].id.Equals(SocialityData.Data.fereId))
            {
                if (friendVos[i].online)
                {
                    FriendVO friend = friendVos[i];
                    friendVos.Remove(friendVos[i]);
                    friendVos.Insert(0, friend);
                }
            }
        }

        switch (Mode)
        {
            case UIInviteMode.Pvp:
                // PvP 选手按驾照规则分级显示
                    DoSortInviteeList();
                WtbInviteTable.ItemCount = PlayerPrefs.GetInt(sortByChannelkey).Equals(1) ? sortedInviteeList.Count : friendVos.Count;
                break;
            case UIInviteMode.Couple:
                sortedInviteeList.Clear();
                //  交友
                for (int i = 0; i < friendVos.Count; i++)
                {
                    // Keeps players of the other sex whose level reaches the Cupid unlock level.
                    if (friendVos[i].sex != Singleton<GlobalData>.Instance.PlayerInfo.Sex && friendVos[i].level >= UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid))
                    {
                        sortedInviteeList.Add(friendVos[i]);
                    }
                }
                WtbInviteTable.ItemCount = sortedInviteeList.Count;
                break;
            default:
                WtbInviteTable.ItemCount = friendVos.Count;
                break;
        }
    }

    /// <summary>
    /// Recounts rows from data already loaded, without refiltering. The sort switch that CreatePvp
    /// activates calls this after flipping the preference.
    /// </summary>
    public void UpdateDataNow()
    {
        if (PlayerPrefs.GetInt(sortByChannelkey).Equals(1))
        {
            WtbInviteTable.ItemCount = sortedInviteeList.Count;
        }
        else
        {
            WtbInviteTable.ItemCount = friendVos.Count;
        }
    }

    //  好友 ，车队的排序方式（ 车会多层排序方式统一）
    private int SortByFriendOrGuild(FriendVO current, FriendVO next)
    {
        int result = 0;
        // 判定优先级：VIP>在线（在线>在战斗>离线）>亲密度>等级>玩家ID
        // 判断VIP优先级
        if (SvipData.isSvip(current.nobleGrade, current.noblelevel) != SvipData.isSvip(next.nobleGrade, next.noblelevel))
        {
            if (SvipData.isSvip(current.nobleGrade, current.noblelevel) && !SvipData.isSvip(next.nobleGrade, next.noblelevel))
            {
                result = -1;
            }
            else if (!SvipData.isSvip(current.nobleGrade, current.noblelevel) && SvipData.isSvip(next.nobleGrade, next.noblelevel))
            {
                result = 1;
            }
        }
        // 判断在线优先级
        else if (current.status != next.status)
        {
            if (current.status == InviteDefine.STATUS_ON_LINE && next.status == InviteDefine.STATUS_ON_GAME)
            {
                result = -1;
            }
            else if (current.status == InviteDefine.STATUS_ON_GAME && next.status == InviteDefine.STATUS_ON_LINE)
            {
                result = 1;
            }
            else if (current.status == InviteDefine.STATUS_ON_GAME && next.status == InviteDefine.STATUS_OFF_LINE)
            {
                result = -1;
            }
            else if (current.status == InviteDefine.STATUS_OFF_LINE && next.status == InviteDefine.STATUS_ON_GAME)
            {
                result = 1;
            }
            else if (current.status == InviteDefine.STATUS_ON_LINE && next.status == InviteDefine.STATUS_OFF_LINE)
            {
                result = -1;
            }
            else if (current.status == InviteDefine.STATUS_OFF_LINE && next.status == InviteDefine.STATUS_ON_LINE)
            {
                result = 1;
            }
        }
        // 判断亲密度优先级
        else if (current.status == next.status)
        {
            if (current.friendShip != next.friendShip&&typeCurrent==FriendListType.Friend)
            {
                result = current.friendShip > next.friendShip ? -1 : 1;
            }
            // 判断等级优先级
            else if (current.level != next.level)
            {
                result = current.level > next.level ? -1 : 1;
            }
            // 判断ID优先级
            else if (current.id != next.id)
            {
                result = current.id > next.id ? 1 : -1;
            }
        }

        return result;
    }

    private void AheadCouple()
    {
    }

    // 判断是否同一服
    private bool IsSameServer(FriendVO vo)
    {
        // Compares the entry's serverid with the local player's ServerId.
        return vo.serverid == Singleton<GlobalData>.Instance.PlayerInfo.ServerId ? true : false;
    }
}
