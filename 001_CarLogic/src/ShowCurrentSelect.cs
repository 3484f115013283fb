/*
 * Pager widget with left and right buttons and a current-over-total label pair. Button clicks go
 * to replaceable callbacks, and setting CellCount or curIndex refreshes both labels.
 */
using UnityEngine;
using System;

public class ShowCurrentSelect : MonoBehaviour {
    public Action trunToNextOne;
    public Action turnToUpOne;

    UIButton btnToLeft;
    UIButton btnToRight;
    UILabel labelToTal;
    UILabel labelCur;
    int nCellCount;
    public int CellCount
    {
        get
        {
            return nCellCount;
        }
        set
        {
            nCellCount = value;
            UpdateNumShow();
        }
    }
    int _curIndex;
    public int curIndex
    {
        set
        {
            _curIndex = value;
            UpdateNumShow();
        }
    }
	// Use this for initialization
	void Awake () {
        // The child paths are fixed, and the CellCount and curIndex setters write to these labels,
        // so they need Awake to have run first.
        btnToLeft = transform.Find("buttons/btnLeft").GetComponent<UIButton>();
        btnToRight = transform.Find("buttons/btnRight").GetComponent<UIButton>();
        labelCur = transform.Find("labels/labelCurIndex").GetComponent<UILabel>();
        labelToTal = transform.Find("labels/labelTotal").GetComponent<UILabel>();

        // EventDelegate binds by method name, so renaming onBtnLeft or onBtnRight disconnects the
        // buttons.
        EventDelegate ed = new EventDelegate(this, "onBtnLeft");
        btnToLeft.onClick.Add(ed);

        EventDelegate edd = new EventDelegate(this, "onBtnRight");
        btnToRight.onClick.Add(edd);
	}
    void UpdateNumShow()
    {
        // CellCount 5 with curIndex 2 shows "2" and "/5".
        labelToTal.text = "/" + nCellCount.ToString();
        labelCur.text = _curIndex.ToString();
    }
    public void onBtnRight()
    {
        if (trunToNextOne != null)
            trunToNextOne();
    }
    public void onBtnLeft()
    {
        if (turnToUpOne != null)
            turnToUpOne();
    }

    /// <summary>
    /// 允许外面设置btnletf的事件
    /// </summary>
    /// <param name="leftAction"></param>
    public void SetLeftClickFunction(Action leftAction)
    {
        // A null argument is ignored, so these setters cannot clear a handler.
        if (leftAction != null)
            turnToUpOne = leftAction;
    }

    /// <summary>
    /// 允许外面设置btnRight的事件
    /// </summary>
    /// <param name="rightAction"></param>
    public void SetRightClickFunction(Action rightAction)
    {
        if (rightAction != null)
            trunToNextOne = rightAction;
    }
}
