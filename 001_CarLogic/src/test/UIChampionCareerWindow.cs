/*
 * Shows the championship record list for one race index. Showing the window requests records for
 * raceIndex from ChampionShipData. When the request calls back, UpdateUI reads the cached list for
 * that index and resets the wrap table to its length, showing the empty label when there are no
 * records. Each visible row gets its record's Text, and hiding the window hides both the table and
 * the label.
 */
using CarRaceGlobal;

namespace test
{
    using UnityEngine;

    using Object = UnityEngine.Object;

    /// <summary>
    /// 冠军赛历史记录查看界面
    /// </summary>
    public class UIChampionCareerWindow : UIWindow
    {
        protected UIWrapTable table;
        protected UILabel labelEmpty;

        private ChampionShipData theShipData;
        private System.Collections.Generic.List<ChampionNetRecordVo> list;
        /// <summary>
        /// Must be set before the window is shown, because SetVisable requests records for this
        /// index.
        /// </summary>
        public int raceIndex = -1;

        public override void Init()
        {
            theShipData = ChampionShipData.Data;

            table = transform.Find("RootTween/CenterDockAnchor/RootTable/_Table").gameObject.GetComponent<UIWrapTable>();
            labelEmpty = transform.Find("RootTween/CenterDockAnchor/RootTable/_LabelEmpty").gameObject.GetComponent<UILabel>();
            table.OnItemChange = OnItemChange;
        }

        public override void Release()
        {
            base.Release();
        }

        public override void OnVisable(bool val)
        {
            base.OnVisable(val);
            if (!val)
            {
                labelEmpty.gameObject.SetActive(false);
                table.gameObject.SetActive(false);
            }
        }

        public override void SetVisable(bool val)
        {
            base.SetVisable(val);
            if (val)
            {
                theShipData.ReqCareerRecord(raceIndex, UpdateUI);
            }
        }

        private void UpdateUI()
        {
            table.gameObject.SetActive(true);
            list = null;
            // With no entry for the index, list stays null and the empty label is shown.
            if (theShipData.RaceRecords.ContainsKey(raceIndex))
            {
                list = theShipData.RaceRecords[raceIndex];
            }

            if (list != null && list.Count > 0)
            {
                int listCount = list.Count;
                table.ResetWrapTable(listCount);

                labelEmpty.gameObject.SetActive(listCount<=0);
            }
            else
            {
                table.ResetWrapTable(0);
                labelEmpty.gameObject.SetActive(true);
            }
        }

        private void OnItemChange(int index, Transform target)
        {
            UIMLabel textLable = target.Find("_LableDesc").gameObject.GetComponent<UIMLabel>();
            // The wrap table passes indexes below the count given to ResetWrapTable, which matches
            // the list set by the last UpdateUI.
            ChampionNetRecordVo item = list[index];
            
            textLable.text = item.Text;
        }
    }
}
