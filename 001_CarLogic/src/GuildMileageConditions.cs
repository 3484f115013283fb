/*
 * Popup for choosing and tuning the guild mileage reward condition. Show loads the prefab
 * asynchronously and turns the 1-based item number into a 0-based row. OnShowStart fills
 * defaultItemValue from DefaultLimitSets, using entry i+1 of both data collections for row i.
 * Editing a row opens a string or number sub-panel, whose callback stores the new value and
 * redraws the rows. MakeSure closes the popup when nothing changed. Otherwise it asks the server
 * for the cost through GuildModel.ShowMakeSure, and a confirmed, affordable change is sent with
 * MakeSureOk.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMileageConditions : MonoBehaviour
{
    private const string MileageConditionsPrefabPath = "ResUIPrefabs/SocialityScene/GuildPrefabs/GuildMileageConditions";
    public UIWrapTable Table;
    public static GuildMileageConditions MileageConditions = null;
    /// <summary>
    /// Working value for each row, indexed by row. Edits change only this list until MakeSureOk
    /// sends the selected entry.
    /// </summary>
    List<int> defaultItemValue = new List<int>();
    int MaxCount;
    /// <summary>
    /// Zero-based selected row; it is sent and compared with rewardType as _curItem + 1.
    /// </summary>
    public int _curItem;
    public GameObject RootTweenString;
    public GameObject RootTweenNumber;

    public static void Show(int defaultItem)
    {
        Loading.ShowSimple();
        UtilsEx.LoadPrefabAsyn(MileageConditionsPrefabPath, null, delegate(Transform tran)
        {
            // Converts the 1-based item to a row: rewardType 3 selects row 2.
            tran.GetComponent<GuildMileageConditions>().OnShowStart(defaultItem-1);
            Loading.DismissSimple();
        });
    }

    void OnShowStart(int defaultItem)
    {
        defaultItemValue.Clear();
        _curItem = defaultItem;

        // The row count comes from the limits collection. Row i reads entry i+1 from both that
        // collection and DefaultLimitSets, so row 0 uses entry 1.
        MaxCount = UIGuildMileageDate.Instance.ListGuildMileagelimitsDate.Count;

        for (int i = 0; i < MaxCount; ++i)
        {
            if (UIGuildMileageDate.Instance.ListGuildMileagelimitsDate[i + 1].milestone == 6)
            {
                defaultItemValue.Add(UIGuildMileageDate.Instance.DefaultLimitSets[i + 1]);
            }
            else
            {

                defaultItemValue.Add(UIGuildMileageDate.Instance.DefaultLimitSets[i + 1]);
            }
        }


        Table.OnItemChange = TableChange;
        Table.UpdateWrapTable(MaxCount);
    }


    public void TableChange(int index, Transform obj)
    {
        GuildMileagelimits item = UIGuildMileageDate.Instance.ListGuildMileagelimitsDate[index + 1];
        // The row is named after its index so OnToggle can read the index back with int.Parse.
        obj.name = index.ToString();
        obj.FindChild("name").GetComponent<UILabel>().text = item.name;
        obj.FindChild("SettingBox/Default").GetComponent<UILabel>().text = UIGuildMileageDate.Instance.GetCurMileageGifeSetting(index + 1, defaultItemValue[index]);
        // Clearing the handlers before adding one stops recycled rows from piling up handlers for
        // indices they showed earlier.
        obj.FindChild("SettingBox").GetComponent<UIEventTrigger>().onClick.Clear();
        EventDelegate endEvent = new EventDelegate(this, "OnSetting");
        endEvent.parameters[0] = new EventDelegate.Parameter(index);
        obj.FindChild("SettingBox").GetComponent<UIEventTrigger>().onClick.Add(endEvent);
        // The range label is hidden for milestones 6 and 7 and for rows whose min equals max.
        if (item.milestone == 6 || item.milestone == 7 || item.max == item.min)
        {
            obj.FindChild("Control").gameObject.SetActive(false);
        }
        else
        {
            obj.FindChild("Control").gameObject.SetActive(true);
            obj.FindChild("Control").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("范围:") + item.min + "-" + item.max;
        }

        // A row with a single allowed value has no setting box, so it cannot be edited.
        if (item.max == item.min)
        {
            obj.FindChild("SettingBox").gameObject.SetActive(false);
        }
        else
        {
            obj.FindChild("SettingBox").gameObject.SetActive(true);
        }

        // The toggle is set from _curItem on every redraw, because the rows are recycled between
        // indices.
        if (index == _curItem)
        {
            obj.FindChild("BGToggle").GetComponent<UIToggle>().Set(true);
        }
        else
        {
            obj.FindChild("BGToggle").GetComponent<UIToggle>().Set(false);
        }

    }

    /// <summary>
    /// The selected row's labels turn white and the others turn grey. Selecting a row also updates
    /// _curItem from the row's name.
    /// </summary>
    public void OnToggle(GameObject obj)
    {
        if (obj.transform.FindChild("BGToggle").GetComponent<UIToggle>().value == true)
        {
            _curItem = int.Parse(obj.name);
            obj.transform.FindChild("name").GetComponent<UILabel>().color = Color.white;
            obj.transform.FindChild("SettingBox/Default").GetComponent<UILabel>().color = Color.white;
            obj.transform.FindChild("Control").GetComponent<UILabel>().color = Color.white;
        }
        else
        {
            obj.transform.FindChild("name").GetComponent<UILabel>().color = Color.grey;
            obj.transform.FindChild("SettingBox/Default").GetComponent<UILabel>().color = Color.grey;
            obj.transform.FindChild("Control").GetComponent<UILabel>().color = Color.grey;
        }
    }

    /// <summary>
    /// Milestones 6 and 7 open the string editor; every other milestone opens the number editor.
    /// </summary>
    public void OnSetting(int index)
    {
        GuildMileagelimits item = UIGuildMileageDate.Instance.ListGuildMileagelimitsDate[index + 1];
        if (item.milestone == 6 || item.milestone == 7)
        {
            OpenRootTweenString(index);
        }
        else
        {
            OpenRootTweenNumber(index);
        }
    }

    public void OpenRootTweenString(int index)
    {
        RootTweenString.SetActive(true);
        GuildMileagelimits item = UIGuildMileageDate.Instance.ListGuildMileagelimitsDate[index + 1];
        if (item.milestone == 7)
        {
            // 内容Kind 1  编码从1到6
            RootTweenString.GetComponent<GuildMileageConditionsString>().SettingValue(1, 6, item.name, defaultItemValue[index], item.milestone, delegate(int newValue)
            {
                // The new value is stored for this row, and WrapValue redraws the visible rows to
                // show it.
                defaultItemValue[index] = newValue;
                Table.WrapValue();
            });
        }
        else
        {
            // Milestone 6 passes the row's own min and max instead of the fixed 1 to 6 range.
            RootTweenString.GetComponent<GuildMileageConditionsString>().SettingValue(item.min, item.max, item.name, defaultItemValue[index], item.milestone, delegate(int newValue)
            {
                defaultItemValue[index] = newValue;
                Table.WrapValue();
            });
        }
    }

    public void OpenRootTweenNumber(int index)
    {
        RootTweenNumber.SetActive(true);
        GuildMileagelimits item = UIGuildMileageDate.Instance.ListGuildMileagelimitsDate[index + 1];
        // The number editor also receives the row's value field along with its range and current
        // value.
        RootTweenNumber.GetComponent<GuildMileageConditionsNumber>().SettingValue(item.min, item.max, item.name, defaultItemValue[index], item.value, delegate(int newValue)
        {
            defaultItemValue[index] = newValue;
            Table.WrapValue();
        });

    }


    public void MakeSure()
    {
        // When the selected item and its value both match the current rewardType and rewardValue,
        // the popup closes without any server call.
        if (_curItem + 1 == UIGuildMileageDate.Instance.rewardType && defaultItemValue[_curItem] == UIGuildMileageDate.Instance.rewardValue)
        {
            close();
            return;
        }
        // The handler is installed before the request so the server's cost reply reaches
        // ShowMakeSure.
        GuildModel.Instance.ShowMakeSure = ShowMakeSure;
        GuildSendData.GetWeekConditionsCanSetting();
    }
    /// <param name="flag">消耗星耀积分次数</param>
    /// <param name="point">消耗星耀积分数量</param>
    public void ShowMakeSure(int flag, int point, int curPoint)
    {
        // The handler is replaced with a no-op at once, so any later cost reply does not open
        // another dialog.
        GuildModel.Instance.ShowMakeSure = (flag1, point1, curPoint1) => { };
        string tmpStr = Singleton<UIText>.Instance.GetTextValue("修改奖励领取条件需要消耗车队积分\\n本周[#10]第{0}次[-]修改，需要消耗[#10]{1}车队积分[-]，是否修改？\\n当前车队积分:{2}");
        // flag is shown plus one as the count of changes this week: flag 0 shows "1".
        MsgBox.Show(ColorPresets.FormatColor(string.Format(tmpStr, flag + 1, point, curPoint)), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent callback)
        {
            if (callback == MsgBoxEvent.CONFIRM)
            {
                // When the cost exceeds the current points, only a toast is shown and nothing is
                // sent.
                if (point > curPoint)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("车队积分不足，无法进行修改"), 2, ToastMark.correct);
                }
                else
                {
                    MakeSureOk(flag);
                }
            }
        });
    }

    public void MakeSureOk(int flag)
    {
        // Sends the 1-based item, its working value and the flag received with the cost.
        GuildSendData.GetWeekConditions(_curItem + 1, defaultItemValue[_curItem], flag);
    }

    public void close()
    {
        Destroy(gameObject);
    }
}
