using UnityEngine;
using System.Collections.Generic;
using NetModule;
using CarRaceGlobal;
using CarRace;
using System;

/// <summary>
/// 家园模型.
/// </summary>
public class HouseViewModel 
{
	/// <summary>
	/// 自己是否是自己的主人.
	/// </summary>
    bool isMaster;

	/// <summary>
	/// 家园信息.
	/// </summary>
    public HouseInfo houseInfo = null;

	/// <summary>
	/// 好友列表.
	/// </summary>
	public List<FriendVO> friendList = null;

	// 房子信息接收成功的委托
    public Action delegateOfGetHouseInfoOK;

	/// <summary>
	/// 随机寻访成功时的委托
	/// </summary>
	public Action<int, int> delegateOfRandomVisitOK;

	/// <summary>
	/// 邀请访客成功时的委托
	/// </summary>
	public Action<int> delegateOfSendInviteOK;

	/// <summary>
	/// 进入家园成功时的委托
	/// </summary>
    public Action<int, int> delegateOfEnterHouseOK;

	/// <summary>
	/// 退出家园成功时的委托
	/// </summary>
    public Action<int> delegateOfQuitHouseOK;

	/// <summary>
	/// 获取好友列表成功时的委托
	/// </summary>
	public Action delegateOfGetFriendListOK;

	/// <summary>
	/// 家园实例.
	/// </summary>
    static HouseViewModel instance = null;

	/// <summary>
	/// 你将要进入的家园Id
	/// </summary>
    int houseIdWillVisit = -1;

