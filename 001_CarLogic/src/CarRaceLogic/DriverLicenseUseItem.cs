/*
 * Nitro tutorial: whatever an item box yields, the last item becomes a nitro bottle, and the
 * pointer is shown over the first item button with a hint toast. Once a click leaves no items, the
 * pointer is hidden.
 */
using CarLogic;
using UnityEngine;

namespace CarRaceLogic
{
    /// <summary>
    /// 驾照挑战 使用道具 氮气加速
    /// </summary>
    public class DriverLicenseUseItem : DriverLicenseItemRaceManager
    {
        public DriverLicenseUseItem() { }

        protected override void initData()
        {
            base.initData();
        }

        public override void OnItemBoxToggle(RaceItemId id)
        {
            var items = this.GameData.SelfCar.carState.Items;
            int n = items.Count;
            // Expects Items to be non-empty; the last entry is swapped, e.g. [X] becomes
            // [NitroBottle], and the base is told a nitro bottle was picked.
            items.RemoveAt(n - 1);
            items.Add(RaceItemFactory.BuildItemById(RaceItemId.NitroBottle));
            base.OnItemBoxToggle(RaceItemId.NitroBottle);

            GameObject usrItemBtn = UIManager.GetFirstItemButon();
            impl.ShowMouse(usrItemBtn);

            Toast.MakeKeyText("DriverLicenseUseGasItem");
        }

        protected override void onItemButtonClick(int index)
        {
            base.onItemButtonClick(index);
            // Pointer stays until the player has used every item.
            if (GameData.SelfCar.carState.Items.Count == 0)
            {
                impl.HideMouse();
            }
        }
    }
}
