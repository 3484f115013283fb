/*
 * Shows a shareable race-result card and shares a screenshot of it to Facebook. ScreenCapture
 * activates the card and fills in the map icon, name and star count, this round's time and the
 * player's name, server and avatar. It then hides the score widgets and the share button so they
 * don't appear in the picture. OnFBShare captures a region the size of capTex into a
 * temporary-cache file, and ScreenCaptureCallBack passes that file to FacebookFun.share.
 * FBShareCall closes the card, which restores the hidden widgets, and on success sends one unit of
 * quest progress.
 */
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;

public class CaptureMapRaceResult : MonoBehaviour
{
    private List<MapInfo> mapList = new List<MapInfo>();
    public GameObject gobjSelf;
    public Camera camUI;
    public UITexture capTex;
    public GameObject leftTopAnchor;
    public GameObject gobjEftScoreTitle;
    public GameObject gobjThisRaceScore;
    public GameObject gobjTodayBestScore;
    public GameObject gobjBtnShare;
    /// <summary>
    /// Set in OnFBShare and read in ScreenCaptureCallBack once the capture finishes.
    /// </summary>
    private string picAllPath = string.Empty;
    public UITexture map;
    public UILabel mapName;
    public UIStars _starLevel;
    private IScoreData scoreData;
    private RaceScoreData raceData;
    public UILabel playerScore;


    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void initMapInfo()
    {
        mapList = MapConfig.GetMap(MapLevel.AllLevel, false);
        int mapId = MapRankData.s_SelectedMapId;
        // A selected id of -1 means no map was chosen, so the first map of the full list is used;
        // if the list is empty, mapList[0] throws.
        if (MapRankData.s_SelectedMapId == -1)
        {
            mapId = mapList[0].mapId;
        }
        MapInfo MapInfo = MapConfig.Config[mapId];
        // mapId is passed as the extra argument and comes back as extra in the load callback.
        Singleton<ResourcesManager>.Instance.CreatBase(Utils.GetIconPath(MapInfo.mapIcon), MapInfo.mapIcon, (bg, extra) =>
        {
            // Unity's overloaded equality makes this true once the component has been destroyed,
            // so the loaded resource is released and the texture is not assigned.
            if (this == null)
            {
                bg.OnDestory(0f);
                return;
            }
            int iconid = (int)extra;
            if (map != null)
            {
                map.mainTexture = (bg.BaseLoadObject) as Texture;
            }

        }, mapId, true);
        if (mapName != null)
        {
            mapName.text = MapInfo.mapName;
        }
        if (_starLevel != null)
        {
            _starLevel.Count = MapInfo.mapStar;
        }
    }

    private void ScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        FacebookFun.share(new System.Action<bool, string>(FBShareCall), picAllPath);
    }

    public void initPlayerScore()
    {
        int hour = 0;
        int minute = 0;
        int ms = 0;
        raceData = Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData;
        scoreData = raceData.MapScoreData;
        // The three ref values are filled from this round's score and then formatted with two
        // digits each; for example 1, 5 and 7 become "01:05:07".
        Singleton<ChampionRaceUtily>.Instance.ConvertMsToMinSecMs(scoreData.this_round_score, ref hour, ref minute, ref ms);
        playerScore.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, ms);
    }

    public void initPlayerInfo()
    {
        // Uses lblPlayerName, lblPlayerServer and PlayerHead, which are declared at the end of the
        // class.
        lblPlayerName.text = GlobalData.Instance.PlayerInfo.PlayerName;
        lblPlayerServer.text = NetManager.GateWay.ServerName;
        AvatarUtil.GetAvatarTexture(GlobalData.Instance.PlayerInfo, PlayerHead);
    }


    public void ScreenCapture()
    {
        gobjSelf.SetActive(true);
        initMapInfo();
        initPlayerScore();
        initPlayerInfo();
        // Hides the score widgets and the share button after the card is filled, so they are not
        // in the screenshot.
        dimissViewPoint(false);
    }

    private void dimissViewPoint(bool isDimiss)
    {
        // All four objects must be assigned, or none of them is toggled.
        if (gobjEftScoreTitle && gobjThisRaceScore && gobjTodayBestScore && gobjBtnShare)
        {
            gobjEftScoreTitle.SetActive(isDimiss);
            gobjThisRaceScore.SetActive(isDimiss);
            gobjTodayBestScore.SetActive(isDimiss);
            gobjBtnShare.SetActive(isDimiss);
        }
    }

    public void OnCloseCaptureView()
    {
        gobjSelf.gameObject.SetActive(false);
        dimissViewPoint(true);
    }

    public void OnFBShare()
    {
        camUI = transform.GetComponentInParent<Camera>();
        UIRoot uiroot = GameObject.FindObjectOfType<UIRoot>();
        // Unlike the scene capture view, the rectangle here is sized by capTex.
        Rect capRect = UtilsEx.GetPixelRectOfWidget(uiroot, capTex.width, capTex.height);
        D.Log("============= PartScreenCapture rect = " + capRect);
        picAllPath = PathExtensions.Combine(Application.temporaryCachePath, UIFBLikeWindow.ScreenshotImageName);
        Loading.ShowSimple(10, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CaptureFail"), 2f, ToastMark.correct);
        }
        );
        UtilsEx.PartScreenCapture(camUI, capRect, picAllPath, null, null, true,
        ScreenCaptureCallBack);
    }

    private void FBShareCall(bool ret1, string FBid)
    {
        // Closing first restores the hidden widgets whatever the share result.
        OnCloseCaptureView();
        if (ret1 == true)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FaceBook_ShareSuccess"), 2f, ToastMark.correct);
            gobjSelf.SetActive(false); //关闭FB界面
            //分享赛车 完成任务
            BaseId[] baseId = { BaseId.Facebook_Share, };
            int questId = CondContainer.MatchCondId(baseId);
            // No quest matching the share condition gives -1, and no update is sent.
            if (questId == -1) { return; }
            QuestSend.RequestUpdate(CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId, questId, 1);

        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FaceBook_ShareFail"), 2f, ToastMark.correct);
        }

    }

    public UILabel lblPlayerName;
    public UILabel lblPlayerServer;
    public UITexture PlayerHead;
}
