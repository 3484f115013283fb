/*
 * Runs the popup that moves shadow race recordings between the player and the server. It has
 * separate download, upload and save-local panels, and each Show method activates one of them.
 * Callers fill the public fields before calling a Show method: mapId, raceScore, raceRank,
 * raceData, and data for downloads. The Show method reads them to fill labels and to look up
 * shadow entries in the global MapRankData. Closing goes through OnButtonCloseClick, which
 * deactivates the popup and asks the sibling rank list view to refresh its shadow display.
 */
using CarRaceLogic;
using CarRaceGlobal;
using UnityEngine;
using Object = UnityEngine.Object;
public class MapChallengeRankShadowViewCtrl : UIBehaviour
{
    private UIEventCollections uiCollections;
    /// <summary>
    /// Read once when the component is created, so it holds whatever MapRankData the global
    /// singleton has at that moment.
    /// </summary>
    private MapRankData rankData = Singleton<CarRaceGlobal.GlobalData>.Instance.MapRankData;
    private UIScreenPlayTween _twScreen;
    private Transform _rootDownload;     // 下载界面
    private Transform _rootUpload;       // 上传界面        
    private Transform _rootSaveLocal;    // 保存界面

    private UILabel _lblRaceScore;
    private UILabel _lblShadowCount;
    private UIButton _btnSaveShadow;
    private UILabel _lblUpdateShadow;

    private GameObject _rootDownloadProgress;
    private UILabel _lblDonwloadUpdating;

    UILabel _lblDownloadMoney;
    UILabel _lblOtherRank;
    UILabel _lblOtherRankUnit;
    UILabel _lblOtherPlayerName;
    UILabel _lblShadowFileSize;
    UITable _tableLables;
    UIProgressBar _barDownload;
    UILabel _lblDownloadProgress;

    UILabel _lblMyScore;
    UILabel _lblMyDes;
    UILabel _lblMyRank;
    UILabel _lblMyRankUnit;
    UILabel _lblShowInfo;
    UIButton _btnUpload;          // 是否上传ai

    GameObject _rootUploadProgress;  // 显示进度
    UIProgressBar _barUpload;
    UILabel _lblUploadProgress;
    UILabel _lblUploadUpdating;      // 正在更新
    // 按钮
    private UIButton _btnClose;
    private MapChallengeRankViewCtrl _rootMainView;

    /// <summary>
    /// Another player's rank entry; ShowDownloadView reads its player id, rank index and name, so
    /// it must be set before that call.
    /// </summary>
    public RankItemVo data;

    public int mapId;
    public int raceScore;
    public int raceRank;
    /// <summary>
    /// Raw recording of the player's own race, uploaded by ShowUploadView when the server has no
    /// shadow for this map.
    /// </summary>
    public byte[] raceData;

