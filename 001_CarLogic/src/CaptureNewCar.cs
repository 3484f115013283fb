/*
 * Builds a shareable new-car card and screenshots it. combineUI fills in the player name, server,
 * avatar and the first new car's name and rank icon, then calls ScreenCapture after a delay of 1.
 * ScreenCapture hides the side roots, shows the capture root and crops the card area into a
 * texture shown in capTex. OnFBShare takes a second crop using the parent camera and passes the
 * saved file to Facebook sharing; FBShareCall then closes the view and, on success, reports quest
 * progress. camUI and picAllPath are shared by these steps, and each capture overwrites them.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using CarRaceGlobal;
using CarLogic;

public class CaptureNewCar : MonoBehaviour
{
    public Camera camUI;
    public UITexture capTex;
    public GameObject gObjCapture;
    public GameObject showNewCar;

    public UITexture PlayerHead;
    public UILabel lblPlayerName;
    public UILabel lblPlayerServer;
    public UILabel lblCarName;
    public UISprite CarQuality;

    public GameObject rootleft;
    public GameObject rootright;
    public GameObject leftTopAnchor;

    /// <summary>
    /// Filled from SceneShowNewCar in initCarInfo; only index 0 is displayed.
    /// </summary>
    private List<int> carIds;

    public GameObject BtnFBShare;

    void Start()
    {
    }

    public void combineUI()
    {
        initPlayerInfo();
        initCarInfo();
        // Labels and icons are set first, so they are already on screen when the delayed capture
        // runs.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(ScreenCapture,1f);
    }

    public void initPlayerInfo()
    {
        lblPlayerName.text = Singleton<GlobalData>.Instance.PlayerInfo.PlayerName;
        lblPlayerServer.text = NetManager.GateWay.ServerName;

        AvatarUtil.GetAvatarTexture(Singleton<GlobalData>.Instance.PlayerInfo, PlayerHead);
    }

    public void initCarInfo()
    {
        // SceneShowNewCar.carIds must hold at least one id here; when several are listed, only the
        // first car is shown.
        carIds = SceneShowNewCar.carIds;

        // Only car_id is set on this CarVO before it goes to GetCarRankIconName and is asked for
        // CarName.
        CarVO vo = new CarVO();
        vo.car_id = carIds[0];

        string icon = GarageViewModel.Instance.GetCarRankIconName(vo);
        // Both widgets are optional; a missing reference just skips that part.
        if(CarQuality != null)
        {
            CarQuality.spriteName = icon;
            CarQuality.MakePixelPerfect();
        }


        if(lblCarName != null)
        {
            lblCarName.text = vo.CarName;
        }
    }
    /// <summary>
    /// 截图
    /// </summary>
    public void ScreenCapture()
    {
        // Hides rootleft and rootright (only when both are assigned) until OnCloseCaptureView
        // shows them again.
        dimissViewPoint(false);
        gObjCapture.SetActive(true);

        // Among objects tagged newCarCapture, the last active one supplies camUI; if none is
        // active, camUI keeps whatever it held before.
        GameObject[] gobjs = GameObject.FindGameObjectsWithTag("newCarCapture");
        foreach (GameObject item in gobjs)
        {
            if(GameObjectTools.GetActive(item))
            {
                camUI = item.GetComponent<Camera>();
            }
        }

        UIRoot rootRegion = FindObjectOfType<UIRoot>();
        // The crop rectangle is the capTex size mapped to screen pixels relative to the UI root.
        Rect pixelCamRect = UtilsEx.GetPixelRectOfWidget(rootRegion, capTex.width, capTex.height);
        D.Log("============= PartScreenCapture rect = " + pixelCamRect);
        // ScreenCapture and OnFBShare write to the same file name, so each capture replaces the
        // previous one.
        picAllPath = Path.Combine(Application.temporaryCachePath, UIFBLikeWindow.ScreenshotImageName);

        // This callback shows the CaptureFail toast; on success ScreenCaptureCallBack dismisses
        // the loader instead.
        Loading.ShowSimple(10f, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CaptureFail"), 2f, ToastMark.correct);
        });

        UtilsEx.PartScreenCapture(camUI, pixelCamRect, picAllPath, null, null, true, ScreenCaptureCallBack);
    }

    private string picAllPath = string.Empty;
    private void ScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        D.Log("======== get share capture finish");
        // The anchor and the share button appear only once the capture has finished, so sharing
        // can't start before the image exists.
        leftTopAnchor.SetActive(true);

        capTex.mainTexture = tex2D;

        BtnFBShare.SetActive(true);

    }

    /// <summary>
    /// Runs when the OnFBShare capture completes; the texture is not read here, because the file at
    /// picAllPath is what gets shared.
    /// </summary>
    private void ScreenCaptureCallBackTwice(Texture2D tex2D)
    {
        Loading.DismissSimple();

        gObjCapture.SetActive(true);
        FacebookFun.share(FBShareCall, picAllPath);
    }

    private void Update()
    {
        
    }
	
	
    /// <summary>
    /// Reverses the visibility changes made by ScreenCapture.
    /// </summary>
    public void OnCloseCaptureView()
    {
        gObjCapture.SetActive(false);
        dimissViewPoint(true);
    }

    private void dimissViewPoint(bool isDimiss)
    {
        if(rootleft != null && rootright !=null)
        {
            rootleft.SetActive(isDimiss);
            rootright.SetActive(isDimiss);
        }
    }
   
    public void OnFBShare()
    {
        // Unlike ScreenCapture, this uses the nearest camera above this object; if there is none,
        // no capture is started.
        camUI = transform.GetComponentInParent<Camera>();
        UIRoot rootRegion = FindObjectOfType<UIRoot>();
        Rect pixelCamRect = UtilsEx.GetPixelRectOfWidget(rootRegion, capTex.width, capTex.height);
        D.Log("============= PartScreenCapture rect = " + pixelCamRect);
        picAllPath = Path.Combine(Application.temporaryCachePath, 
            UIFBLikeWindow.ScreenshotImageName);

        Loading.ShowSimple(10f, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CaptureFail"), 2f, ToastMark.correct);
        }
        );
        if ((null != camUI))
            UtilsEx.PartScreenCapture(camUI, pixelCamRect, picAllPath, null, null, true, ScreenCaptureCallBackTwice);
    }

    /// <summary>
    /// ret1 is the share outcome; FBid is not read here.
    /// </summary>
    private void FBShareCall(bool ret1, string FBid)
    {
        OnCloseCaptureView();

        if(ret1)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue(Singleton<UIText>.Instance.GetTextValue("FaceBook_ShareSuccess")), 2f, ToastMark.correct);

            BaseId[] condList = 
            {
                BaseId.Facebook_Share
            };
            // A result of -1 means no quest condition matches Facebook sharing, so nothing is
            // reported.
            int condid = CondContainer.MatchCondId(condList);
            if (condid == -1) 
            {
                return;
        	}

            // Reports one unit of progress for the matched condition.
            QuestSend.RequestUpdate(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId, condid, 1);
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FaceBook_ShareFail"), 2f, ToastMark.correct);
        }
    }
}
