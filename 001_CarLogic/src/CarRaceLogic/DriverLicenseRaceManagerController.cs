/*
 * Shared driver-license challenge logic that the race managers delegate to. It loads the tutorial
 * pointer and drift-teach prefabs, binds the stage's pass conditions to the player's car, and runs
 * an optional countdown. At the end it judges success, reports it to the server, and either
 * returns to the previous scene after a delay or shows an upgrade screen. Call initData first,
 * then UILoaded so condList exists, then OnRevGameStart so timeTrial exists before ShowFinishFlag
 * or IsTimeOver; OnExitRoom drops timer, conditions and upgrade UI. The static and helper methods
 * move, swap, hide or hand cars to AI for scripted stage moments.
 */
using CarLogic;
using CarRaceGlobal;
using CarRaceLogic;
using System;
using UnityEngine;

namespace CarRaceLogic
{
    /// <summary>
    /// 驾照挑战模式，用作实现类
    /// </summary>
    public class DriverLicenseRaceManagerController
    {
        /// <summary>
        /// License level read in initData, before the race result, so OnReceiveDriverUpgrade can
        /// tell whether the server reply raised it.
        /// </summary>
        private DriverLevelType raceDriverLicense;

        /// <summary>
        /// Seconds between the finish banner and popping back to the previous scene.
        /// </summary>
        public const float c_FinishEffectDelay = 3;
        /// <summary>
        /// Seconds between the attack warning icon and the scripted item hit in the item stages.
        /// </summary>
        public const float c_WarmingAttachDelay = 2;

        private UnityEngine.Object assetMouse;
        private GameObject objMouse;

        private UnityEngine.Object assetTech;
        public UIEventCollections objDriftTeach;
        /// <summary>
        /// 升级控制器
        /// </summary>
        private DriverLicenseDetailLogic upgradeLogic;

        /// <summary>
        /// 关卡里面的条件，用于判断是否完成关卡
        /// </summary>
        RaceConditionBase[] condList;
        /// <summary>
        /// Created only when the stage has a positive time limit; stays null otherwise.
        /// </summary>
        TimeTrial timeTrial;

        public DriverLicenseRaceManagerController()
        {
        }

