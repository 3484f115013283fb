/*
 * Shows a single notice popup. Show stores the title and content in static fields and then has the
 * resource manager build the prefab, pushing it onto the level-3 popup layer at unit scale and the
 * origin. MsgBoxNotice copies those static fields into its labels each time it is enabled, so they
 * must be set before the instance becomes active.
 */
using System;
using UnityEngine;

public class MsgBoxNoticeShow
{
    private static string PrefabPath = "Public/UI/Prefabs/MsgBoxNotice";
    /// <summary>
    /// Shared hand-off to MsgBoxNotice.OnEnable. A later Show overwrites both values, and any
    /// instance enabled afterwards displays the newer text.
    /// </summary>
    public static string strTitle = string.Empty;
    public static string strContent = string.Empty;
    private static System.Action<BaseGenerate, object> bfx;
    public static void Show(string content, string title = "")
    {
        strTitle = title;
        strContent = content;
        Singleton<ResourcesManager>.Instance.CreatBase(PrefabPath, (bg, obj) =>
            {
                GameObject thisObj = bg.BaseObjectInstance;
                if (thisObj != null)
                {
                    Transform tf = thisObj.transform;
                    UIPopZ.Push(tf, UIPopZ.Depth.Level3, false, false, true);
                    tf.localScale = Vector3.one;
                    tf.localPosition = Vector3.zero;
                }
            }, null, true, true, true, false, false);
    }
}

public class MsgBoxNotice : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelContent;

    void OnEnable()
    {
        labelTitle.text = MsgBoxNoticeShow.strTitle;
        labelContent.text = MsgBoxNoticeShow.strContent;
    }

    public void OnClose()
    {
        // Removes the popup object at once rather than at the end of the frame.
        DestroyImmediate(gameObject);
    }
}
