/*
 * Decides whether to show the sweep confirmation prompt. The mode flag and the two don't-show
 * flags are static, so they are shared by every instance and by the panel behaviour, and
 * constructing a panel changes the mode for all of them. When the current mode's don't-show flag
 * is set, Show skips the prompt and calls back with true at once; otherwise it loads the prefab
 * and hands the count and callback to the behaviour.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class ThroughSweptConfirmPanel
{
    private static bool _isSingle = true;
    private static bool _isDontShowSingle = false;
    private static bool _isDontShowMulti = false;

    private ThroughSweptConfirmPanelBehaviour _panelBehaviour;
    private Action<bool> _callback;

    private static string PrefabFile = "Custom/ThroughCheckPoint/Prefab/Child/ThroughSweptConfirmPanel";

    #region constructs
    public ThroughSweptConfirmPanel(bool isSingle)
    {
        _isSingle = isSingle;
    }
    #endregion

    #region properties
    public static bool IsSingle
    {
        get { return _isSingle; }
    }

    public static bool IsDontShowSingle
    {
        set { _isDontShowSingle = value; }
        get { return _isDontShowSingle; }
    }

    public static bool IsDontShowMulti
    {
        set { _isDontShowMulti = value; }
        get { return _isDontShowMulti; }
    }
    #endregion

    #region public methods
    /// <summary>
    /// 展示扫荡确认面板。
    /// </summary>
    /// <param name="camera">面板所在的相机组件</param>
    /// <param name="diamondCount">扫荡所需的钻石数</param>
    /// <param name="callback">执行回调。如果玩家没有钻石，则不会进行回调；如果执行扫荡则回调参数为true，否则回调参数false。</param>
    public void Show(UICamera camera, int diamondCount, Action<bool> callback)
    {
        if ((IsSingle && !IsDontShowSingle) || (!IsSingle && !IsDontShowMulti))
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PrefabFile, (o, o1) =>
            {
                GameObject obj = Object.Instantiate(o) as GameObject;
                // Uses the prefab's own behaviour if present, else adds one, then parents it under
                // the given camera at its origin with unit scale.
                _panelBehaviour = obj.GetComponent<ThroughSweptConfirmPanelBehaviour>() ?? obj.AddComponent<ThroughSweptConfirmPanelBehaviour>();
                _panelBehaviour.transform.parent = camera.transform;
                _panelBehaviour.transform.localPosition = Vector3.zero;
                _panelBehaviour.transform.localScale = Vector3.one;

                _panelBehaviour.DiamondCount = diamondCount;
                _panelBehaviour.Callback = callback;
            });
            
        }
        else
        {
            if (null != callback)
                callback(true);
        }
    }
    #endregion
}
