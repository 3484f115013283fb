/*
 * Shows the record list for the logo selected in the parent CarLogoShowViewCtrl. It activates
 * itself, registers a response callback on CopsViewModel, and then sends the request. The callback
 * stores the list and sizes the wrap table, which calls OnItemChange to fill each visible row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Record page of the selected car logo: requests its record and lists time, player and rank.
/// </summary>
public class CarLogoRecordViewCtrl : MonoBehaviour
{
    public UIWrapTable WrapTable;

    private List<CarLogoRecordVo> _records = new List<CarLogoRecordVo>();

    public void showRecordView()
    {
        gameObject.SetActive(true);
        WrapTable.OnItemChange = OnItemChange;
        // The callback is assigned before the request goes out, and assigning it replaces any
        // callback set earlier.
        Singleton<CopsViewModel>.Instance.callbackResponseCarLogoRecord = list =>
        {
            _records = Singleton<CopsViewModel>.Instance.listRecord = list;
            WrapTable.UpdateWrapTable(list.Count);
        };
        CopsSender.RequestCarLogoRecord(GetComponentInParent<CarLogoShowViewCtrl>().selecetedCarLogoId);
    }

    void OnItemChange(int index, Transform tran)
    {
        // The index comes from the wrap table, which was sized from this same list, so it stays
        // within _records.
        CarLogoRecordVo vo = _records[index];
        tran.Find<UILabel>("LabelTime").text = Utils.ConvertIntDateTime(vo.timeStamp).ToString("yyyy-MM-dd HH:mm");
        tran.Find<UILabel>("LabelName").text = vo.playerName;
        tran.Find<UILabel>("LabelRank").text = vo.rank.ToString();
    }
}
