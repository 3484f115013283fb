/*
 * Water mine stage: item boxes are removed and the player's own car is hit by a magnetic mine at
 * two scripted points. Leaving Node_11 and then Node_6 shows an attack warning icon, and the mine
 * is triggered after c_WarmingAttachDelay seconds. progress makes each hit happen once and in
 * order. A miss shows a hint toast.
 */
using CarLogic;
using UnityEngine;

namespace CarRaceLogic
{
    /// <summary>
    /// 驾照挑战 水雷 
    /// </summary>
    public class DriverLicenseWaterBomb : DriverLicenseItemRaceManager
    {
        /// <summary>
        /// 本次关卡的进度
        /// </summary>
        byte progress = 0;

        public DriverLicenseWaterBomb()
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
            // Only MagneticMine events other than OnItemHitTarget reach the base handler; the
            // mine's hit event and every other item id skip it.
            if (id == RaceItemId.MagneticMine && type != ItemCallbackType.OnItemHitTarget)
            {
                base.onAffectByItem(id, car, type, o);
            }
            if (id == RaceItemId.MagneticMine && type == ItemCallbackType.OnItemMiss)
            {
                Toast.MakeKeyText("DriverLicenseWaterBombClick");
            }
        }

        /// <summary>
        /// 标记点执行的操作
        /// </summary>
        /// <param name="node"></param>
        /// <param name="enter"></param>
        private void OnPathNodeArrived(RacePathNode node, bool enter)
        {
            if (!enter)
            {
                if (node.name == "Node_11" && progress == 0)
                {
                    CarState target = GameData.SelfCar.carState;
                    /// 玩家获取道具的位置
                    UIManager.ShowAttackedIcon(target);
                    // The warning icon shows now and the mine triggers 2 seconds later on the
                    // target captured here.
                    GlobalDelegate.Instance.View.CallDelay(() =>
                    {
                        this.impl.ToggleItem(RaceItemId.MagneticMine, target, target);
                    }, DriverLicenseRaceManagerController.c_WarmingAttachDelay);

                    // progress advances right away, not when the delayed hit fires, so leaving the
                    // node again during the delay does not queue a second mine.
                    progress = 1;
                }

                if (node.name == "Node_6" && progress == 1)
                {
                    CarState target = GameData.SelfCar.carState;
                    UIManager.ShowAttackedIcon(target);

                    GlobalDelegate.Instance.View.CallDelay(
                        () =>
                        {
                            this.impl.ToggleItem(RaceItemId.MagneticMine, target, target);
                        }, DriverLicenseRaceManagerController.c_WarmingAttachDelay);
                    progress = 2;
                }
            }
        }
    }
}
