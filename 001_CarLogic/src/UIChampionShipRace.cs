/*
 * Drives the championship race screen. On opening it loads the player's rank, the day's map, the
 * lap count and the expected reward, then counts down to the reset hour and starts races against
 * server-supplied robots. Starting is a chain of server round trips: rank info if it is missing,
 * then the robot list, then the start-race request. Each handler unhooks itself, and the next one
 * is hooked just before its request is sent. A loading overlay covers each request, and its
 * timeout callback shows a network error.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CarLogic;
public class UIChampionShipRace : UIBase
{
    const int REFRESH_CHAMPIONSHIP_HOUR_POINT = 5;
    public UIChampionRaceMain mainView;
    public UIChampionShipRank _uiShipRank;//冠军杯排名界面
    public UIChampionRaceHelp _uiHelp;
    public UIChampionRaceRecord _uiRecord;
    public UILabel _lblTimeRemaining;         //剩余时间label
    public UILabel _lblStaminaValue;          //体力label
    public UILabel _lblShipRank;                //连胜排名label
    public UIImageButtonEx btnStart;
    public UIMap _uiMap;
    public UIItemList _uiItems;

    /// <summary>
    /// Cleared when a start request is sent, and set again on the start response or on any loading
    /// timeout, so a lost reply does not lock the start button.
    /// </summary>
    private bool canJoin = true;    //每次都可以参加
    /// <summary>
    /// Stays -1 until rank info arrives. A negative value makes a start attempt fetch rank info
    /// instead.
    /// </summary>
    private int mapId = -1;          //连胜地图Id
    private int mapLap = -1;           //连胜圈数
    private CountDownHMTimer timer;
    private List<RobotVoReceiveData> receiveData;

    public UILabel Champ_nowrunner;
    public UILabel Champ_rule;
    public UILabel Champ_todayMap;
    public UILabel Champ_nowRank;
    public UILabel Champ_expectedReward;
    public UILabel Champ_remainingTime;
    public UILabel Champ_rank;
    public UILabel Champ_runnerRecord;

    CarChangeCtrl carChangeWnd = new CarChangeCtrl();
	
	public UIChampionShipRace(){}
	public override void OnInit()
    {
        Champ_nowrunner.text = Singleton<UIText>.Instance.GetTextValue("Champ_nowrunner");
        Champ_rule.text = Singleton<UIText>.Instance.GetTextValue("Champ_rule");
        Champ_todayMap.text = Singleton<UIText>.Instance.GetTextValue("Champ_todayMap");
        Champ_nowRank.text = Singleton<UIText>.Instance.GetTextValue("Champ_nowRank");
        Champ_expectedReward.text = Singleton<UIText>.Instance.GetTextValue("Champ_expectedReward");
        Champ_remainingTime.text = Singleton<UIText>.Instance.GetTextValue("Champ_remainingTime");
        Champ_rank.text = Singleton<UIText>.Instance.GetTextValue("Champ_ranklist");
        Champ_runnerRecord.text = Singleton<UIText>.Instance.GetTextValue("Champ_runnerRecord");
    }

    public override void OnRelease()
    {
        // Unhooks all three server callbacks so a response arriving after release does not touch
        // this screen.
        ChampionRaceAction.Instance.OnResponseRankInfo -= OnResponseRankInfo;
        ChampionRaceAction.Instance.OnRequestStartRaceOk -= OnRequestStartRaceOk;
        ChampionRaceAction.Instance.OnResponseRobotList -= OnChampionshipGetRobotList;

        if (carChangeWnd != null) { carChangeWnd.Release(); }
        carChangeWnd = null;
        Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData.Reset();
    }

	public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            //连胜没开放就不让打开
            string prompt = string.Empty;
            // When the system is closed the setter returns before base.Visable, so the screen
            // never opens. The prompt toast appears only if prompt text was given.
            if (value && !TipManager.IsSystemOpen(SystemLimitType.ChampionShip, out prompt))
            {
                if (!string.IsNullOrEmpty(prompt))
                    Toast.MakeText(prompt, 2, ToastMark.correct);
                return;
            }

            base.Visable = value;
            if (value)
            {
                RequestRankInfo();
                // Registers the back action under the key ChampionRace-1; it switches the main
                // view back to no sub-view.
                UITopWidget.Current.SetGoBackDelegate("ChampionRace-1", delegate()
                {
                    mainView.SwithTo(ChampionRaceSubId.None);
                },true);
            }
        }
    }

    //1.请求连胜排名信息
    void RequestRankInfo()
    {
        // Removing before adding keeps exactly one subscription even when this runs again before a
        // response arrives.
        ChampionRaceAction.Instance.OnResponseRankInfo -= OnResponseRankInfo;
        ChampionRaceAction.Instance.OnResponseRankInfo += OnResponseRankInfo;
        Loading.ShowSimple(15, false, delegate()
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct);
        });
        ChampionRaceSend.RequestRankInfo();
    }

    void OnResponseRankInfo(ShipRankInfoReceiveData receiveData)
    {
        ChampionRaceAction.Instance.OnResponseRankInfo -= OnResponseRankInfo;
        Loading.DismissSimple();
        if (receiveData == null) { return; }
        mapId = receiveData.mapId;
        mapLap = receiveData.mapLap;
        _uiMap.MapId = mapId;
        // A ranking of zero or less is shown as the configured maximum with a plus, for example
        // 100+ when ShipRankMax is 100.
        if (receiveData.ranking <= 0)
        {
            _lblShipRank.text = GlobalConfig.ShipRankMax.ToString() + "+";
        }
        else
        {
            _lblShipRank.text = receiveData.ranking.ToString();
        }

        //只显示一个物品奖励
        if (receiveData.itemIds.Count >= 2)
        {
            receiveData.itemIds.RemoveAt(1);
            receiveData.amounts.RemoveAt(1);
        }
        _uiItems.Set(receiveData.itemIds.ToArray(), receiveData.amounts.ToArray());

        // The old timer is stopped before a new one replaces it, so only one countdown writes to
        // the label.
        if (timer != null) { timer.Stop(); }
        int startHour = REFRESH_CHAMPIONSHIP_HOUR_POINT;
        timer = new CountDownHMTimer(1, startHour, null, UpdateRemainTime);
    }

    void UpdateRemainTime(int hour, int min, int sec, object extra)
    {
        // D2 pads each part to two digits, so 3 h 7 min 9 s reads 03:07:09.
        if (_lblTimeRemaining != null) { _lblTimeRemaining.text = hour.ToString("D2") + ":" + min.ToString("D2") + ":" + sec.ToString("D2"); }

        //已经到重置时间则隐藏开始按钮
        if (hour <= 0 && min <= 0 && sec <= 0)
        {
            if (btnStart != null) { NGUITools.SetActive(btnStart.gameObject, false); }
        }
    }

    void ChampionRaceStart()
    {
        if (mapId < 0) { RequestRankInfo(); return; }
        // A start is refused while a season race match is in progress.
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            Toast.MakeKeyText("MatchRaceData_Season_Matching");
            return;
        }
        Loading.ShowSimple(15, false, delegate()
        {
            canJoin = true;
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct);
        });
        ChampionRaceAction.Instance.OnResponseRobotList -= OnChampionshipGetRobotList;
        ChampionRaceAction.Instance.OnResponseRobotList += OnChampionshipGetRobotList;
        ChampionRaceSend.RequestChampionGetRobotList();
        canJoin = false;
    }

    void OnRequestStartRaceOk(bool result)
    {
        ChampionRaceAction.Instance.OnRequestStartRaceOk -= OnRequestStartRaceOk;
        Loading.DismissSimple();
        canJoin = true;
        // receiveData here is the robot list stored by the previous step. If it is missing or the
        // result failed, the start is abandoned.
        if (receiveData == null || !result) 
        {
            Toast.MakeKeyText("UIChampionShipRace_StartRankFail");
            return;
        }
        if (mapId < 0 || mapLap < 0) { RequestRankInfo(); return; }
        Vector3 iconPos = btnStart.transform.position;
        // Fills the shared RoomDataTmp before pushing the CommonRace scene.
        bool success = InitRoomData(receiveData);
        if (success)
        {
            int playerLevel = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level;
            Singleton<SceneManager>.Instance.AutoPush(SceneId.CommonRace);
        }
    }


    //获取机器人信息
    void OnChampionshipGetRobotList(List<RobotVoReceiveData> receiveData)
    {
        // Keeps the robot list for OnRequestStartRaceOk, then replaces the first loading overlay
        // with a new one that covers the start-race request.
        this.receiveData = receiveData;
        ChampionRaceAction.Instance.OnResponseRobotList -= OnChampionshipGetRobotList;
        Loading.DismissSimple();
        Loading.ShowSimple(15, false, delegate()
        {
            canJoin = true;
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct);
        });

        ChampionRaceAction.Instance.OnRequestStartRaceOk -= OnRequestStartRaceOk;
        ChampionRaceAction.Instance.OnRequestStartRaceOk += OnRequestStartRaceOk;
        ChampionRaceSend.RequestStartRace(mapId);
    }

    bool InitRoomData(List<RobotVoReceiveData> receiveData)
    {
        RoomHallVo roomData = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo;
        roomData.playerNum = receiveData.Count;
        roomData.roomMode = RoomMode.Single;
        roomData.gameMode = GameMode.Speed;
        roomData.raceMode = RaceMode.ChampionShip;
        roomData.mapId = mapId;
        roomData.mapLap = mapLap;

        List<RoomMember> roomMemberSet = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas;
        PlayerData playerInfo = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        // The seat list is cleared first so seats from an earlier room are not kept. The local
        // player takes the first seat and the robots follow in the order received, each flagged
        // IsRobot. With three robots the list ends with four members.
        roomMemberSet.Clear();

        RoomMember me = new RoomMember();
        me.Player.PlayerId = playerInfo.PlayerId;
        me.Player.RobotId = playerInfo.RobotId;
        me.Player.PlayerName = playerInfo.PlayerName;
        me.Player.currentCar = playerInfo.currentCar;
        me.Player.petId = playerInfo.petId;
        me.Player.SvipGrade = playerInfo.SvipGrade;
        me.Player.Sviplevel = playerInfo.Sviplevel;
        me.Player.QqPrivilegesPlayerInfo = playerInfo.QqPrivilegesPlayerInfo;
        me.Player.SetPlayerClothes(playerInfo.PlayerClothes);
        roomMemberSet.Add(me);

        for (int i = 0; i < receiveData.Count; i++)
        {
            RoomMember enemy = new RoomMember();
            enemy.Player.PlayerId = receiveData[i].PlayerId;
            enemy.Player.IsRobot = true;
            enemy.Player.RobotId = receiveData[i].RobotId;
            enemy.Player.PlayerName = receiveData[i].PlayerName;
            enemy.Player.currentCar = receiveData[i].TheCarVo;
            enemy.Player.SetPlayerClothes(receiveData[i].Clothes);

            roomMemberSet.Add(enemy);
        }

        return true;
    }

    //1.2响应点击事件
    public void OnButtonShipClick(string buttonName)
    {
        // Button names are matched literally, including the digit prefixes on some of them. An
        // unknown name does nothing.
        switch (buttonName)
        {
            case "ButtonShipRank":
                _uiShipRank.Visable = true;
                break;
            case "ButtonShipStart":
                if (canJoin) { ChampionRaceStart(); }
                break;
            case "0ButtonChangeCar":
                {
                    MatchRaceData matchData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
                    // The car change window's experience mode is on only when the global setting
                    // allows it and a season match is in progress.
                    carChangeWnd.IsButExperience = GlobalConfig.IsSeasonButExperience && matchData.IsSeasonRaceMatching;
                    carChangeWnd.Visable = true;
                    break;
                }
            case "1ButtonShipHelp":
                _uiHelp.ShowShip();
                break;
            case "2ShipRecord":
                _uiRecord.ShowShipRecord();
                break;
            default:
                break;
        }
    }

}
