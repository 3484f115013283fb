/*
 * Sizes an NGUI UIWrapContent for an item count while pooling spare rows. ResetWrapContentData
 * sets the index range. InitWrapContent then moves rows between the wrap content and a detached,
 * inactive pool so the attached count fits. ResetScrollView returns the scroll view to where it
 * stood at Awake. Pooled rows are destroyed with this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class UIWrapContentViewCtrl : MonoBehaviour 
{

	#region Properties
	public UIWrapContent wrapContent;

    private UIWrapContent.OnInitializeItem onUpdateItem;

    /// <summary>
    /// Taken in Awake from wrapContent's parent and its panel; ResetScrollView restores them, so
    /// Awake must run first.
    /// </summary>
    private Vector3 localPositionOfScrollView = new Vector3();
    private Vector2 offsetOfPanel = new Vector2();

    private List<Transform> wrapChildList = new List<Transform>();
    #endregion

    #region Methods

	// Use this for initialization
	void Awake () 
    {
        localPositionOfScrollView = wrapContent.transform.parent.localPosition;
        offsetOfPanel = wrapContent.transform.parent.GetComponent<UIPanel>().clipOffset;
	}

    void Start() 
    {

    }
	
	// Update is called once per frame
	void Update () 
    {

	}

	void OnDisable()
	{

	}

    void OnDestroy()
    {
        int childCount = wrapChildList.Count;

        for(int i = 0; i<childCount; i++)
        {
            // Element 0 is removed each pass, so the count is read beforehand.
            Transform child = wrapChildList[0];
            child.parent = null;
            DestroyImmediate(child.gameObject);
            wrapChildList.RemoveAt(0);
        }
    }


    public void ResetWrapContentData(int itemCount)
    {
        // One index per item, ending at 0: 10 items give -9 to 0.
        wrapContent.minIndex = -itemCount + 1;
        wrapContent.maxIndex = 0;

        D.LogWarning("maxIndex: " + wrapContent.maxIndex + "\tminIndex: " + wrapContent.minIndex);

        InitWrapContent();


        wrapContent.enabled = false;
        wrapContent.enabled = true;
    }


    private void InitWrapContent()
    {
        int childCountNeed = wrapContent.maxIndex - wrapContent.minIndex + 1;
        D.LogWarning("wrapContent.transform.childCount: " + wrapContent.transform.childCount + "\twrapChildList.Count: " + wrapChildList.Count);

        // Entered only when attached rows plus spares exceed the need, which also keeps the
        // removals below within the list.
        if (childCountNeed < wrapContent.transform.childCount + wrapChildList.Count)
        {
            int disavail = wrapContent.transform.childCount - childCountNeed;
            if (disavail < 0)
            {
                // With 3 attached, 4 spares and 5 needed, disavail is -2: the first two spares are
                // reattached at the origin, shown and removed from the pool.
                for (int i = 0; i < -disavail && i < wrapChildList.Count; i++)
                {
                    Transform child = wrapChildList[i];
                    child.localPosition = Vector3.zero;
                    child.parent = wrapContent.transform;
                    child.gameObject.SetActive(true);
                }

                for (int i = 0; i < -disavail; i++)
                {
                    wrapChildList.RemoveAt(0);
                }
            }
            else
            {
                // With 5 attached and 2 needed, children 0 to 2 are hidden and pooled, then
                // detached in a second loop, since detaching here would renumber the children that
                // GetChild(i) walks.
                for (int i = 0; i < disavail && i < wrapContent.transform.childCount; i++)
                {
                    Transform child = wrapContent.transform.GetChild(i);
                    wrapChildList.Add(child);
                    child.gameObject.SetActive(false);
                }

                int count = wrapChildList.Count;
                for (int j = count; j > count - disavail; j--)
                {
                    Transform child = wrapChildList[j - 1];
                    child.parent = null;
                }
            }
        }
        else if (wrapChildList.Count > 0)
        {
            // When the need covers every attached and pooled row, all spares return; no new rows
            // are made.
            for (int i = 0; i < wrapChildList.Count; i++)
            {
                Transform child = wrapChildList[i];
                child.localPosition = Vector3.zero;
                child.parent = wrapContent.transform;
                child.gameObject.SetActive(true);
            }
            wrapChildList.Clear();
        }

        ResetScrollView();
    }

    private void ResetScrollView()
    {
        // Stops spring motion and re-sorts rows before restoring the Awake position and clip
        // offset.
        wrapContent.transform.parent.GetComponent<UIScrollView>().DisableSpring();
        wrapContent.SortBasedOnScrollMovement();

        wrapContent.transform.parent.localPosition = localPositionOfScrollView;
        wrapContent.transform.parent.GetComponent<UIPanel>().clipOffset = offsetOfPanel;
    }


    #endregion
}
