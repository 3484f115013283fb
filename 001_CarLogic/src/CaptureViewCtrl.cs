/*
 * Drives a two-stage capture-and-share panel whose owner supplies hooks. FullScreenCapture renders
 * the background and 3D cameras into a full-screen texture shown in capTex. Under the SDK with
 * sharing enabled, it then crops the card area from the UI camera into sharePic.png and attaches
 * that file to the share config returned by onShareConfigDelegate. OnEnable and OnDisable keep the
 * dock's WeChat click and the ShareSDK result handler subscribed only while the object is active.
 * The owner learns of clicks, successes and closing through onShardBeforeDelegate,
 * onShardSuccessDelegate and onCloseCapture.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using cn.sharesdk.unity3d;

public class CaptureViewCtrl : MonoBehaviour
{
    public Camera camUI;
    public Camera camBg;
    public Camera cam3D;
    public UITexture capTex;
    public GameObject gObjCapture;

    public UILabel labelServer;
    public UILabel labelPlayer;

    public Transform tranAnchorSdk;

    /// <summary>
    /// Created on the first OnEnable and kept across later disables.
    /// </summary>
    private UIShareSdkDock shareSDK;

    /// <summary>
    /// Invoked when the dock's WeChat button is clicked, before any share result arrives.
    /// </summary>
    public Action onShardBeforeDelegate;

    /// <summary>
    /// Invoked only when a share result reports Success.
    /// </summary>
    public Action onShardSuccessDelegate;

    /// <summary>
    /// Must return the share config for the cropped image; a null result stops sharing and shows a
    /// debug box.
    /// </summary>
    public Func<ShareSdkConfigItem> onShareConfigDelegate;

    /// <summary>
    /// Invoked from every OnDisable.
    /// </summary>
    public Action onCloseCapture;


    private void Awake()
    {
    }

    void OnDisable()
    {
        // Removing a delegate that was never added does nothing in C#, so this also runs safely
        // when the dock callback has not fired yet.
        ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;

        if (onCloseCapture != null)
        {
            onCloseCapture();
        }

        if(shareSDK!= null)
            shareSDK.actionWeChat -= OnShareClick;
    }

    void OnEnable()
    {
        // UIShareSdkDock.Create hands back the dock through a callback, so in this branch the
        // subscriptions happen only once the dock exists.
        if (this.shareSDK == null)
        {
            UIShareSdkDock.Create(null, tranAnchorSdk, shareSDK =>
            {
                this.shareSDK = shareSDK;
                // Removing before adding leaves exactly one subscription, however many times the
                // object is enabled.
                this.shareSDK.actionWeChat -= OnShareClick;
                this.shareSDK.actionWeChat += OnShareClick;
                ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
                ShareSdkInterface.Instance.ssdk.shareHandler += OnShareResultHandler;
            });
        }
        else
        {
            this.shareSDK.actionWeChat -= OnShareClick;
            this.shareSDK.actionWeChat += OnShareClick;
            ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
            ShareSdkInterface.Instance.ssdk.shareHandler += OnShareResultHandler;
        }
        labelServer.text = NetManager.GateWay.ServerName;
    }


    private void OnShareClick()
    {
        D.Log("===== lover capture WeChat share click");
        if (onShardBeforeDelegate != null)
        {
            onShardBeforeDelegate();
        }
    }

    private void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        D.Log("分享Result = " + state);
        // The handler detaches itself, so only the first result after an enable is handled; the
        // next OnEnable subscribes again.
        ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
        if (state == ResponseState.Success)
        {
            if (onShardSuccessDelegate != null)
            {
                onShardSuccessDelegate();
            }
        }
        gObjCapture.SetActive(false);
    }

    public void SetPlayerName(string strName1, string strName2)
    {
        // For example, names "A" and "B" display as "A & B".
        labelPlayer.text = strName1 + " & " + strName2;
    }


    public void FullScreenCapture(Action<Texture2D> cb =null)
    {
        camUI = NGUITools.FindInParents<Camera>(transform);
        string fullPicPath = Path.Combine(Application.temporaryCachePath, "captureTest.png");

        Loading.ShowSimple(10f, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText("截全屏图失败", 2f, ToastMark.correct);
        });
        D.Log("开始截屏");
        UtilsEx.FullScreenCapture(camBg, fullPicPath, cam3D, null, false, (tex2d) =>
        {
            FullScreenCaptureCallBack(tex2d);
            D.Log("结束截屏");

            // cb is cleared after its first call, so a repeated completion does not invoke it
            // twice.
            if (cb != null)
            {
                cb(tex2d);
            }
            cb = null;

        });
    }

    private string picAllPath = string.Empty;
    private void FullScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        D.Log("get all screen capture finish");

        capTex.mainTexture = tex2D;
        gObjCapture.SetActive(true);

        // The dock is hidden and the crop is deferred by 0.1 s; PartScreenCaptureCallBack shows
        // the dock again. Invoke finds PartScreenCapture by its string name, so renaming that
        // method breaks this call. Outside the SDK, or with sharing off, no crop is made and the
        // dock is shown at once.
        if (EnvUtil.IsSdk() && GlobalConfig.IsShareOpen)
        {
            tranAnchorSdk.gameObject.SetActive(false);
            Invoke("PartScreenCapture", 0.1f);
        }
        else
        {
            tranAnchorSdk.gameObject.SetActive(true);
        }
    }

    

    public void PartScreenCapture()
    {
        camUI = NGUITools.FindInParents<Camera>(transform);

        UIRoot rootRegion = FindObjectOfType<UIRoot>();
        Rect pixelCamRect = UtilsEx.GetPixelRectOfWidget(rootRegion,capTex.width,capTex.height);
        picAllPath = Path.Combine(Application.temporaryCachePath, "sharePic.png");

        Loading.ShowSimple(10f, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText("截分享图失败", 2f, ToastMark.correct);
        }
        );

        UtilsEx.PartScreenCapture(camUI, pixelCamRect, picAllPath, null, null,true, PartScreenCaptureCallBack);
    }

    private void PartScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        tranAnchorSdk.gameObject.SetActive(true);

        ShareSdkConfigItem item = null;
        if (onShareConfigDelegate != null)
        {
            item = onShareConfigDelegate();
        }

        // With no config, the dock stays visible but keeps its previous item.
        if (item == null)
        {
            MsgBox.ShowDebug("没找到对应的分享配置");
            return;
        }
        item.picPath = picAllPath;
        shareSDK.item = item;

        // Under the SDK the dock stays up for sharing; elsewhere the saved path is toasted and the
        // panel closes.
        if (EnvUtil.IsSdk())
        {
            tranAnchorSdk.gameObject.SetActive(true);
        }
        else
        {
            Toast.MakeText(picAllPath, 2f, ToastMark.correct);
            gObjCapture.SetActive(false);
        }
    }
}
