/*
 * Handles server packets for main protocol 83, the parking feature, by sub-protocol id. Each case
 * reads named fields, converts them into the GPData types, and either stores them in
 * GrabParkingDataManager or passes them on directly. It then raises the matching GrabParkingAction
 * event if one is subscribed. Some actions apply a single returned carport with UpdateCarport;
 * others call GrabParkingCommon.RequestCarport to fetch the whole list again. Several cases set
 * LastDeal so the 3D view knows which action caused the refresh. Process returns false for any
 * other main protocol, so another module can take the packet.
 */
using System.Collections.Generic;
using Glow11;
using CarLogic;
using CarRaceGlobal;

public class GrabParkingReceiver : IModuleReceive
{
    public bool Process(NetModule.NetPacket pack)
    {
        const int protoMain = 83;
		int protoMain_ = pack.protocolMain;
		int protoSub = pack.protocolSub;
		switch (protoMain_) {
		// Every sub id under 83, including ones with no case here, ends with true, so the packet
		// counts as handled.
		case protoMain:
				switch (protoSub) {
				case 32: {
							//自己或朋友车位
					GrabParkingDataManager.Instance.LastDeal = GrabParkingDeal.None;
					var friendId = pack.GetField<int>("friendId");
					var packList = pack.GetField<List<NetModule.NetPacket>>("carportList");
					var listCarport = new List<GPDataCarport>();
                    for (int i = 0; i < packList.Count; i++)
                    {
                        var pkg = packList[i];
                        var temp = convertToCarport(pkg);
                        listCarport.Add(temp);
                    }
                    // Stored under the friendId from the packet; that id is also passed to the
                    // event.
                    GrabParkingDataManager.Instance.SetCarportList(friendId, listCarport);
                    if (GrabParkingAction.Instance.onReceiveCarportList != null)
                        GrabParkingAction.Instance.onReceiveCarportList(friendId);
                    break;
                }
				case 34: {
							//好友列表
					var packList = pack.GetField<List<NetModule.NetPacket>>("friendList");
					var listFriend = new List<GPDataFriend>();
                    for (int i = 0; i < packList.Count; i++)
                    {
                        var pkg = packList[i];
                        var temp = new GPDataFriend();
                        temp.friendId = pkg.GetField<int>("friendId");
                        temp.friendName = pkg.GetField<string>("friendName");
                        temp.roleLevel = pkg.GetField<int>("roleLevel");
                        temp.roleSex = pkg.GetField<int>("roleSex");
                        temp.guildName = pkg.GetField<string>("guildName");
                        temp.rankLogo = pkg.GetField<int>("rankLogo");
                        temp.vipLevel = pkg.GetField<int>("vipLevel");
                        temp.friendDegree = pkg.GetField<int>("friendDegree");
                        listFriend.Add(temp);
                    }
                    // SetFriendList also forwards the list to FriendManager.
                    GrabParkingDataManager.Instance.SetFriendList(listFriend);
                    if (GrabParkingAction.Instance.onReceiveFriendList != null)
                        GrabParkingAction.Instance.onReceiveFriendList();
                    break;
                }
				case 36: {
							//停放列表
					var packList = pack.GetField<List<NetModule.NetPacket>>("carList");
					var listCar = new List<GPDataCar>();
                    for (int i = 0; i < packList.Count; i++)
                    {
                        var pkg = packList[i];
                        var temp = new GPDataCar();
                        temp.carId = pkg.GetField<int>("carId");
                        temp.endTime = pkg.GetField<int>("endTime");
                        temp.carScore = pkg.GetField<int>("carScore");
                        temp.roleId = pkg.GetField<int>("roleId");
                        temp.cpId = pkg.GetField<int>("cpId");
                        temp.carReward = pkg.GetField<int>("carReward");
                        temp.newMsg = pkg.GetField<bool>("newMsg");
                        listCar.Add(temp);
                    }
                    // SetCarList sorts this list in place before caching it, so subscribers read
                    // the sorted order.
                    GrabParkingDataManager.Instance.SetCarList(listCar);
                    if (GrabParkingAction.Instance.onReceiveCarList != null)
                        GrabParkingAction.Instance.onReceiveCarList();
                    break;
                }
				case 38: {
							//跑车动态
					var packList = pack.GetField<List<NetModule.NetPacket>>("dynamicList");
					var listDyInfo = new List<GPDataDyInfo>();
                    for (int i = 0; i < packList.Count; i++)
                    {
                        var pkg = packList[i];
                        var temp = new GPDataDyInfo();
                        temp.dyType = pkg.GetField<int>("dyType");
                        temp.dyStatus = pkg.GetField<int>("dyStatus");
                        temp.dyTime = pkg.GetField<int>("dyTime");
                        temp.friendId = pkg.GetField<int>("friendId");
                        temp.friendName = pkg.GetField<string>("friendName");
                        temp.carId = pkg.GetField<int>("carId");
                        temp.roleId = pkg.GetField<int>("roleId");
                        temp.roleName = pkg.GetField<string>("roleName");
                        listDyInfo.Add(temp);
                    }
                    // Dynamic entries are not cached; only subscribers receive them.
                    if (GrabParkingAction.Instance.onReceiveCarDynamic != null)
                        GrabParkingAction.Instance.onReceiveCarDynamic(listDyInfo);
                    break;
                }
				case 40: {
							//车位动态
					var packList = pack.GetField<List<NetModule.NetPacket>>("dynamicList");
					var listDyInfo = new List<GPDataDyInfo>();
                    for (int i = 0; i < packList.Count; i++)
                    {
                        var pkg = packList[i];
                        var temp = new GPDataDyInfo();
                        temp.dyType = pkg.GetField<int>("dyType");
                        temp.dyStatus = pkg.GetField<int>("dyStatus");
                        temp.dyTime = pkg.GetField<int>("dyTime");
                        temp.friendId = pkg.GetField<int>("friendId");
                        temp.friendName = pkg.GetField<string>("friendName");
                        temp.carId = pkg.GetField<int>("carId");
                        temp.roleId = pkg.GetField<int>("roleId");
                        temp.roleName = pkg.GetField<string>("roleName");
                        listDyInfo.Add(temp);
                    }
                    if (GrabParkingAction.Instance.onReceiveCarportDynamic != null)
                        GrabParkingAction.Instance.onReceiveCarportDynamic(listDyInfo);
                    break;
                }
				case 42: {
							// 停车
                        GrabParkingCommon.RequestCarport(UI3DParking.Current.PlayerId, GrabParkingDeal.Park);

					// Raised right away, before the list requested above arrives.
					if (GrabParkingAction.Instance.onReceiveParkCar != null)
						GrabParkingAction.Instance.onReceiveParkCar();
					break;
				}
				case 44: {
							//收回跑车
					var pkg = pack.GetField<NetModule.NetPacket>("carport");
					var carport = convertToCarport(pkg);
					// The returned carport replaces its slot in the list cached under its ownerId;
					// if no list is cached for that owner, nothing changes.
					GrabParkingDataManager.Instance.UpdateCarport(carport.ownerId,carport.cpId, carport);

					if (GrabParkingAction.Instance.onReceiveRemoveCar != null)
						GrabParkingAction.Instance.onReceiveRemoveCar();
					break;
				}
				case 46: {
							//全抢
					var result = pack.GetField<int>("result");
					// A result of 0 causes a full list refresh with the Grab deal; any other
					// result applies the single carport in the packet.
					if (result == 0) {
                            GrabParkingCommon.RequestCarport(UI3DParking.Current.PlayerId, GrabParkingDeal.Grab);
					} else {
						var pkg = pack.GetField<NetModule.NetPacket>("carport");
						var carport = convertToCarport(pkg);
						GrabParkingDataManager.Instance.UpdateCarport(carport.ownerId,carport.cpId, carport);
					}

					if (GrabParkingAction.Instance.onReceiveSnatchCarport != null)
						GrabParkingAction.Instance.onReceiveSnatchCarport();
					break;
				}
				case 48: {
							//领取跑车收益
					var addReward = pack.GetField<int>("addReward");
					// The amount is passed to subscribers even when it is 0 and the no-income
					// toast was shown.
					if (addReward > 0) {
						Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_GetIncomeSuccess"), addReward),2,ToastMark.correct);
					} else {
						Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_GetNoIncome")),2,ToastMark.correct);
					}

					if (GrabParkingAction.Instance.onReceiveGetCarReward != null)
						GrabParkingAction.Instance.onReceiveGetCarReward(addReward);
					break;
				}
				case 50: {
							//领取车位收益
					var addReward = pack.GetField<int>("addReward");
					if (addReward > 0) {
						Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_GetIncomeSuccess"), addReward),2,ToastMark.correct);
					} else {
						Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_GetNoIncome")),2,ToastMark.correct);
					}

					if (GrabParkingAction.Instance.onReceiveGetCarportReward != null)
						GrabParkingAction.Instance.onReceiveGetCarportReward(addReward);
					break;
				}
				case 52: {
							//清洁
						GrabParkingDataManager.Instance.LastDeal = GrabParkingDeal.Clean;
					var addGold = pack.GetField<int>("addGold");
					Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_CleanSuccess"), addGold),2,ToastMark.correct);

					var pkg = pack.GetField<NetModule.NetPacket>("carport");
					var carport = convertToCarport(pkg);
					GrabParkingDataManager.Instance.UpdateCarport(carport.ownerId,carport.cpId, carport);

					if (GrabParkingAction.Instance.onReceiveCleanCarport != null)
						GrabParkingAction.Instance.onReceiveCleanCarport(addGold);
					break;
				}
				case 54: {
							//贴广告
						GrabParkingDataManager.Instance.LastDeal = GrabParkingDeal.AddAd;
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GrabParking_AddAdSuccess"),2,ToastMark.correct);

					var pkg = pack.GetField<NetModule.NetPacket>("carport");
					var carport = convertToCarport(pkg);
					GrabParkingDataManager.Instance.UpdateCarport(carport.ownerId,carport.cpId, carport);

					if (GrabParkingAction.Instance.onReceiveStickCard != null)
						GrabParkingAction.Instance.onReceiveStickCard();
					break;
				}
				case 56: {
							//获取广告列表
					var packList = pack.GetField<List<NetModule.NetPacket>>("cardList");
					var listCard = new List<GPDataAd>();
                    for (int i = 0; i < packList.Count; i++)
                    {
                        var pkg = packList[i];
                        var temp = new GPDataAd();
                        temp.friendId = pkg.GetField<int>("friendId");
                        temp.friendName = pkg.GetField<string>("friendName");
                        temp.carId = pkg.GetField<int>("carId");
                        temp.friendDegree = pkg.GetField<int>("friendDegree");
                        temp.cardReward = pkg.GetField<int>("cardReward");
                        listCard.Add(temp);
                    }
                    // Ad cards are only passed to subscribers; nothing is cached.
                    if (GrabParkingAction.Instance.onReceiveCardList != null)
                        GrabParkingAction.Instance.onReceiveCardList(listCard);
                    break;
                }
				case 60: {
							//新手车位停车
						GrabParkingDataManager.Instance.LastDeal = GrabParkingDeal.Park;
					if (GrabParkingAction.Instance.onReceiveNewbieParkCar != null)
						GrabParkingAction.Instance.onReceiveNewbieParkCar();
					break;
				}
				case 62: {
							//下发客户端提示时间
					var protectTime = pack.GetField<int>("ProtectTime");

					// Changes the global threshold, so CarTimeStr picks its color by the new value
					// from then on.
					GrabParkingCommon.PARK_LEAST_LIMIT_TIME = protectTime;

					if (GrabParkingAction.Instance.onReceiveConfig != null)
						GrabParkingAction.Instance.onReceiveConfig();
					break;
				}
				case 64: {
							//下发需求停车数量
					var carportUnlocked = pack.GetField<int>("CarportParked");
					var carUnparked = pack.GetField<int>("CarParked");

					if (GrabParkingAction.Instance.onReceiveParkNum != null)
						GrabParkingAction.Instance.onReceiveParkNum(carportUnlocked,carUnparked);
					break;
				}
				case 255: {
							//车位错误信息
					var rtMsg = pack.GetField<string>("rtMsg");
					Toast.MakeText(rtMsg, 2, ToastMark.correct);
					// Dismisses any loading overlay, including one left by RequestCarport, whose
					// handler stays subscribed until a carport list arrives.
					Loading.DismissSimple();

					var rtCode = pack.GetField<int>("rtCode");
					// For this one code, the user is asked to confirm, and on OK the displayed
					// player's list is requested again with no deal.
					if (rtCode == 0x2080)
					{
						MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("GrabParking_RefreshCarportImmediately"),MsgBoxType.OK_CANCEL,e => {
							if (e == MsgBoxEvent.OK)
							{
								GrabParkingCommon.RequestCarport(
									UI3DParking.Current.PlayerId
								);
							}
						});
					}

					if (GrabParkingAction.Instance.onReceiveError != null)
						GrabParkingAction.Instance.onReceiveError();
					break;
				}
				}
			break;
		default:
			return false;
		}

