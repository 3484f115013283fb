/*
 * Fills an NGUI table gradually: setting Count adds one item at once, and a UITimer adds the rest
 * one per tick until the count runs out. Items come from a pool of at most maxCount that reuses
 * the oldest, and each add renames the pool so Awake's sort shows the newest first.
 */
using System;
using UnityEngine;

public class UIScrollTable : MonoBehaviour
{
    //初始创建就000档的数量
    public int initCount;
    public int maxCount = 32;
    public UITable table;
    public UIScrollView scroll;
    public GameObject template;
    public Action<Transform> OnAttachItem;
    UITimer timer;
    int _Count;

    System.Random random = new System.Random();
    public int Count
    {
        get { return _Count; }
        set
        {
            _Count = value;
            if (timer == null)
            {
                timer = UITimer.Make();
            }
            // The first tick comes after 1 second, and OnReqRaceInfoTimer then rerolls the
            // interval.
            timer.Play(1f, 1f, OnReqRaceInfoTimer);
            Attach();
        }
    }

    public bool IsInBottom()
    {
        var count = table.transform.childCount;
        // Looks up the oldest item's name: with maxCount 32 and 5 children it finds "28".
        var lastItem = table.transform.Find((maxCount - count + 1).ToString("D2"));
        if (lastItem == null) return false;
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(lastItem);
        var localLastItemPosition = scroll.transform.InverseTransformPoint(lastItem.position);
        var localCorners = scroll.panel.localCorners;
        var distanceTuTop = localCorners[0].y - localLastItemPosition.y;
        // True when dragging, or when the gap from the panel's bottom corner to that item exceeds
        // 20 or is below minus its height.
        return (-bounds.size.y > distanceTuTop || distanceTuTop > 20 || scroll.isDragging);
    }

    void Awake()
    {
        for (int i = 0; i < initCount; i++)
        {
            AddItem(table.transform, false);
        }
        table.repositionNow = true;
        table.sorting = UITable.Sorting.Custom;
        // Two-digit rank names compared in reverse put the highest, and so the newest, at the top.
        table.onCustomSort = (lhs, rhs) => { return rhs.name.CompareTo(lhs.name); };
    }

    void OnDestroy()
    {
        if (timer != null)
        {
            timer.Stop();
            GameObject.Destroy(timer.gameObject);
        }

        timer = null;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Pooled objects are only hidden here; GetGameObject reactivates them when they are
        // reused.
        for (var node = list.First; node != null; node = node.Next)
        {
            node.Value.SetActive(false);
        }
    }

    void Attach()
    {
        if (_Count <= 0)
        {
            if (timer != null) timer.Stop();
            return;
        }

        _Count--;
        AddItem(table.transform, true);
    }

    private System.Collections.Generic.LinkedList<GameObject> list = new System.Collections.Generic.LinkedList<GameObject>();

    GameObject GetGameObject()
    {
        GameObject go = null;

        // Below the cap a new copy is made; at the cap the oldest leaves the front and returns as
        // the newest.
        if (list.Count < maxCount)
        {
            go = GameObject.Instantiate(template) as GameObject;
        }
        else
        {
            go = list.First.Value;
            list.RemoveFirst();
        }

        go.SetActive(true);
        list.AddLast(go);

        {
            var node = list.Last;
            // Renumbers from the newest backward: maxCount 32 with three items gives 30, 31, 32.
            var index = maxCount;
            while (node != null)
            {
                node.Value.name = index.ToString("D2");
                node = node.Previous;
                index--;
            }
        }

        return go;
    }

    private GameObject AddItem(Transform parent, bool withTween)
    {
        var count = parent.childCount;
        var go = GetGameObject();
        go.SetActive(true);
        Vector3 scale = Vector3.one;
        if (withTween)
        {
            scale = new Vector3(0.1f, 0.1f, 0.1f);
        }

        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = scale;
        go.transform.localEulerAngles = Vector3.zero;

        if (withTween)
        {
            // Grows from 0.1 to full scale over 0.2 s, and updateTable re-lays the table while it
            // grows.
            var tween = TweenScale.Begin(go, 0.2f, Vector3.one);
            tween.delay = -1;
            tween.updateTable = true;
        }

        if (OnAttachItem != null)
        {
            OnAttachItem(go.transform);
        }
        return go;
    }

    private void OnReqRaceInfoTimer(object extra)
    {
        if (timer == null) return;
        // Next's upper bound is exclusive, so the next gap is 1 to 4 whole seconds.
        timer.interval = random.Next(1, 5);
        Attach();
    }
}
