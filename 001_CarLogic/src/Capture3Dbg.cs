/*
 * Fills in the player's name, server and avatar, then runs a capture-and-share flow. ScreenCapture
 * opens the capture view and hides the surrounding panels and the top widget so they stay out of
 * the picture. OnFBShare captures a screen region the size of textureCapture into a file in the
 * temporary cache and passes it to FacebookFun.share. FBShareCall then restores the hidden UI and,
 * on a successful share, reports quest progress. picAllPath carries the file path from OnFBShare
 * to the share callback.
 */
using UnityEngine;

public class Capture3Dbg : MonoBehaviour
{
    public Camera camUI;
    public UITexture capTex;

    public GameObject gObjCapture;
    public UITexture textureCapture;
    public UIButton buttonShare1;
    public GameObject gObjBg;
    public GameObject gObjSourceBook;
    public GameObject gObjRootRight;
    public GameObject gObjRootLeft;
    public GameObject gObjDetailViewAnchor;
    public GameObject gObjSourceBookAnchor;
    public UILabel PlayerName;
    public UILabel PlayerSever;
    public UITexture PlayerHead;
    /// <summary>
    /// Written by OnFBShare and read later in FBShare, so the share always uses the path of the
    /// most recent capture.
    /// </summary>
    private string picAllPath = string.Empty;
    private void Start()
    {
        PlayerName.text = CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerName;
        PlayerSever.text = NetManager.GateWay.ServerName;
        AvatarUtil.GetAvatarTexture(CarRaceGlobal.GlobalData.Instance.PlayerInfo, PlayerHead);

    }

    private void Update()
    {

    }


    public void ScreenCapture()
    {
        gObjCapture.SetActive(true);
        // Passing false hides the background panels and the top widget while the capture view is
        // open; OnCloseCaptureView passes true to bring them back.
        dimissViewPoint(false);

    }

    void EnterViewFinsh(bool ret, string msg)
    {
    }

    private void dimissViewPoint(bool isDimiss)
    {
        // If any of the six objects is unassigned, nothing is toggled, and that includes the top
        // widget's visibility.
        if (gObjBg && gObjSourceBook && gObjRootRight && gObjRootLeft && gObjDetailViewAnchor && gObjSourceBookAnchor)
        {
            gObjBg.SetActive(isDimiss);
            gObjSourceBook.SetActive(isDimiss);
            gObjRootRight.SetActive(isDimiss);
            gObjRootLeft.SetActive(isDimiss);
            gObjDetailViewAnchor.SetActive(isDimiss);
            gObjSourceBookAnchor.SetActive(isDimiss);

            UITopWidget.Current.Visable = isDimiss;
        }
    }

    /// <summary>
    /// 关闭屏幕截图界面
    /// </summary>
    public void OnCloseCaptureView()
    {
        gObjCapture.gameObject.SetActive(false);
        dimissViewPoint(true);
    }

    /// <summary>
    /// 分享FB界面，在界面关闭状态下截屏，效果更好。
    /// </summary>
    public void OnFBShare()
    {
        // The camera is looked up again from the parents on every share, replacing whatever was
        // set in the Inspector.
        camUI = transform.GetComponentInParent<Camera>();
        UIRoot uiroot = GameObject.FindObjectOfType<UIRoot>();      
        // The capture rectangle comes from textureCapture's width and height, measured against the
        // scene's UIRoot.
        Rect capRect = UtilsEx.GetPixelRectOfWidget(uiroot, textureCapture.width, textureCapture.height);
        D.Log("============= PartScreenCapture rect = " + capRect);
        picAllPath = PathExtensions.Combine(Application.temporaryCachePath, UIFBLikeWindow.ScreenshotImageName);
        // The lambda given to the loader dismisses it and shows the CaptureFail toast; on success
        // the loader is dismissed in FBShare instead.
        Loading.ShowSimple(10, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CaptureFail"), 2f, ToastMark.correct);
        }
            );
        UtilsEx.PartScreenCapture(camUI, capRect, picAllPath, null, null, true,
           FBShare);
    }

    void FBShare(Texture2D tex2D)
    {
        Loading.DismissSimple();
        // Shares the file written to picAllPath, not the texture passed in.
        FacebookFun.share(new System.Action<bool, string>(FBShareCall), picAllPath);
    }

    void FBShareCall(bool ret1, string FBid)
    {
        // The view is closed before the result is checked, so the hidden UI comes back whether the
        // share succeeded or failed.
        OnCloseCaptureView();
        if (ret1 == true)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FaceBook_ShareSuccess"), 2f, ToastMark.correct);
            //分享赛车 完成任务
            BaseId[] baseId = { BaseId.Facebook_Share, };
            int questId = CondContainer.MatchCondId(baseId);
            // A result of -1 means no quest matches the Facebook-share condition, so no update is
            // sent.
            if (questId == -1) { return; }
            // Reports one unit of progress for the matched quest on behalf of the local player.
            QuestSend.RequestUpdate(CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId, questId, 1);

        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FaceBook_ShareFail"), 2f, ToastMark.correct);
        }
    }
}
