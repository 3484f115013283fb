/*
 * Keeps one shared set of delegate fields that carry championship race events for four modes
 * (season, bounty, relay and ship) to any code that subscribes. The Instance getter builds the
 * object once and runs the four Init methods. Those methods give the bounty, relay and ship
 * delegates an empty handler and set most season ones to null. Bounty and relay subscribers go
 * through Add/Remove pairs that keep each callback registered at most once, while ship and season
 * delegates are public fields used directly. ClearActions reruns the Init methods to drop
 * subscribers.
 */
using System;
using System.Collections.Generic;

public class ChampionRaceAction {
    #region 赛季锦标赛
    // 游戏锦标赛_信息
    public Action OnReqSeasonMainInfo;
    // 游戏锦标赛_匹配锦标赛房间
    public Action OnReqSeasonMatch;
    // 游戏锦标赛_取消匹配
    public Action OnReqSeasonCancel;
    // 游戏锦标赛_比赛记录
    public Action OnReqSeasonRecord;
    // 游戏锦标赛_排行榜
    public Action OnReqSeasonRank;
    // 游戏锦标赛_查看奖励
    public Action OnReqSeasonReward;
    // 游戏锦标赛_创建房间
    public Action OnReqSeasonRoom;
    public Action OnReqSeasonRoomGameStart;
    
    /// <summary>
    /// Season delegates are reset to null rather than to an empty handler, so they must be
    /// null-checked before being invoked. OnReqSeasonRoom and OnReqSeasonRoomGameStart are not
    /// touched here, so they keep their subscribers across ClearActions.
    /// </summary>
    private void InitSeason() {
        OnReqSeasonMainInfo = null;
        OnReqSeasonMatch = null;
        OnReqSeasonCancel = null;
        OnReqSeasonRecord = null;
        OnReqSeasonRank = null;
        OnReqSeasonReward = null;
    }
    #endregion
    
    #region 赏金锦标赛
    public Action<int> OnResponseJoinBountyRace;
    public Action<BountyRaceReceiveData> OnResponseBountyRaceInfo;
    public Action<bool> OnResponseBountyRaceAllReady;
    public Action<RoomData> OnResponseBountyRacePlayerList;

    private void InitBounty() {
        // The empty lambdas let these delegates be invoked without a null check. The lambda stays
        // in the invocation list even after every listener has been removed.
        OnResponseJoinBountyRace = (result) => { };
        OnResponseBountyRaceInfo = (receiveData) => { };
        OnResponseBountyRaceAllReady = (result) => { };
        OnResponseBountyRacePlayerList = (receiveData) => { };
    }
    // ResponseJoinBountyRace
    public void AddBountyJoinRaceListener(Action<int> callback) {
        // Removing before adding keeps a callback from being registered twice, because removing a
        // delegate that is not in the list changes nothing. For example, calling Add twice with
        // handler h and then invoking the delegate calls h once.
        OnResponseJoinBountyRace -= callback;
        OnResponseJoinBountyRace += callback;
    }
    public void RemoveBountyJoinRaceListener(Action<int> callback) {
        // Removes the callback's registration if it is present. If it was never added, the
        // delegate is left unchanged and the empty handler still remains.
        OnResponseJoinBountyRace -= callback;
    }

    // ResponseBountyRaceInfo
    public void AddBountyRaceInfoListener(Action<BountyRaceReceiveData> callback) {
        OnResponseBountyRaceInfo -= callback;
        OnResponseBountyRaceInfo += callback;
    }

    public void RemoveBountyRaceInfoListener(Action<BountyRaceReceiveData> callback) {
        OnResponseBountyRaceInfo -= callback;
    }

    // ResponseBountyRaceAllReady
    public void AddBountyRaceAllReadyListener(Action<bool> callback) {
        OnResponseBountyRaceAllReady -= callback;
        OnResponseBountyRaceAllReady += callback;
    }

    public void RemoveBountyRaceAllReadyListener(Action<bool> callback) {
        OnResponseBountyRaceAllReady -= callback;
    }

    // ResponseRacePlayerList
    public void AddBountyRacePlayerListListener(Action<RoomData> callback) {
        OnResponseBountyRacePlayerList -= callback;
        OnResponseBountyRacePlayerList += callback;
    }
    public void RemoveBountyRacePlayerListListener(Action<RoomData> callback) {
        OnResponseBountyRacePlayerList -= callback;
    }

    #endregion
    
    #region 接力锦标赛
    // 接力锦标赛_创建房间
    public Action<RelayItemReceiveData> OnResponseRelayRaceCreate;
    // 接力锦标赛_房间列表（刷新）
    public Action<RelayListReceiveData> OnResponseRelayRaceList;
    // 接力锦标赛_加入比赛房间
    public Action<RelayRobotListReceiveData> OnResponseRelayJoinRace;
    // 接力锦标赛_提交比赛结果
    public Action<int> OnResponseRelaySubmitScore;
    // 接力锦标赛_排行榜
    public Action<List<RelayRankItem>> OnResponseRelayRankList;
    // 接力锦标赛_客户端配置（翻盘倍率+半部炮弹数量）
    public Action<RelayHelpConfig> OnResponseRelayHelpConfig;
    
