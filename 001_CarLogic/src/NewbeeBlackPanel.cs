/*
 * Manages the dimming overlay the newbie guide uses to highlight focus objects. InitObject must
 * load the overlay prefab into cacheObject before the panel is first shown. The Visbale setter
 * creates the overlay on demand, sets its panel depth, and hands the focus objects to its
 * UINewbieLayer. For five seconds after it is shown, OnUpdate, driven by the view's update event,
 * keeps the overlay under the UI camera of the first focus object. OnRelease destroys the instance
 * and clears the focus list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class NewbeeBlackPanel
{
    public const String c_PathNewBeeBlackScreen = "Assets/RawResources/ResUIPrefabs/Common/NewBeeBlackScreen";
    public const String FocusGameObject = "FocusGameObject";

    /// <summary>
    /// One below TempFocusObjectDepth.
    /// </summary>
    public const int BlackScreenPanelDepth = 1499;
    public const int TempFocusObjectDepth = 1500;
    private AbstractView view;
    private GameObject target;
    /// <summary>
    /// Local position under the UI camera, reapplied on each OnUpdate.
    /// </summary>
    public static Vector3 BlackScreenLocalPos = new Vector3(0.0f, 0.0f, -1500);
    private UINewbieLayer layer;
    /// <summary>
    /// Time.time deadline after which OnUpdate stops repositioning the overlay.
    /// </summary>
    private float time;

    /// <summary>
    /// Selects the overlay alpha: 0.4 when true, 0.01 when false.
    /// </summary>
    public bool ShadowEnable = true;
    public static GameObject cacheObject;
    public Vector2 BorderSize = Vector2.zero;
    public GameObject Target
    {
        get { return target; }
    }

    private static Action<GameObject, object> bnb;
    public static void InitObject()
    {
        // The load is asynchronous, so cacheObject stays null until it completes.
        if (cacheObject == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(c_PathNewBeeBlackScreen,
          (bg, o) =>
          {
              cacheObject = bg;
          }, null, true, false);
        }
    }


    public void OnRelease()
    {
        if (view != null)
        {
            view.OnUpdate = null;
        }
        view = null;
        if (target != null)
        {
            Object.Destroy(target);
        }
        target = null;
        targetList.Clear();
    }

    public List<GameObject> FocusGameObjects
    {
        set
        {
            // Copies the given objects into targetList; null leaves the list empty and logs an
            // error.
            targetList.Clear();
            if (value == null)
            {
                D.LogError("Reture NewbeeBlackPanel");
                return;
            }

            for (int i = 0; i < value.Count; i++)
            {
                targetList.Add(value[i]);
            }
        }

        get { return targetList; }
    }

    List<GameObject> targetList = new List<GameObject>();
    public bool Visbale
    {
        set
        {
            // Showing and hiding both go through HalfBoardVisable; focus objects are applied to
            // the layer only when showing.
            HalfBoardVisable(value, () =>
            {
                if (targetList == null || targetList.Count <= 0)
                {
                    D.LogWarning("没有强制节点喔,调用了SetFocusGameObjects没有");
                    return;
                }
                if (value)
                {
                    // Each non-null object overwrites layer.target and layer.Size, so with several
                    // objects the last one ends up as the target.
                    for (int i = 0, len = targetList.Count; i < len; i++)
                    {
                        GameObject obj = targetList[i];
                        if (obj == null)
                        {
                            D.LogWarning("强制节点为空");
                        }
                        else
                        {
                            layer.Size = Vector2.zero;
                            // A zero BorderSize leaves the layer size at zero; otherwise
                            // TipData.OffsetBorderSize is subtracted from it.
                            if (BorderSize != Vector2.zero)
                            {
                                layer.Size = BorderSize - TipData.OffsetBorderSize;
                            }
                            layer.target = obj;
                        }
                    }
                }

            });
        }
        get { return target.GetActive(); }
    }

    /// <summary>
    /// Creates the overlay from cacheObject on first use, then shows or hides it; showing
    /// subscribes OnUpdate once and sets a five-second deadline.
    /// </summary>
    public void HalfBoardVisable(bool val,Action onAllCallBack)
    {
        Action callback = () =>
        {            
            if (val)
            {
                view.OnUpdate -= OnUpdate;
                view.OnUpdate += OnUpdate;
                time = Time.time + 5;
            }
            target.SetActive(val);
            layer.Alpha = ShadowEnable ? 0.4f : 0.01f;
            onAllCallBack();
        };

        if (target == null)
        {
            target = Object.Instantiate(cacheObject) as GameObject;
            layer = NGUIExtension.Find<UINewbieLayer>(target, "Layer");
            UIPanel pl = target.GetComponent<UIPanel>();
            pl.depth = BlackScreenPanelDepth;

            view = target.GetComponent<AbstractView>();
            if (view == null)
            {
                view = target.AddComponent<AbstractView>();
            }

            callback();
        }
        else
        {
           callback();
        }
    }

    /// <summary>
    /// After the deadline, every update handler is removed by nulling the event. Before it, the
    /// UICamera above the first focus object is preferred, falling back to the UIRoot camera, and
    /// the overlay is reparented there with fixed position and unit scale on each call.
    /// </summary>
    void OnUpdate()
    {
        if (Time.time > time)
        {
            view.OnUpdate = null;
            return;
        }

        UICamera uicam = null;
        if (targetList.Count > 0)
            uicam = NGUITools.FindInParents<UICamera>(targetList[0].gameObject);

        if (uicam == null)
            uicam = Utils.GetUICamera("UIRoot");

        layer.Cam = uicam;
        target.transform.parent = uicam.transform;
        target.transform.localPosition = BlackScreenLocalPos;
        target.transform.localScale = Vector3.one;
    }
}
