/*
 * Registers quest condition containers for the current race and reports race events to the
 * ListenerManager singleton. Init builds the containers the game mode needs, then the common
 * item-hit and control ones, and finally reports the control type. ListenSelfCar, ListenRace and
 * ListenUI hook car, race manager and UI events, and their handlers all funnel into finishQuest,
 * which creates a container on demand before reporting. UseQuestItem reports item use only for
 * containers that already exist, so Init must run first. SendQuest asks each existing container
 * with ids 2 through 22 to send its condition.
 */
using CarLogic;
using CarRaceLogic;
using DG.Tweening;

public class RaceQuestManager {

    public RaceQuestManager() {

    }

    /// <summary>
    /// Static, so it can be called without an instance. It reads the control type from the global
    /// game settings and reports it only if the matching container exists, so nothing is reported
    /// before Init creates the containers. Tilt reports under the Touch ids; any other control type
    /// reports nothing.
    /// </summary>
    public static void SendControlTypeQuest() {
        switch (Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType) {
            case ControlType.Tilt:
                if (CondContainerManager.Manager(CondId.Touch) != null) {
                    Singleton<ListenerManager>.Instance.listener(CondId.Touch, true, BaseId.Touch, null);
                }
                break;
            case ControlType.Gravity:
                if (CondContainerManager.Manager(CondId.Gravity) != null) {
                    Singleton<ListenerManager>.Instance.listener(CondId.Gravity, true, BaseId.Gravity, null);
                }
                break;
            case ControlType.VirtualKey:
                if (CondContainerManager.Manager(CondId.VirtualKey) != null) {
                    Singleton<ListenerManager>.Instance.listener(CondId.VirtualKey, true, BaseId.VirtualKey, null);
                }
                break;
        }
    }

    public void Init() {
        // Item mode and speed mode each get their own containers; other modes go straight to the
        // common ones below.
        if(Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.gameMode == GameMode.Item) {
            // Condition ids 2..12 pair in order with base ids 63..73, each alongside ItemMatch.
            int baseIdItems = 63;
            for (int i = 2; i <= 12; i++) {
                if (CondContainerManager.Manager((CondId) i) == null) {
                    BaseId[] baseIds = new BaseId[] { BaseId.ItemMatch, (BaseId) baseIdItems };
                    D.Log((BaseId) baseIdItems);
                    CondContainer.CreateContainer((CondId) i, baseIds, false, false);
                }
                // The counter advances whether or not a container was created, which keeps the
                // pairing aligned: condition 5, for example, always goes with base id 66.
                baseIdItems ++;
            }

            // Reports ItemMatch for every container in 2..12 that exists, whether it was created
            // just now or earlier.
            for (int j = 2; j <= 12; j++) {
                if (CondContainerManager.Manager((CondId)j) != null) {
                    Singleton<ListenerManager>.Instance.listener((CondId) j, true, BaseId.ItemMatch, null);
                }
            }
        } else {
            if(Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.gameMode == GameMode.Speed) {
                // Each container is created only when missing, so calling Init again leaves
                // existing ones untouched.
                if (CondContainerManager.Manager(CondId.SpeedRaceUseGas) == null) {
                    BaseId[] baseIds = new BaseId[] { BaseId.SpeedMatch, BaseId.Gas };
                    CondContainer.CreateContainer(CondId.SpeedRaceUseGas, baseIds, false, false);
                }
                if (CondContainerManager.Manager(CondId.SpeedRaceTeamModeUseTeamGas) == null) {
                    BaseId[] baseIds = new BaseId[] { BaseId.SpeedMatch, BaseId.TeamGas, BaseId.TeamMode };
                    CondContainer.CreateContainer(CondId.SpeedRaceTeamModeUseTeamGas, baseIds, false, false);
                }

                // Both speed conditions are reported for SpeedMatch as soon as they exist;
                // TeamMode is also reported, but only in the TeamFreendom room mode.
                if (CondContainerManager.Manager(CondId.SpeedRaceUseGas) != null) {
                    Singleton<ListenerManager>.Instance.listener(CondId.SpeedRaceUseGas, true, BaseId.SpeedMatch, null);
                }

                if (CondContainerManager.Manager(CondId.SpeedRaceTeamModeUseTeamGas) != null) {
                    Singleton<ListenerManager>.Instance.listener(CondId.SpeedRaceTeamModeUseTeamGas, true, BaseId.SpeedMatch, null);
                }
                if (Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.roomMode == RoomMode.TeamFreendom) {
                    if (CondContainerManager.Manager(CondId.SpeedRaceTeamModeUseTeamGas) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.SpeedRaceTeamModeUseTeamGas, true, BaseId.TeamMode, null);
                    }
                }
            }
        }

