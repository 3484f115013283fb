/*
 * A single-choice list picker that converts between a stored value and a row index. SettingValue
 * turns the default value into the selected row _curItem according to the type, fixes the row
 * style in TableType, and fills the wrap table through TableChange. OnToggle records the row whose
 * toggle is switched on by parsing the name that TableChange gave the row object. MakeSure turns
 * the row index back into a value: for a season list this is the lowest score of that grade, and
 * for a guild list it is 5 minus the row. The mapping is then passed to the callback and the panel
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMileageConditionsString : MonoBehaviour
{
    public UILabel LabelName;
    public UIWrapTable Table;
    /// <summary>
    /// Holds a row index, not a value; -1 before SettingValue means no row matches.
    /// </summary>
    private int _curItem = -1;
    private System.Action<int> callback;
    /// <summary>
    /// SettingValue sets this only to Season or Guild. Any other type code keeps its raw default as
    /// the row, but the rows are drawn as Guild rows.
    /// </summary>
    private GuildMileageConditionsStringType TableType;
    public void SettingValue(int min, int max, string name,int defaultValue,int type ,System.Action<int> callback)
    {
        if (type == (int)GuildMileageConditionsStringType.Season)
        {
            // Season grades are 1-based and rows are 0-based. A default score whose rank info has
            // grade 3 selects row 2.
            _curItem = MatchConfig.Instance.GetSeasonRankInfo(defaultValue).grade -1;
        }
        else if(type == (int)GuildMileageConditionsStringType.Guild)
        {
            // Guild rows run in reverse order: value 5 is row 0 and value 1 is row 4. TableChange
            // and MakeSure apply the same 5 - x, so the mapping round-trips.
            _curItem = 5-defaultValue ;
        }
        else
        {
            _curItem = defaultValue;
        }
        this.callback = callback;
        if (type == (int)GuildMileageConditionsStringType.Season)
        {
            TableType = GuildMileageConditionsStringType.Season;
        }
        else
        {
            TableType = GuildMileageConditionsStringType.Guild;
        }
        // The item callback must be in place before UpdateWrapTable, because the table uses it to
        // fill the rows it creates.
        Table.OnItemChange = TableChange;
        // The row count includes both ends: min 1 and max 5 give 5 rows, starting from index 0.
        Table.UpdateWrapTable(Mathf.Abs(max - min) + 1, 0);
        LabelName.text = UIText.Instance.GetTextValue("选择") + name;
    }

    public void OnToggle(GameObject obj)
    {
        // Only a toggle that turns on updates the selection, so the "off" event of the previously
        // chosen row does not clear it.
        if (obj.transform.FindChild("BGToggle").GetComponent<UIToggle>().value == true)
        {
            // Relies on TableChange having named each row object after its index.
            _curItem = int.Parse(obj.name);
        }  
    }
    public void TableChange(int index, Transform obj)
    {
        // Naming the recycled row after its current index is what lets OnToggle recover the index
        // later.
        obj.name = index.ToString();
        if (TableType == GuildMileageConditionsStringType.Season)
        {
            obj.FindChild("name").GetComponent<UILabel>().text = MatchConfig.Instance.GetGradeName(index + 1);
        }
        else
        {
            obj.FindChild("name").GetComponent<UILabel>().text = GuildDefine.GetOfficialLevel(5-index);
        }
        // Rows are recycled, so the toggle is set explicitly both on and off. Otherwise a reused
        // row would keep the previous row's state.
        if (index == _curItem)
        {
            obj.FindChild("BGToggle").GetComponent<UIToggle>().Set(true);
        }
        else
        {
            obj.FindChild("BGToggle").GetComponent<UIToggle>().Set(false);
        }
    }
    public void MakeSure()
    {
        if (callback != null)
        {
            if (TableType == GuildMileageConditionsStringType.Season)
            {
                // Several rank entries can share one grade, so every entry with the chosen grade
                // is collected and the lowest score among them is returned. If none match, the
                // callback is not invoked, but the panel still closes.
                List<SeasonRankInfo> listInfo = MatchConfig.Instance.rankInfoList.FindAll(lhs => _curItem +1 == lhs.grade);
                if (listInfo != null && listInfo.Count > 0)
                {
                    int Score = listInfo[0].score;
                    for (int i = 0; i < listInfo.Count; i++)
                    {
                        if (listInfo[i].score < Score)
                        {
                            Score = listInfo[i].score;
                        }
                    }                    
                    callback.Invoke(Score);
                }
            }
            else if (TableType == GuildMileageConditionsStringType.Guild)
            {
                // Reverses the row mapping from SettingValue: row 0 returns 5 and row 4 returns 1.
                callback.Invoke(5 - _curItem );
            }
            else
            {
                callback.Invoke(_curItem);
            }
        }
        Close();
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
