/*
 * Single-player driver-license race manager built on the speed race. It handles the start locally
 * instead of asking the server and leaves the AI, exit and time-check network sends empty. It
 * creates a DriverLicenseRaceManagerController in initData and forwards UI load, start, finish and
 * exit to it. Reaching the end shows the license result. Exiting restores the control type saved
 * in PlayerPrefs, defaulting to Gyroscope.
 */
using CarLogic;
using CarRaceGlobal;
using UnityEngine;

namespace CarRaceLogic
{
    public class DriverLicenseSpeedRaceManager : DisableSynCtrlSpeedRaceManager
    {
        public DriverLicenseRaceManagerController impl;

        public DriverLicenseSpeedRaceManager()
        {
            _skipCarCheck = true;
            _isUsePlayerCar = false;
        }

        /// <summary>
        /// Returns 1, so the player alone meets the minimum.
        /// </summary>
        protected override int MinPlayerCount
        {
            get { return 1; }
        }
        protected override bool CheckNetDelayOnStart
        {
            get { return false; }
        }

        protected override void initData()
        {
            base.initData();
			// Lap count comes from the room's map settings, and the controller is created only
			// after base init so it can read global license data.
			GameData.TotalLap = GlobalData.Instance.RoomDataTmp.roomHallVo.mapLap;
            impl = new DriverLicenseRaceManagerController();
            impl.initData();
        }

        public override void UILoaded()
        {
            base.UILoaded();
            // The controller needs the self car here to bind stage conditions to it.
            impl.UILoaded(UIManager, this.GameData.SelfCar);

            // 设置界面 隐藏掉排名
            UIManager.SetRankGroupActive(false);
            UIManager.SetRankGroupActive(false);

            // The win flag is removed; the result banner comes from ShowFinishFlag instead.
            UIManager.DestroyWinFlag();
        }

        public override void OnCarLoadFinish(CarView v)
        {
            base.OnCarLoadFinish(v);

            /// 手动操作控
            v.OnStart += () =>
            {
                // Each loaded car turns off sync once it starts, so it runs under local control
                // only.
                v.SyncEnable = false;
            };
        }

        public override void OnRevGameStart()
        {
            base.OnRevGameStart();
            impl.OnRevGameStart();
        }

        /// <summary>
        /// 显示完成条幅
        /// </summary>
        public void ShowFinishFlag()
        {
            impl.ShowFinishFlag();
            // The controller decides and reports the result first, then EndClamp is applied to the
            // player's car.
            EndClamp(this.GameData.SelfCar);
        }

        /// <summary>
        /// demo测试使用
        /// </summary>
        public void _ShowFinishFlagForDemo(bool isSuccess)
        {
            // The isSuccess argument is not read; the controller always reports a pass.
            impl._ShowFinishFlagForDemo(this.UIManager);
        }

        public override void OnExitRoom()
        {
            base.OnExitRoom();
            impl.OnExitRoom();

            // Enum.Parse throws if the stored string is not a ControlType name.
            GlobalData.Instance.GameSettings.controlType = (ControlType)
                    System.Enum.Parse(typeof(ControlType), PlayerPrefs.GetString("configControlType", ControlType.Gyroscope.ToString()));
        }

        /// <summary>
        /// 玩家已经到达终点
        /// </summary>
        public override void OnReachEnd()
        {
            // Replaces the base end handling with the license result flow.
            ShowFinishFlag();
        }

        /// <summary>
        /// 答题完成后 执行操作
        /// </summary>
        public virtual void OnDialogFinish()
        {
        }

        ///网络相关
        public override void SendStartRequest()
        {
            // Starts the race at once through OnRevGameStart, which also starts the controller's
            // timer.
            OnRevGameStart();
        }

        public override void SendAIReachEnd(int aiPlayerId)
        {
        }

        public override void SendExitRoomnfo()
        {
        }

        public override void SendCheckTimeRequest()
        {
        }

        public override void SendReachEndInfo()
        {
            base.SendReachEndInfo();
        }
    }
}