        // These containers are created in every mode. The item-hit ones pass false then true to
        // CreateContainer, while the three control ones below pass true twice.
        if (CondContainerManager.Manager(CondId.BlisterHitTwoPlayer) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.BlisterTwoPlayer };
            CondContainer.CreateContainer(CondId.BlisterHitTwoPlayer, baseIds, false, true);
        }

        if (CondContainerManager.Manager(CondId.UseMissileHitTheTarget) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.Missile, BaseId.HitTheTarget };
            CondContainer.CreateContainer(CondId.UseMissileHitTheTarget, baseIds, false, true);
        }

        if (CondContainerManager.Manager(CondId.DefenseAttackSuccess) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.DefenseAttack };
            CondContainer.CreateContainer(CondId.DefenseAttackSuccess, baseIds, false, true);
        }

        if (CondContainerManager.Manager(CondId.UseBananaHitTheTarget) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.Banana, BaseId.HitTheTarget };
            CondContainer.CreateContainer(CondId.UseBananaHitTheTarget, baseIds, false, true);
        }

        if (CondContainerManager.Manager(CondId.UseGas) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.Gas };
            CondContainer.CreateContainer(CondId.UseGas, baseIds, false, true);
        }

        if (CondContainerManager.Manager(CondId.VirtualKey) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.VirtualKey };
            CondContainer.CreateContainer(CondId.VirtualKey, baseIds, true, true);
        }

        if (CondContainerManager.Manager(CondId.Touch) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.Touch };
            CondContainer.CreateContainer(CondId.Touch, baseIds, true, true);
        }

        if (CondContainerManager.Manager(CondId.Gravity) == null) {
            BaseId[] baseIds = new BaseId[] { BaseId.Gravity };
            CondContainer.CreateContainer(CondId.Gravity, baseIds, true, true);
        }

        // Runs last so the Touch, Gravity and VirtualKey containers exist when the control type is
        // reported.
        SendControlTypeQuest();
    }

    /// <summary>
    /// Reports use of the given item to each quest condition tied to it, skipping any condition
    /// whose container is missing; it never creates containers. Banana, Missile and SpeedGas each
    /// report to two conditions, and items not listed report nothing.
    /// </summary>
    public void UseQuestItem(RaceItemBase item) {
        switch (item.ItemId) {
            case RaceItemId.Banana: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseBanana) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseBanana, true, BaseId.Banana, null);
                    }

                    if (CondContainerManager.Manager(CondId.UseBananaHitTheTarget) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.UseBananaHitTheTarget, true, BaseId.Banana, null);
                    }
                }
                break;
            case RaceItemId.Fog: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseFog) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseFog, true, BaseId.Fog, null);
                    }
                }
                break;
            case RaceItemId.Pretext: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUsePretext) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUsePretext, true, BaseId.Pretext, null);
                    }
                }
                break;
            case RaceItemId.Angel: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseAngel) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseAngel, true, BaseId.Angel, null);
                    }
                }
                break;
            case RaceItemId.Missile: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseMissile) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseMissile, true, BaseId.Missile, null);
                    }

                    if (CondContainerManager.Manager(CondId.UseMissileHitTheTarget) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.UseMissileHitTheTarget, true, BaseId.Missile, null);
                    }
                }
                break;
            case RaceItemId.Mine: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseMine) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseMine, true, BaseId.Mine, null);
                    }
                }
                break;
            case RaceItemId.WaterFly: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseWaterFly) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseWaterFly, true, BaseId.WaterFly, null);
                    }
                }
                break;
            case RaceItemId.Blister: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseBlister) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseBlister, true, BaseId.Blister, null);
                    }
                }
                break;
            case RaceItemId.Ink: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseInk) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseInk, true, BaseId.Ink, null);
                    }
                }
                break;
            case RaceItemId.Devil: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseDevil) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseDevil, true, BaseId.Devil, null);
                    }
                }
                break;
            case RaceItemId.UFO: {
                    if (CondContainerManager.Manager(CondId.ItemRaceUseUFO) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseUFO, true, BaseId.UFO, null);
                    }
                }
                break;
            case RaceItemId.SpeedGas: {
                    if (CondContainerManager.Manager(CondId.SpeedRaceUseGas) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.SpeedRaceUseGas, true, BaseId.Gas, null);
                    }

                    if (CondContainerManager.Manager(CondId.UseGas) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.UseGas, true, BaseId.Gas, null);
                    }
                }
                break;
            case RaceItemId.TeamGas: {
                    if (CondContainerManager.Manager(CondId.SpeedRaceTeamModeUseTeamGas) != null) {
                        Singleton<ListenerManager>.Instance.listener(CondId.SpeedRaceTeamModeUseTeamGas, true, BaseId.TeamGas, null);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Asks every existing container with condition id 2 through 22 to send its id, skipping gaps,
    /// then reports the control type again.
    /// </summary>
    public void SendQuest() {
        for (int i = 2; i <= 22; i++) {
            if (CondContainerManager.Manager((CondId) i) != null) {
                CondContainerManager.Manager((CondId) i).SendCondId();
            }
        }
        SendControlTypeQuest();
    }

    /// <summary>
    /// Subscribes with +=, so calling this twice for the same car makes each event report twice. A
    /// null car logs an error and nothing is hooked.
    /// </summary>
    public void ListenSelfCar(CarView car) {
        if (car == null) {
            D.LogError("比赛任务监听出错。");
            return;
        }
        car.carState.CallBacks.OnGoodDrift += onGoodDriftQuest;
        car.carState.CallBacks.OnSpecialCallback += onSpecialCallback;
        car.carState.CallBacks.OnLapFinish += onLapFinish;
        car.carState.CallBacks.OnAffectedByItem += onAffectedByItem;
    }

    public void ListenRace(RaceManager manager) {
        // Only a SpeedRaceManager gets OnCollectAGas. The handler is assigned, replacing any
        // earlier one, and other managers are left alone.
        if (manager is SpeedRaceManager) {
             ((SpeedRaceManager)manager).OnCollectAGas = onCollectAGas;
        }
    }

    /// <summary>
    /// Assigns rather than adds the handlers, replacing whatever the QTE panel and UI manager held
    /// before. A null manager logs an error and returns.
    /// </summary>
    public void ListenUI(RaceUIManager uiManager) {
        if (uiManager == null) {
            D.LogError("比赛任务监听出错。");
            return;
        }
        uiManager.QTETipPanel.OnQteClick = onQteClick;
        uiManager.OnShowDirftState = onShowDirftState;
    }

    /// <summary>
    /// Only level 2 completes the perfect quest; other levels are ignored.
    /// </summary>
    protected void onShowDirftState(int lv) {
        if (lv == 2) {
            finishQuest(CondId.Race_GetPerfect, BaseId.Race_GetPerfect);
        }
    }

    /// <summary>
    /// Any QTE click counts as success; the level argument isn't consulted.
    /// </summary>
    protected void onQteClick(byte lv) {
        finishQuest(CondId.Race_QTESuccess, BaseId.Race_QTESuccess);
    }

    protected void onCollectAGas() {
        finishQuest(CondId.Race_CollectAGas, BaseId.Race_CollectAGas);
    }

    /// <summary>
    /// Counts only item uses by the self car. SpeedGas completes the double small gas quest only
    /// while N2State.Level is 3, and TeamGas completes the group gas quest at any level.
    /// </summary>
    protected void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj) {
        if (carState.view.CarPlayerType == PlayerType.Self && type == ItemCallbackType.UseItem) {
            if (id == RaceItemId.SpeedGas && carState.N2State.Level == 3) {
                finishQuest(CondId.Race_DoubleSmallGas, BaseId.Race_DoubleSmallGas);
            } else if (id == RaceItemId.TeamGas) {
                finishQuest(CondId.Race_GroupGas, BaseId.Race_GroupGas);
            }
        }
    }

    /// <summary>
    /// Drift events from cars other than the self car are ignored.
    /// </summary>
    protected void onGoodDriftQuest(CarState state) {
        if (state.view.CarPlayerType == PlayerType.Self) {
            finishQuest(CondId.Race_DirftSuccess, BaseId.Race_DirftSuccess);
        }
    }

    /// <summary>
    /// Requires all three conditions: the self car, an Acc special trigger and the Entered
    /// callback. Other trigger types and other callback kinds do nothing.
    /// </summary>
    protected void onSpecialCallback(CarState car, SpecialTriggerBase sp, SpecialCallback type) {
        if (car.view.CarPlayerType == PlayerType.Self && sp.Type == SpecialType.Acc && type == SpecialCallback.Entered) {
            finishQuest(CondId.Race_ToggleSpeedUp, BaseId.Race_ToggleSpeedUp);
        }
    }

    /// <summary>
    /// Only laps finished by the self car count.
    /// </summary>
    protected void onLapFinish(CarState state) {
        if (state.view.CarPlayerType == PlayerType.Self) {
            finishQuest(CondId.Race_LapFinish, BaseId.Race_LapFinish);
        }
    }

    /// <summary>
    /// Creates a container with this single base id when none exists, passing true twice, then
    /// reports. The second lookup finds the container when creation registered it. judgement
    /// defaults to true and para to null.
    /// </summary>
    protected void finishQuest(CondId  condId, BaseId baseId, bool judgement = true, object para = null) {
        if (CondContainerManager.Manager(condId) == null) {
            BaseId[] baseIds = new BaseId[] { baseId };
            CondContainer.CreateContainer(condId, baseIds, true, true);
        }

        if (CondContainerManager.Manager(condId) != null) {
            Singleton<ListenerManager>.Instance.listener(condId, judgement, baseId, para);
        }
    }
}
