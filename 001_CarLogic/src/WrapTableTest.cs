/*
 * Drives a UIWrapTable with thirteen integers shown as labels. After the first page is built, the
 * table centres on item 0. Whenever scrolling stops, the centred item's text is copied to a
 * separate label.
 */
using UnityEngine;
using System.Collections.Generic;

public class WrapTableTest : MonoBehaviour
{
    public UICenterOnChild centerChild;
    public UIWrapTable wrapTable;
    public UIScrollView sv;
    public UILabel label;
    public int itemCount = 1;

    List<int> dataSource = new List<int>{ 0,1,2,3,4,5,6,7,8,9,10,11,12 };

    public bool reset = false;

    public int index = -1;
    void Awake()
    {
        // The callback must be in place before ItemCount triggers the first rebuild.
        wrapTable.OnItemChange = OnItemChange;
        this.wrapTable.OnLoadFirstPageFinish = () =>
        {
            centerChild.CenterOn(wrapTable.GetItemTranByIndex(0));
        };
        wrapTable.ItemCount = 13;

        sv.onStoppedMoving += OnCenterFinish;

    }
    void OnCenterFinish()
    {
        Transform tran = centerChild.centeredObject != null ? centerChild.centeredObject.transform : null;
        if(tran == null)
        {
            D.LogError("=========== centerObject is null");
            return;
        }
        D.Log("=========== " + tran.gameObject.name);
        // A centred object whose name contains "unit" is treated as a unit, and its first child's
        // label is read; otherwise the object's own label is read.
        if(tran.gameObject.name.Contains("unit"))
        {
            Transform tranUnit = tran.GetChild(0);
            string str = tranUnit.Find("Label").GetComponent<UILabel>().text;
            this.label.text = str;
        }
        else
        {
            string str = tran.Find("Label").GetComponent<UILabel>().text;
            this.label.text = str;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Toggling reset adds 100 to every value and redraws the shown items without a rebuild.
        if (reset)
        {
            reset = false;
            UpdateData();
            wrapTable.WrapValue();
        }

    }


    void UpdateData()
    {
        for (int i = 0; i < dataSource.Count; i++)
        {
            dataSource[i] += 100;
        }
    }

    public bool isTestReset = false;

    void OnItemChange(int index, Transform tran)
    {
        // index is a data index, so it must stay below the 13 entries of dataSource.
        tran.Find("Label").GetComponent<UILabel>().text = dataSource[index].ToString();
        if(isTestReset && index > 10)
        {
            isTestReset = false;
        }
    }

}