    public override void OnInit()
    {
        uiCollections = gameObject.GetComponent<UIEventCollections>();
        _twScreen = gameObject.GetComponent<UIScreenPlayTween>();
        _rootDownload = uiCollections["DownloadView"].transform;
        _rootUpload = uiCollections["UploadView"].transform;
        _rootSaveLocal = uiCollections["SaveLocalView"].transform;

        _lblRaceScore = uiCollections.GetTargetComponent<UILabel>("LabelRaceScore");
        _lblShadowCount = uiCollections.GetTargetComponent<UILabel>("LabelShadowCount");
        _btnSaveShadow = uiCollections.GetTargetComponent<UIButton>("ButtonSaveShadow");
        _lblUpdateShadow = uiCollections.GetTargetComponent<UILabel>("LabelUpdateShadow");

        _rootDownloadProgress = uiCollections["DownloadProgress"];
        _lblDonwloadUpdating = uiCollections.GetTargetComponent<UILabel>("LabelDownloadUpdating");
        _lblDownloadMoney = uiCollections.GetTargetComponent<UILabel>("02LabelDownloadMoney");
        _lblOtherRank = uiCollections.GetTargetComponent<UILabel>("05LabelOtherPlayerRank");
        _lblOtherRankUnit = uiCollections.GetTargetComponent<UILabel>("06LabelOtherPlayerRankUnit");
        _lblOtherPlayerName = uiCollections.GetTargetComponent<UILabel>("07LabelOtherPlayerName");
        _lblShadowFileSize = uiCollections.GetTargetComponent<UILabel>("LabelFileSize");
        _tableLables = uiCollections.GetTargetComponent<UITable>("LableTable");
        _barDownload = uiCollections.GetTargetComponent<UIProgressBar>("BarDownloadProgress");
        _lblDownloadProgress = uiCollections.GetTargetComponent<UILabel>("LabelDownloadProgress");

        _lblMyScore = uiCollections.GetTargetComponent<UILabel>("LabelMyScore");
        _lblMyDes = uiCollections.GetTargetComponent<UILabel>("LabelMyDes");
        _lblMyRank = uiCollections.GetTargetComponent<UILabel>("LabelMyRank");
        _lblMyRankUnit = uiCollections.GetTargetComponent<UILabel>("LabelMyRankUnit");
        _lblShowInfo = uiCollections.GetTargetComponent<UILabel>("LabelShowInfo");

        _btnUpload = uiCollections.GetTargetComponent<UIButton>("ButtonUploadShadow");
        _rootUploadProgress = uiCollections["RootUploadProgress"];
        _barUpload = uiCollections.GetTargetComponent<UIProgressBar>("BarUpgradeProgress");
        _lblUploadProgress = uiCollections.GetTargetComponent<UILabel>("LabelProgress");
        _lblUploadUpdating = uiCollections.GetTargetComponent<UILabel>("LabelUploadUpdating");

        _btnClose = uiCollections.GetTargetComponent<UIButton>("ButtonClose");
        // Requires a sibling named MapChallengeRankListPrefab; OnButtonCloseClick calls it to
        // refresh the shadow display.
        _rootMainView = transform.parent.Find("MapChallengeRankListPrefab").GetComponent<MapChallengeRankViewCtrl>();
    }

    protected override void OnRegister()
    {

    }

    public override void OnRelease()
    {

    }

    //本地保存界面
    public void ShowSaveLocalView(System.Action _onSaveClick = null, System.Action _onCloseClick = null)
    {
    }


    public void ShowUploadView(System.Action _onUploadDoned = null, System.Action _onCloseClick = null)
    {
        Visable = true;
        _rootSaveLocal.gameObject.SetActive(false);
        _rootDownload.gameObject.SetActive(false);
        _rootUpload.gameObject.SetActive(true);

        _rootUploadProgress.gameObject.SetActive(false);
        _lblUploadUpdating.gameObject.SetActive(false);
        _btnUpload.gameObject.SetActive(true);

        // raceScore is handed over as milliseconds to the score formatter.
        _lblMyScore.text = RaceScoreData.GetScoreStringFromMSec(raceScore);
        _lblMyRank.text = raceRank.ToString();
        _lblMyRankUnit.text = GetRankUnit(raceRank);
        _lblMyDes.text = Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_NewTotalRankIs");

        int playerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        // Looks up the player's own shadow in the total ranking for this map; whether one exists
        // decides below if an upload is needed.
        ShadowFileInfo shadowFromServer = rankData.GetShadow(ShadowRankingType.Total, mapId, playerId);

        // With neither a local recording nor a server shadow there is nothing to mark active, so
        // the view closes at once.
        if (raceData == null && shadowFromServer == null)
        {
            /// 没有数据可上传
            Toast.MakeKeyText("MapChallengeRankShadowViewCtrl_ShadowFile_Miss");
            OnButtonCloseClick();
            return;
        }

        // Reaching here with no server shadow means raceData is not null, because of the check
        // above. The upload starts as soon as the view opens, before the button is pressed. A
        // non-success status sends a request that sets the shadow inactive.
        if (shadowFromServer == null)
        {
            // Server上无AI数据 上传此AI
            rankData.ServerShadowData.UploadShadow(ShadowRankingType.Total, mapId, raceScore, raceData, 
                null, (st) =>
                {
                    if (st != HttpStatus.Success)
                    {
                        RankSend.RequestShadowActive(mapId, false, null);
                    }
                });
        }

        // Pressing upload hooks OnShadowActiveOk and asks the server to mark the shadow active,
        // passing _onUploadDoned along. It then closes the popup straight away without waiting for
        // the reply.
        EventDelegate.Callback uploadClick = () =>
        {
            // AI设为有效
            Rank_Action.Instance.onShadowActiveOk = OnShadowActiveOk;
            RankSend.RequestShadowActive(mapId, true, _onUploadDoned);
            OnButtonCloseClick();
        };
        SetButtonClick(_btnUpload, null);
        AddButtonClick(_btnUpload, uploadClick);

        UIEventListener closeListener = UIEventListener.Get(_btnClose.gameObject);
        // Assigning onClick replaces the handler from any earlier Show call, so close runs only
        // the latest callback; ShowDownloadView rebinds it without one.
        closeListener.onClick = delegate(GameObject target)
        {
            OnButtonCloseClick();
            if (_onCloseClick != null)
            {
                _onCloseClick.Invoke();
            }
        };
    }

