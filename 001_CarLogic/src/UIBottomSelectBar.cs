/*
 * Keeps a selected index over count items that wraps around under the left and right buttons.
 * After init and after each press, it calls OnItemSelect for the selected index and OnItemDeselect
 * for every other index.
 */
using UnityEngine;

/// <summary>
/// 底部选择控件
/// </summary>
public class UIBottomSelectBar : MonoBehaviour {

    public System.Action<int> OnItemSelect;
    public System.Action<int> OnItemDeselect;
    private int count;
    int selecting;

    public int Selecting
    {
        get { return selecting; }
    }

    public void init(int count,int initSelectIndex=0)
    {
        if (count <= 0 || initSelectIndex < 0)
        {
            D.LogError("UIBottomSelectBar 初始化参数有误！！！！！");
            return;
        }
        this.count = count;
        selecting = initSelectIndex;
        valueChange();
    }

    void valueChange()
    {
        for(int i = 0; i < count; ++i)
        {
            if (i == selecting)
            {
                if (OnItemSelect != null)
                    OnItemSelect(i);
            }
            else
            {
                if (OnItemDeselect != null)
                    OnItemDeselect(i);
            }
        }
    }

    //给NGUI按钮调用
    public void OnLeftSelectButtonClick()
    {
        // init must have set count above zero first, because the index is taken modulo count. With
        // count 3, index 0 steps left to (0-1+3)%3 = 2, and index 2 steps right to 0.
        selecting = (selecting-1+count)%count;
        valueChange();
    }

    //给NGUI按钮调用
    public void OnRightSelectButtonClick()
    {
        selecting = (selecting+1)%count;
        valueChange();
    }
}