        return true;
    }

    /// <summary>
    /// Copies every GPDataCarport field from the packet field of the same name.
    /// </summary>
    private GPDataCarport convertToCarport(NetModule.NetPacket pkg)
    {
        return new GPDataCarport()
        {
            ownerId = pkg.GetField<int>("ownerId"),
            cpId = pkg.GetField<int>("cpId"),
            cpType = pkg.GetField<int>("cpType"),
            unlocked = pkg.GetField<bool>("unlocked"),
            cpLevel = pkg.GetField<int>("cpLevel"),
            cpReward = pkg.GetField<int>("cpReward"),
            incReward = pkg.GetField<int>("incReward"),
            incGlamour = pkg.GetField<int>("incGlamour"),
            carId = pkg.GetField<int>("carId"),
            endTime = pkg.GetField<int>("endTime"),
            carScore = pkg.GetField<int>("carScore"),
            roleId = pkg.GetField<int>("roleId"),
            roleName = pkg.GetField<string>("roleName"),
            roleSex = pkg.GetField<int>("roleSex"),
            appearString = pkg.GetField<string>("appearString"),
            guildName = pkg.GetField<string>("guildName"),
            guildLogo = pkg.GetField<int>("guildLogo"),
            isClean = pkg.GetField<bool>("isClean"),
            cardId = pkg.GetField<int>("cardId"),
            parkTime = pkg.GetField<int>("parkTime"),
            newMsg = pkg.GetField<bool>("newMsg")
        };
    }

    public void ClearAllAction()
    {
        // Removes the event handlers GrabParkingAction holds, which include any RequestCarport
        // handler still waiting.
        GrabParkingAction.Instance.ClearActions();
    }
}