    //下载界面
    public void ShowDownloadView()
    {
        ShadowStateType state = rankData.GetShadowState(ShadowRankingType.Total, mapId, data.rankPlayerId);
        bool isNew = false;

        // File size in bytes, turned into a kilobyte label by GetFileSizeString.
        int fileSize = rankData.GetShadowFileSize(ShadowRankingType.Total, mapId, data.rankPlayerId);

        Visable = true;
        _rootSaveLocal.gameObject.SetActive(false);
        _rootUpload.gameObject.SetActive(false);
        _rootDownload.gameObject.SetActive(true);

        // isNew is false at this point, so the update-shadow label stays hidden.
        _lblUpdateShadow.gameObject.SetActive(isNew);
        _rootDownloadProgress.SetActive(false);
        _lblDonwloadUpdating.gameObject.SetActive(false);

        //获取对方数据
        _lblOtherRank.text = data.rankIndex.ToString();
        _lblOtherRankUnit.text = GetRankUnit(data.rankIndex);
        _lblOtherPlayerName.text = data.rankPlayerName;
        _lblShadowFileSize.text = GetFileSizeString(fileSize);
        ShadowFileInfo aiInfo = rankData.GetShadow(ShadowRankingType.Total, mapId, data.rankPlayerId);
        // The coin cost comes from the server shadow entry; when none is found, the label shows 1.
        if (aiInfo != null)
        {
            _lblDownloadMoney.text = aiInfo.coinCount.ToString();
        }
        else
        {
            _lblDownloadMoney.text = "1";
        }

        // Requests a re-layout of the label table after the label texts change.
        _tableLables.repositionNow = true;

        UIEventListener closeListener = UIEventListener.Get(_btnClose.gameObject);
        closeListener.onClick = delegate(GameObject target)
        {
            OnButtonCloseClick();
        };
    }

    // 根据名次返回l相应的后缀名
    private string GetRankUnit(int rank)
    {
        // Only exact ranks 1, 2 and 3 get st, nd and rd; every other value, such as 0, 11 or 22,
        // gets th.
        string str = string.Empty;
        if (rank ==1)
        {
            str = "st";
        }
        else if (rank == 2)
        {
            str = "nd";
        }
        else if (rank == 3)
        {
            str = "rd";
        }
        else
        {
            str = "th";
        }
        return str;
    }

    // 根据文件大小
    private string GetFileSizeString(int fileSize)
    {
        string str = string.Empty;
        float size = 0;
        // Sizes above 1048576 bytes log an error and return an empty string; exactly 1048576 still
        // passes and shows as 1024.00KB.
        if (fileSize > 1024 * 1024)
        {
            D.LogError("AI 文件大小出错");
            return "";
        }
        size = fileSize / 1024f;
        // A zero size shows nothing; otherwise bytes become kilobytes with two decimals, so 2560
        // gives 2.50KB.
        if (size == 0)
        {
            return "";
        }
        str = size.ToString("f2") + "KB";
        return str;
    }

    // 服务器端返回 AI数据有效的消息
    private void OnShadowActiveOk(int ret)
    {
        // Clears its own hook, so the handler runs for one reply only.
        Rank_Action.Instance.onShadowActiveOk = null;
    }
    
    private void OnButtonCloseClick()
    {
        // Hides by deactivating the game object directly instead of going through Visable, then
        // has the main list view refresh its shadow state.
        gameObject.SetActive(false);
        _rootMainView.UpdateShadowUI();
    }
}
