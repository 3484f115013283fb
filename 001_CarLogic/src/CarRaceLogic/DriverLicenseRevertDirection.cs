/*
 * Reverse-direction gun stage: item boxes are removed from the path and the gun is fired at the
 * player's own car at two scripted points. Leaving Node_2 fires the first shot and leaving Node_17
 * the second. progress makes each shot happen once and in order. A miss shows a warning toast.
 */
using CarLogic;
using CarRaceLogic;
using UnityEngine;

namespace CarRaceLogic
{
    /// <summary>
    /// 驾照挑战 避雷炮 
    /// </summary>
    public class DriverLicenseRevertDirection : DriverLicenseItemRaceManager
    {
        /// <summary>
        /// 本次关卡的进度
        /// </summary>
        byte progress = 0;

        public DriverLicenseRevertDirection()
        {
        }

        protected override void initData()
        {
            base.initData();
        }

        public override void OnPathLoaded(GameObject path)
        {
            RemoveItemBoxes(path);
            base.OnPathLoaded(path);
        }

        public override void OnCarLoadFinish(CarView v)
        {
            base.OnCarLoadFinish(v);
            if (v.CarPlayerType == PlayerType.Self)
            {
                // Removing before adding keeps a single subscription if this runs more than once
                // for the same car.
                v.carState.CallBacks.OnPathNodeArrived -= OnPathNodeArrived;
                v.carState.CallBacks.OnPathNodeArrived += OnPathNodeArrived;
            }
        }

        protected override void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, object o)
        {
            base.onAffectByItem(id, car, type, o);
            // Base handling always runs first; only a miss of this stage's gun adds the toast.
            if (id == RaceItemId.RevertDirectionGun && type == ItemCallbackType.OnItemMiss)
            {
                Toast.MakeKeyText("DriverLicenseRevertWarmming");
            }
        }

        /// <summary>
        /// 标记点执行的操作
        /// </summary>
        /// <param name="node"></param>
        /// <param name="enter"></param>
        private void OnPathNodeArrived(RacePathNode node, bool enter)
        {
            // Acts on leaving a node, not on entering it.
            if (!enter)
            {
                if (node.name == "Node_2" && progress == 0)
                {
                    CarState target = GameData.SelfCar.carState;
                    // The player is both target and user, so the shot hits their own car.
                    this.impl.ToggleItem(RaceItemId.RevertDirectionGun, target, target);
                    progress = 1;
                }

                if (node.name == "Node_17" && progress == 1)
                {
                    CarState target = GameData.SelfCar.carState;
                    this.impl.ToggleItem(RaceItemId.RevertDirectionGun, target, target);
                    progress = 2;
                }
            }
        }
    }
}
