/*
 * New-car version of the capture-and-share panel, filled in through SetPlayerName and SetCarInfo.
 * FullScreenCapture renders the background and 3D cameras into capTex. Under the SDK with sharing
 * enabled, it then crops the card from the UI camera into sharePic.png and attaches that file to a
 * fixed capture share config. Handlers are subscribed in OnEnable and removed in OnDisable, and a
 * successful share records an analytics event. Close deactivates the object, which in turn runs
 * OnDisable.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using cn.sharesdk.unity3d;
using CarRaceGlobal;

public class CaptureViewCtrlNewCar : MonoBehaviour
{
    public Camera camUI;
    public Camera camBg;
    public Camera cam3D;
    public UITexture capTex;
    public GameObject gObjCapture;
    public UILabel labelServer;
    public UILabel labelPlayer;
    public Transform tranAnchorSdk;
    public UITexture headIcon;
    public UILabel labelCarName;
    public UISprite CarSprite;

    private UIShareSdkDock shareSDK;


    private void Awake()
    {
        // Resolved once here; PartScreenCapture uses it without looking it up again.
        camUI = transform.GetComponentInParent<Camera>();
    }

    void OnDisable()
    {
        // Detaching a handler that was never attached does nothing, so this runs even before the
        // dock callback has fired.
        ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;

        if (shareSDK != null)
            shareSDK.actionWeChat -= OnShareClick;
    }

    void OnEnable()
    {
        if (this.shareSDK == null)
        {
            // The dock arrives through a callback, so the subscriptions in this branch wait until
            // it exists.
            UIShareSdkDock.Create(null, tranAnchorSdk, shareSDK =>
            {
                this.shareSDK = shareSDK;
                // Removing before adding keeps exactly one subscription across repeated enables.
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

    /// <summary>
    /// Only logs; no owner hook is called on click.
    /// </summary>
    private void OnShareClick()
    {
        D.Log("===== lover capture WeChat share click");
    }

    private void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Self-detaching, so only the first result after each enable is handled.
        ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
        if (state == ResponseState.Success)
        {
            // Only a Success result records the share event; every result hides the capture root.
            DataAmbush.OnEvent(AmbushEvent.shareFromCarGetSuccess);
        }
        gObjCapture.SetActive(false);
    }

    public void SetPlayerName(string strName1, int playerId, string avatar, SexType Sex)
    {
        labelPlayer.text = strName1;
        // Loads the avatar into headIcon from the player id, avatar string and sex.
        AvatarUtil.GetAvatarTexture(playerId, avatar, Sex,headIcon);
    }

    public void SetCarInfo(string carName, string carSprite)
    {
        labelCarName.text = carName;
        CarSprite.spriteName = carSprite;
    }

    public void FullScreenCapture()
    {
        string fullPicPath = Path.Combine(Application.temporaryCachePath, "captureTest.png");

        Loading.ShowSimple(10f, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText("截全屏图失败", 2f, ToastMark.correct);
        });

        // Completion goes straight to FullScreenCaptureCallBack; callers can't pass their own
        // callback.
        UtilsEx.FullScreenCapture(camBg, fullPicPath, cam3D, null, false, FullScreenCaptureCallBack);
    }

    private string picAllPath = string.Empty;
    private void FullScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        D.Log("============== get all screen capture finish");

        capTex.mainTexture = tex2D;
        gObjCapture.SetActive(true);

        if (EnvUtil.IsSdk() && GlobalConfig.IsShareOpen)
        {
            // The dock is hidden before the crop and shown again in PartScreenCaptureCallBack.
            // Invoke finds PartScreenCapture by its string name, so a rename breaks this call.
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
        UIRoot rootRegion = FindObjectOfType<UIRoot>();
        // The crop is the capTex size mapped to screen pixels relative to the UI root.
        Rect pixelCamRect = UtilsEx.GetPixelRectOfWidget(rootRegion, capTex.width, capTex.height);
        D.Log("============= PartScreenCapture rect = " + pixelCamRect);
        picAllPath = Path.Combine(Application.temporaryCachePath, "sharePic.png");

        // This callback only dismisses the loader and shows the share-capture failure toast; a
        // successful crop dismisses it in PartScreenCaptureCallBack.
        Loading.ShowSimple(10f, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText("截分享图失败", 2f, ToastMark.correct);
        }
        );

        UtilsEx.PartScreenCapture(camUI, pixelCamRect, picAllPath, null, null, true, PartScreenCaptureCallBack);
    }

    private void PartScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        D.Log("======== get share capture finish");
        tranAnchorSdk.gameObject.SetActive(true);

        // Takes the first config row with type Capture and Id 47, instead of asking an owner
        // delegate for one.
        ShareSdkConfigItem item = TableReader.GetInfos<ShareSdkConfigItem>(info => info.type == ShareType.Capture && info.Id == 47).First();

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
    public void Close()
    {
        // Deactivating runs OnDisable, which removes the share handlers.
        gameObject.SetActive(false);
    }

}