        public void initData()
        {
            // The loads are chained: the drift-teach prefab is requested only after the pointer
            // prefab arrives, so assetTech is set last and BuildDriftTechPrefab needs both
            // callbacks to have run.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                "ResUIPrefabs/Common/NewbeeMouse",
                (obj, data) =>
                {
                    assetMouse = obj;

                    UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                    "ResUIPrefabs/DriversLicence/DriverLicenseDriftTeach",
                    (techAsset, techData) =>
                    {
                        assetTech = techAsset;
                    });
                });
            raceDriverLicense = GlobalData.Instance.PlayerInfo.OpenedDriverLevel;
        }

        /// <summary>
        /// 界面加载后进行一些设置
        /// </summary>
        /// <param name="uiManager"></param>
        public void UILoaded(RaceUIManager uiManager, CarView car)
        {
            DriverLicenseVo driverLicenseVo = GlobalData.Instance.CurrentDriverLicense;
            // Parses the stage's condition definition into condition objects; each one is pointed
            // at the player's car state so it tracks that car, then the UI shows them.
            condList = PVEConditionManager.ParseCondition(driverLicenseVo.raceCondition);
            for (int i = 0; i < condList.Length; i++)
            {
                condList[i].SelfCar = car.carState;
            }
            uiManager.InitPVEConditions(condList);
        }

        /// <summary>
        /// 发起计时
        /// </summary>
        /// <param name="callback"></param>
        public void OnRevGameStart(Action callback = null)
        {
            DriverLicenseVo driverLicenseVo = GlobalData.Instance.CurrentDriverLicense;
			int totalTime = driverLicenseVo.raceTime;

            // A raceTime of zero or less means no time limit, so no timer is created and
            // IsTimeOver always returns false.
            if (totalTime > 0)
            {
                RaceData data = RaceManager.CurRaceMgr.GameData;
                // The timer is attached to the race UI root and counts down from totalTime
                // starting at the race's recorded start time.
                timeTrial = RaceManager.CurRaceMgr.loader.UIObject.AddComponent<TimeTrial>();
                timeTrial.Init(totalTime, data.GameStartTime);
                timeTrial.showStar = false;
                timeTrial.isStopTime = false;
                // On expiry the race ends as if the finish line was reached; the null check covers
                // a race manager already torn down.
                timeTrial.OnTimeFinish = () =>
                {
                    if (RaceManager.CurRaceMgr != null)
                    {
                        RaceManager.CurRaceMgr.OnReachEnd();
                    }
                };
            }
        }

        /// <summary>
        /// 退出信号 注销相应事件
        /// </summary>
        public void OnExitRoom()
        {
            // The callback is cleared before the reference is dropped so a timer still running
            // cannot end a race that was exited.
            if (timeTrial != null)
            {
                timeTrial.OnTimeFinish = null;
            }
            if (upgradeLogic != null)
            {
                GameObject.Destroy(upgradeLogic.gameObject);
            }
            this.timeTrial = null;
            this.condList = null;
            this.upgradeLogic = null;

            // Cancels any delayed return scheduled by ShowFinishFlag or OnReceiveDriverUpgrade.
            GlobalDelegate.Instance.View.StopCallFunc(PopToDriverLicenseScene);

            /// UI层面
            GameObject.Destroy(objMouse);
            GameObject.Destroy(objDriftTeach);
        }

        /// <summary>
        /// 时间是否耗尽
        /// </summary>
        /// <returns></returns>
        public bool IsTimeOver()
        {
            DriverLicenseVo driverLicenseVo = GlobalData.Instance.CurrentDriverLicense;
			// Stages without a time limit never time out; otherwise timeTrial must have been
			// created by OnRevGameStart.
			if (driverLicenseVo.raceTime <= 0) { return false;}
            return timeTrial.IsTimeOvert();
        }

        /// <summary>
        /// 显示最终结果条幅
        /// </summary>
        public void ShowFinishFlag()
        {
            // Stops the clock and detaches expiry so the timer cannot trigger OnReachEnd a second
            // time after the result is decided.
            if (timeTrial != null)
            {
                timeTrial.isStopTime = true;
                // 解除监听
                timeTrial.OnTimeFinish = null;
            }

            // Success needs time left and every condition in FINISH; e.g. two conditions where one
            // is FINISH and one is not give false.
            bool bSuccess = !IsTimeOver();
            for (int i = 0; i < condList.Length; i++)
            {
                bSuccess &= (condList[i].State == PVEConditionState.FINISH);
            }

            // Any earlier pending return is cancelled before a new one is scheduled, so only one
            // pop can be queued.
            GlobalDelegate.Instance.View.StopCallFunc(PopToDriverLicenseScene);
            GlobalDelegate.Instance.View.CallDelay(PopToDriverLicenseScene, c_FinishEffectDelay);

            // On success the scheduled return is cancelled again, leaving the scene change to
            // OnReceiveDriverUpgrade, which either shows the upgrade screen or schedules the
            // return itself.
            if (bSuccess)
            {
                GlobalDelegate.Instance.View.StopCallFunc(PopToDriverLicenseScene);
            }

            //发送最后的关卡信息给服务端
            DriverLicenseVo driverLicenseVo = GlobalData.Instance.CurrentDriverLicense;

            DriverLevelType driverType = driverLicenseVo.driverLevel;
            int tutorialId = driverLicenseVo.tutorialId;
            // The reply handler is registered before the send so the server's answer to this step
            // is handled here.
            RefitAction.Instance.onReceiveDriverUpgrade = OnReceiveDriverUpgrade;

            CarSend.SendLicenseStep(driverType, tutorialId, bSuccess ? 1 : 0);
            RaceManager.CurRaceMgr.UIManager.ShowFinishFlag(bSuccess);
        }

        /// <summary>
        /// demo测试使用
        /// </summary>
        public void _ShowFinishFlagForDemo(RaceUIManager uiManager)
        {
            // Skips condition checks and always reports a pass for this stage.
            DriverLicenseVo driverLicenseVo = GlobalData.Instance.CurrentDriverLicense;
            DriverLevelType driverType = driverLicenseVo.driverLevel;
            int tutorialId = driverLicenseVo.tutorialId;
            RefitAction.Instance.onReceiveDriverUpgrade = OnReceiveDriverUpgrade;

            CarSend.SendLicenseStep(driverType, tutorialId, 1);
            uiManager.ShowFinishFlag(true);
        }

        private void PopToDriverLicenseScene()
        {
            SceneManager.Instance.PopScene();
        }

        /// <summary>
        /// 关卡结果回调 驾照升级信息
        /// </summary>
        /// <param name="newLicense"></param>
        private void OnReceiveDriverUpgrade(DriverLevelType newLicense, long upTime)
        {
            // Unregisters itself so only one reply is handled per send.
            RefitAction.Instance.onReceiveDriverUpgrade = null;
            // A level different from the one captured in initData means the player was upgraded.
            if (raceDriverLicense != newLicense)
            {
                // After 2.5 seconds, so the result screen shows first, the upgrade panel opens
                // from the old level with the new upgrade time stored on the player data; closing
                // it pops the scene.
                GlobalDelegate.Instance.View.CallDelay(
                delegate
                {
                    // 延迟显示 完成结算界面后 显示升级界面
                    DriverLicenseDetailLogic.Create((upgradeLogic) =>
                    {
                        this.upgradeLogic = upgradeLogic;
                        PlayerData playerData = GlobalData.Instance.PlayerInfo;
                        playerData.DriverUpTime = upTime;
                        this.upgradeLogic.Show(raceDriverLicense, playerData, true, true);
                        this.upgradeLogic.OnDriverLicenseUpgradeFinish = () =>
                         {
                             this.upgradeLogic.OnDriverLicenseUpgradeFinish = null;
                             PopToDriverLicenseScene();
                         };
                    });
                }, 2.5f);
            }
            else
            {
                // No upgrade: reschedule the single delayed return, replacing any pending one.
                GlobalDelegate.Instance.View.StopCallFunc(PopToDriverLicenseScene);
                GlobalDelegate.Instance.View.CallDelay(PopToDriverLicenseScene, c_FinishEffectDelay);
            }
        }

        public void ToggleItem(RaceItemId itemId, CarState target, CarState user)
        {
            // The target is the only affected car and the user is the source; the lay position
            // comes from the item type and both cars.
            var ip = new ItemParams(new CarState[] { target }, user, 0, null);
            ip.position = RaceItemFactory.GetLayPosition(itemId, target, user);
            RaceItemBase item = RaceItemFactory.BuildItemById(itemId);
            /// 拿道具左脚 传入要引燃的道具 直接来的引燃
            target.view.ToggleItemAsTarget(item, ip);
        }

        /// <summary>
        /// Creates the tutorial pointer on first use and parents it under the target at zero offset
        /// and unit scale; while objMouse exists later calls leave it in place, and HideMouse only
        /// deactivates it.
        /// </summary>
        public void ShowMouse(GameObject target)
        {
            Action callback = () =>
            {
                if (objMouse != null)
                {
                    // A UIPanel is added once per instance because the callback runs only right
                    // after creation.
                    UIPanel uiPanel = objMouse.AddComponent<UIPanel>();
                    /// 设置鼠标面板渲染深度
                    uiPanel.depth = 1;

                    objMouse.transform.parent = target.transform;
                    objMouse.transform.localScale = Vector3.one;
                    objMouse.transform.localPosition = Vector2.zero;
                    objMouse.SetActive(true);
                }
            };

            if (null == objMouse)
            {
                // Falls back to loading the prefab if initData's load has not finished yet.
                if (!assetMouse)
                {
                    UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                        "ResUIPrefabs/Common/NewbeeMouse",
                        (obj, data) =>
                        {
                            assetMouse = obj;
                            objMouse = UnityEngine.Object.Instantiate(assetMouse) as GameObject;
                            callback();
                        });
                }
                else
                {
                    objMouse = UnityEngine.Object.Instantiate(assetMouse) as GameObject;
                    callback();
                }
            }
        }

        public void HideMouse()
        {
            if (objMouse != null)
            {
                objMouse.SetActive(false);
            }
        }

        /// <summary>
        /// Puts the car under AI control with drift, tire marks and drift sound enabled, starts its
        /// AI move, and points the camera at it.
        /// </summary>
        public void PlayAIRecord(CarView car, Vector3 pos)
        {
            car.gameObject.SetActive(true);
            car.transform.position = pos;
            car.enabled = true;
            car.AiEnable = true;
            car.autoMove = true;
            car.Ai.JointMove = false;

            car.SkidEffectOn = true; //开启轮胎痕迹
            car.DriftEnable = true; //打开漂移
            car.EnableMovement();
            car.EnableDirftAudio();

            car.StartBossAiMove(null);

            CameraController.Current.Init(car, car.carState);
        }

        /// <summary>
        /// 将座驾传送到起始点
        /// </summary>
        /// <param name="carView"></param>
        public void MoveToFirstNode(CarView carView)
        {
            ///  设置玩家的位置为起始点 的位置
            carView.transform.position = RacePathManager.ActiveInstance.StartNode.transform.position;
        }

        /// <summary>
        /// Requires assetTech from initData's chained load; builds the drift-teach UI only once.
        /// </summary>
        public void BuildDriftTechPrefab()
        {
            if (objDriftTeach == null)
            {
                GameObject fgo = UnityEngine.Object.Instantiate(assetTech) as GameObject;
                objDriftTeach = fgo.GetComponent<UIEventCollections>();
            }
        }

        /// <summary>
        /// 切换两辆车的位置和角度
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void SwithCarPosition(CarView from, CarView to)
        {
            // Swaps position and rotation through temporaries, then the camera follows the car now
            // at from's old place.
            Vector3 tempos = to.transform.position;
            Quaternion tempRotation = to.transform.rotation;
            to.transform.position = from.transform.position;
            to.gameObject.transform.rotation = from.transform.rotation;
            from.transform.position = tempos;
            from.transform.rotation = tempRotation;

            CameraController.Current.Init(to, to.carState);
        }

        /// <summary>
        /// 调整位置到某个节点
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="node"></param>
        public void MoveToPathNodePosition(CarView from, CarView to, RacePathNode node)
        {
            // to takes from's pose; from moves to the node's position but keeps to's previous
            // rotation.
            Vector3 tempos = to.transform.position;
            Quaternion tempRotation = to.transform.rotation;
            to.transform.position = from.transform.position;
            to.transform.rotation = from.transform.rotation;
            from.transform.position = node.transform.position;
            from.transform.rotation = tempRotation;
        }

        /// <summary>
        /// 脚本最后的调整
        /// </summary>
        /// <param name="car"></param>
        /// <param name="node"></param>
        public static void MoveToPathNode(CarView car, RacePathNode node)
        {
            CarView adaptee = car;
            adaptee.transform.position = node.transform.position;
            adaptee.transform.rotation = node.transform.rotation;
        }

        /// <summary>
        /// 瞬移 把车藏起来
        /// </summary>
        /// <param name="car"></param>
        /// <param name="node"></param>
        public static void HideToPathNode(CarView car, RacePathNode node)
        {
            CarView adaptee = car;
            Vector3 pos = node.transform.position;
            Quaternion tempRotation = node.transform.rotation;
            // Lifting the car to y = 100000 puts it far above the track, and freezing all
            // rigidbody constraints keeps it from falling back.
            pos.y = 100000;
            adaptee.transform.position = pos;
            adaptee.transform.rotation = tempRotation;
            RigidbodyTool.SetConstraints(adaptee, RigidbodyConstraints.FreezeAll);
        }

        /// <summary>
        /// 设置漂移的文本属性
        /// </summary>
        /// <param name="target"></param>
        public void SetDriftUI(GameObject target)
        {
            // The target must have a direct child named Label with a UILabel, otherwise Find or
            // GetComponent yields null.
            UILabel targetText = target.transform.Find("Label").GetComponent<UILabel>();
            targetText.text = Singleton<UIText>.Instance.GetTextValue("DriverLicense_Label_Drift");
        }

        /// <summary>
        /// 设置漂移的文本属性
        /// </summary>
        /// <param name="target"></param>
        public void SetOtherDriftUI(GameObject target)
        {
            UILabel targetText = target.transform.Find("Label").GetComponent<UILabel>();
            targetText.text = Singleton<UIText>.Instance.GetTextValue("DriverLicense_Label_DriftOther");
        }
    }
}