	/// <summary>
	/// Initializes a new instance of the <see cref="HouseViewModel"/> class.
	/// </summary>
	public HouseViewModel() 
	{
		// Receivers are registered once, when the singleton is first built.
		InitReceiver();
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
    public static HouseViewModel Instance 
	{
        get 
		{
            // Lazy singleton with no locking; it assumes access only from the Unity main thread.
            if (instance == null) 
            {
                instance = new HouseViewModel();
            }
            return instance;
        }
    }

	/// <summary>
	/// 初始化接收者.
	/// </summary>
	void InitReceiver() 
	{
        // Removing before adding keeps each handler registered once even if this runs again.
        HouseReceive.Instance.delegateOfResponseHouseInfoOK -= ResponseHouseInfoOK;
        HouseReceive.Instance.delegateOfResponseHouseInfoOK += ResponseHouseInfoOK;

        HouseReceive.Instance.delegateOfResponseEnterOK -= ResponseEnterHouseOK;
        HouseReceive.Instance.delegateOfResponseEnterOK += ResponseEnterHouseOK;

        HouseReceive.Instance.delegateOfResponseRandomVisitOK -= ResponseRandomVisitOK;
        HouseReceive.Instance.delegateOfResponseRandomVisitOK += ResponseRandomVisitOK;

        HouseReceive.Instance.delegateOfResponseQuitOK -= ResponseQuitHouseOK;
        HouseReceive.Instance.delegateOfResponseQuitOK += ResponseQuitHouseOK;

		FriendAction.Instance.onReceiveFriendList -= ResponseGetFriends;
		FriendAction.Instance.onReceiveFriendList += ResponseGetFriends;
	}

	/// <summary>
	/// 响应获取家园信息成功.
	/// </summary>
	/// <param name="rtCode">Rt code.</param>
	/// <param name="houseInfo">House info.</param>
    void ResponseHouseInfoOK(int rtCode, HouseInfo houseInfo) 
    {
		// The loading overlay shown by SendRequest is dismissed whatever the result code.
		Loading.DismissSimple();

		// rtCode等于0时，保存家园信息
        if (rtCode == 0) 
        {
            // Only rtCode 0 stores the data; other codes leave the previous houseInfo and fire no
            // callback.
            this.houseInfo = houseInfo;

            if (delegateOfGetHouseInfoOK != null)
            {
                delegateOfGetHouseInfoOK();
            }
        }
    }

	/// <summary>
	/// 响应邀请随机访问主人成功.
	/// </summary>
	/// <param name="rtCode">Rt code.</param>
	/// <param name="houseId">House identifier.</param>
    void ResponseRandomVisitOK(int rtCode, int houseId) 
    {
        Loading.DismissSimple();

        if (delegateOfRandomVisitOK != null)
        {
            delegateOfRandomVisitOK(rtCode, houseId);
        }
    }

	/// <summary>
	/// 响应每日寻访次数成功.
	/// </summary>
	/// <param name="rtCode">Rt code.</param>
    void ResponseSendVisitOK(int rtCode) 
    {
        if (delegateOfQuitHouseOK != null)
        {
            delegateOfQuitHouseOK(rtCode);
        }
    }

	/// <summary>
	/// Gets the house identifier will visit.
	/// </summary>
	/// <value>The house identifier will visit.</value>
    public int HouseIdWillVisit 
    {
        get { return houseIdWillVisit; }
    }

	/// <summary>
	/// 响应进入房子.
	/// </summary>
	/// <param name="rtCode">Rt code.</param>
	/// <param name="houseId">House identifier.</param>
    void ResponseEnterHouseOK(int rtCode, int houseId) 
    {
        // Any non-negative code counts as success here, unlike the house-info response, which
        // accepts only 0.
        if (rtCode >= 0) 
        {
            // Stored before the scene push so HouseViewCtrl.Start reads this id when the new scene
            // loads.
            houseIdWillVisit = houseId;
            if (delegateOfEnterHouseOK != null)
            {
                delegateOfEnterHouseOK(rtCode, houseId);
            }

            // 如果当前场景不是家园，则打开家园场景，否则就获取家园信息
            if(Singleton<SceneManager>.Instance.CurrentScene.Id != SceneId.House)
            {
                // The loading overlay is left up; the house-info response on the new scene
                // dismisses it.
                Singleton<SceneManager>.Instance.AutoPush(SceneId.House);
            }
            else
            {
                RequestHouseInfo(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId, houseId);
            }
        }
        else
        {
            UtilsEx.LogError(string.Format("Enter House wrong, return houseId: {0}", houseId));
			Loading.DismissSimple();
        }
    }

	/// <summary>
	/// 响应退出家园.
	/// </summary>
	/// <param name="rtCode">Rt code.</param>
    void ResponseQuitHouseOK(int rtCode) 
    {
        Loading.DismissSimple();

        if (delegateOfQuitHouseOK != null)
        {
            delegateOfQuitHouseOK(rtCode);
        }
    }

    /// <summary>
    /// 响应获取缓存的好友列表
    /// </summary>
    /// <param name="friendList">Friend list.</param>
	void ResponseGetFriends(List<FriendVO> friendList)
	{
		// A null list is stored as is; listeners must handle it.
		Loading.DismissSimple();

		this.friendList = friendList;

		if(delegateOfGetFriendListOK != null)
		{
			delegateOfGetFriendListOK();
		}
	}

	/// <summary>
	/// 请求进入家园.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="visitId">Visit identifier.</param>
    public void RequestEnterHouse(int playerId, int visitId)
    {
        NetPacket pkg = new NetPacket();
        pkg.SetField("playerId", playerId);
        pkg.SetField("visitId", visitId);
        // Main protocol 91 is shared by every home request; the sub id picks the operation.
        SendRequest(pkg, 91, 1);
    }

	/// <summary>
	/// 请求退出家园.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="visitId">Visit identifier.</param>
    public void RequestQuitHouse(int playerId, int visitId)
    {
        NetPacket pkg = new NetPacket();
        pkg.SetField("playerId", playerId);
        pkg.SetField("visitId", visitId);
        SendRequest(pkg, 91, 3);
    }

	/// <summary>
	/// 请求邀请访客.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="visitId">Visit identifier.</param>
	public void RequestInvitePlayer(int playerId, int visitId)
	{
		NetPacket pkg = new NetPacket();
		pkg.SetField("playerId", playerId);
		pkg.SetField("visitId", visitId);
		SendRequest(pkg, 91, 22);
	}

	/// <summary>
	/// 请求随机寻访.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="visitId">Visit identifier.</param>
    public void RequestRandomVisit(int playerId, int visitId)
    {
        NetPacket pkg = new NetPacket();
        pkg.SetField("playerId", playerId);
        // This request sends the id under "inviteId", not "visitId".
        pkg.SetField("inviteId", visitId);
        SendRequest(pkg, 91, 53);
    }

	/// <summary>
	/// 请求家园信息.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="visitId">Visit identifier.</param>
    public void RequestHouseInfo(int playerId, int visitId) 
    {
        NetPacket pkg = new NetPacket();
        pkg.SetField("playerId", playerId);
        pkg.SetField("visitId", visitId);
        SendRequest(pkg, 91, 12);
    }

	/// <summary>
	/// 请求好友列表
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	public void RequestFriends(int playerId)
	{
		NetPacket pkg = new NetPacket();
		pkg.SetField("playerId", playerId);
		SendRequest(pkg, 91, 21);
	}

	/// <summary>
	/// Every request shows a blocking loading overlay first; each response handler must dismiss it.
	/// </summary>
	void SendRequest(NetPacket pkg, int mainPro, int subPro) 
	{
		Loading.ShowSimple(20, true);
		NetManager.Instance.GSend(pkg, mainPro, subPro);
	}
}
