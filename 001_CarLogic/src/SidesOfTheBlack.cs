/*
 * Shows black side bars on devices where Utils.IsIphoneX reports true. The static InitCurrent
 * loads the side-bar UI prefab asynchronously, instantiates it and keeps it across scene loads,
 * then calls the optional callback. Start, on an instance of this component, switches both bar
 * objects on or off from the same check. On other devices InitCurrent loads nothing and never
 * invokes its callback.
 */
using System;

using UnityEngine;

using CarLogic;

/// <summary>
/// 黑边挂载
/// </summary>
public class SidesOfTheBlack : MonoBehaviour
{
    /// <summary>
    /// 左侧黑色背景
    /// </summary>
    public GameObject ObjLeft;

    /// <summary>
    /// 右侧黑色背景
    /// </summary>
    public GameObject ObjRight;

    //---------------------------------------------------------------------------------------------生成与销毁

    #region 生成与销毁

    // Use this for initialization
    void Start ()
    {
        if (Utils.IsIphoneX())
        {
            ObjLeft.SetActive(true);
            ObjRight.SetActive(true);
        }
        else
        {
            ObjLeft.SetActive(false);
            ObjRight.SetActive(false);
        }
    }
    #endregion

    // Update is called once per frame
    void Update ()
    {
		
    }

    #region 公开方法

    /// <summary>
    /// 加载黑边UI到最底层
    /// </summary>
    /// <param name="finished"></param>
    public static void InitCurrent(Action finished = null)
    {
        //如果是异型手机，需要挂载黑边
        if (Utils.IsIphoneX())
        {
            //黑边挂载的位置
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/Common/UIRootSidesOfTheBlack", delegate (GameObject obj, object userdata)
            {
                // The copy is marked DontDestroyOnLoad, so it survives scene changes. Each call of
                // InitCurrent on such a device therefore adds one more persistent copy.
                GameObject SideBlackUI = GameObject.Instantiate(obj);
                GameObject.DontDestroyOnLoad(SideBlackUI);

                if (null != finished)
                {
                    finished();
                }
            }, null, false, false);
        }
    }
    #endregion

}
