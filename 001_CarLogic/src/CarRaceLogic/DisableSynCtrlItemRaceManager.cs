/*
 * After each base update of the item race, switches off the sync flag on the local car whenever it
 * is found enabled.
 */
using UnityEngine;

namespace CarRaceLogic
{
    public class DisableSynCtrlItemRaceManager : ItemRaceManager
    {
        public DisableSynCtrlItemRaceManager(){}
        protected override void update()
        {
            base.update();
            
            if (null != GameData.SelfCar && GameData.SelfCar.SyncEnable)
            {
                GameData.SelfCar.SyncEnable = false;
            }
        }
    }
}