    private void InitRelay() {
        // Uses the same empty-handler pattern as the bounty group, so the relay delegates are
        // non-null after init unless outside code assigns null to these public fields.
        OnResponseRelayRaceCreate = (receiveData) => { };
        OnResponseRelayRaceList = (receiveData) => { };
        OnResponseRelayJoinRace = (receiveData) => { };
        OnResponseRelaySubmitScore = (result) => { };
        OnResponseRelayRankList = (receiveData) => { };
        OnResponseRelayHelpConfig = (receiveData) => { };
    }
    
    // ResponseRelayRaceCreate
    public void AddRelayRaceCreateListener(Action<RelayItemReceiveData> callback) {
        OnResponseRelayRaceCreate -= callback;
        OnResponseRelayRaceCreate += callback;
    }
    public void RemoveRelayRaceCreateListener(Action<RelayItemReceiveData> callback) {
        OnResponseRelayRaceCreate -= callback;
    }
    
    // ResponseRelayRaceList
    public void AddRelayRaceListListener(Action<RelayListReceiveData> callback) {
        OnResponseRelayRaceList -= callback;
        OnResponseRelayRaceList += callback;
    }
    public void RemoveRelayRaceListListener(Action<RelayListReceiveData> callback) {
        OnResponseRelayRaceList -= callback;
    }
    
    // ResponseRelayJoinRace
    public void AddRelayJoinRaceListener(Action<RelayRobotListReceiveData> callback) {
        OnResponseRelayJoinRace -= callback;
        OnResponseRelayJoinRace += callback;
    }
    public void RemoveRelayJoinRaceListener(Action<RelayRobotListReceiveData> callback) {
        OnResponseRelayJoinRace -= callback;
    }
    
    // ResponseRelaySubmitScore
    public void AddRelaySubmitListener(Action<int> callback) {
        OnResponseRelaySubmitScore -= callback;
        OnResponseRelaySubmitScore += callback;
    }
    public void RemoveRelaySubmitListener(Action<int> callback) {
        OnResponseRelaySubmitScore -= callback;
    }
    
    // ResponseRelayRankList
    public void AddRelayRankListListener(Action<List<RelayRankItem>> callback) {
        OnResponseRelayRankList -= callback;
        OnResponseRelayRankList += callback;
    }
    public void RemoveRelayRankListListener(Action<List<RelayRankItem>> callback) {
        OnResponseRelayRankList -= callback;
    }
    
    // ResponseRelayHelpConfig
    public void AddRelayHelpConfigListener(Action<RelayHelpConfig> callback) {
        OnResponseRelayHelpConfig -= callback;
        OnResponseRelayHelpConfig += callback;
    }

    public void RemoveRelayHelpConfigListener(Action<RelayHelpConfig> callback) {
        OnResponseRelayHelpConfig -= callback;
    }
    
    #endregion
    
    #region 飞船锦标赛
    // 飞船锦标赛_提交比赛结果
    public Action OnChampionshipSubmitScoreOK;
    // 飞船锦标赛_排行榜
    public Action<ShipRankInfoReceiveData> OnResponseRankInfo;
    // 飞船锦标赛_各个名次名额信息
    public Action<List<RaceRecordInfo>> OnResponseCountsRewardsInfo;
    // 飞船锦标赛_机器人数据
    public Action<List<RobotVoReceiveData>> OnResponseRobotList;
    // 飞船锦标赛_加入比赛的结果
    public Action<bool> OnRequestStartRaceOk;
    // 飞船锦标赛_获取奖励
    public Action<int, int> OnResponseRewardsInfo;
    // 飞船锦标赛_排行榜奖励信息
    public Action<List<ChampionShipRewardData>> OnResponseRankRewardsList;
    // 全局消息
    public Action<RANK_ResponseAllMessageVO> OnResponseAllMessage;

    /// <summary>
    /// The ship delegates have no Add/Remove helpers, so subscribers use += on these public fields
    /// directly. Adding the same handler twice that way registers it twice and it fires twice.
    /// </summary>
    private void InitShip() {
        OnChampionshipSubmitScoreOK = () => { };
        OnResponseRankInfo = (receiveData) => { };
        OnResponseCountsRewardsInfo = (receiveData) => { };
        OnResponseRobotList = (receiveData) => { };
        OnRequestStartRaceOk = (result) => { };
        OnResponseRewardsInfo = (result, waitingCount) => { };
        OnResponseRankRewardsList = (receiveData) => { };
        OnResponseAllMessage = (allMessage) => { };
    }
    #endregion

    /// <summary>
    /// Backing field for the lazily created instance. It stays null until Instance is first read.
    /// </summary>
    private static ChampionRaceAction instance;

    public static ChampionRaceAction Instance {
        get {
            // On the first read the getter creates the object and runs all four Init methods. The
            // bounty, relay and ship delegates therefore already hold empty handlers before any
            // caller subscribes, and later reads return the same object.
            if (instance == null) {
                instance = new ChampionRaceAction();
                instance.InitShip();
                instance.InitSeason();
                instance.InitBounty();
                instance.InitRelay();
            }

            return instance;
        }
    }
    /// <summary>
    /// Restores every group to its Init state on the existing object and discards the listeners
    /// registered on the reset delegates. The instance itself is kept, so references already taken
    /// from Instance still point at the live object.
    /// </summary>
    public void ClearActions() {
        InitShip();
        InitSeason();
        InitBounty();
        InitRelay();
    }
}
