/*
 * Builds a share card for the championship result and captures it for social sharing. Init fills
 * in the player name, server, avatar, final rank and reward list. OnEnable creates or reuses the
 * share dock and hooks its click and result events, and OnDisable unhooks them. FullSreenCapture
 * saves the card area to a temp file and shows it, and its callback schedules PartScreenCapture.
 * The PartScreenCapture callback picks the share config for the rank and passes it, with the saved
 * path, to the dock. Each capture shows a loading overlay that reports failure after 10 seconds.
 */
using UnityEngine;
using CarRaceGlobal;
/// <summary>
/// 冠军赛分享预览视图
/// </summary>
public class ChampionshipCaptureView : MonoBehaviour
{
    public Transform tranAnchorSdk;



    public Camera camUI;

    public UITexture capTex;
    private UIShareSdkDock shareSDK;
    public GameObject gObjCapture;

    [Space(10.0f)]
    public UILabel lblPlayerName;
    public UILabel lblPlayerServer;

    public UILabel lblRank;// 名次

    public UITexture texHead;


    /// <summary>
    /// 分享物品奖励
    /// </summary>
    public UIRepeat tableReward;

    /// <summary>
    /// Each capture overwrites this path, so the part capture's file is the one given to the share
    /// config.
    /// </summary>
    private string picAllPath = string.Empty;
    public void Init()
    {
        lblPlayerName.text = GlobalData.Instance.PlayerInfo.PlayerName;
        lblPlayerServer.text = NetManager.GateWay.ServerName;

        AvatarUtil.GetAvatarTexture(GlobalData.Instance.PlayerInfo, texHead, true, false);

        lblRank.text = ChampionShipData.Data.gameOverRank.ToString();

        // 更新物品奖励
        var items = ChampionShipData.Data.ShareItems;
        // Each row the repeat reaches is filled from ShareItems at that index.
        tableReward.OnReachCallBack = delegate(GameObject target, int index)
        {
            ItemNetVo vo = items[index]; ;
            UIItem uiItem = target.GetComponent<UIItem>();
            uiItem.TemplateId = vo.id;
            uiItem.TemplateCount = vo.count;
            uiItem.TemplateIcon = null;
        };
        tableReward.Count = items.Count;
    }

    void Update()
    {

    }

    public void OnEnable()
    {
        if (GlobalConfig.IsShareOpen)
        {
            if (shareSDK == null)
            {
                // The dock arrives through the callback, so the handlers are hooked there rather
                // than right after Create.
                UIShareSdkDock.Create(null, tranAnchorSdk, 
                    shareSDK =>
                    {
                        this.shareSDK = shareSDK;
                        // Removing before adding keeps a single subscription when OnEnable runs
                        // more than once.
                        shareSDK.actionWeChat -= OnShareClick;
                        shareSDK.actionWeChat += OnShareClick;
                        ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
                        ShareSdkInterface.Instance.ssdk.shareHandler += OnShareResultHandler;
                    }
                );
            }
            else
            {
                shareSDK.actionWeChat -= OnShareClick;
                shareSDK.actionWeChat += OnShareClick;
                ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
                ShareSdkInterface.Instance.ssdk.shareHandler += OnShareResultHandler;
            }
        }
    }

    public void OnDisable()
    {
        // Unhooked even when the dock was never created, since OnEnable may have hooked it.
        ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
        if(shareSDK!=null)
        {
            shareSDK.actionWeChat -= OnShareClick;
        }
    }

    void OnShareClick()
    {
        D.Log("===== Champtionship WeChat share click");
    }

    void OnShareResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, System.Collections.Hashtable result)
    {
        D.Log("分享Result = " + state);
        // The handler removes itself after the first result. A later share reports only if
        // OnEnable has hooked it again.
        ShareSdkInterface.Instance.ssdk.shareHandler -= OnShareResultHandler;
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            Toast.MakeText("分享成功", 2.0f, ToastMark.correct);
        }
        else
        {
            Toast.MakeText("分享失败", 2.0f, ToastMark.correct);
        }

        gObjCapture.SetActive(false);
    }

    /// <summary>
    /// 右边上中下都截屏 用给朋友看
    /// </summary>
    public void FullSreenCapture()
    {
        UIRoot root = FindObjectOfType<UIRoot>();
        // Converts the capture texture's size under the UIRoot into a screen pixel rect for the
        // camera grab.
        Rect pixRect = UtilsEx.GetPixelRectOfWidget(root, capTex.width, capTex.height);

        D.Log("============= PartScreenCapture rect = " + pixRect);

        picAllPath = PathExtensions.Combine(Application.temporaryCachePath, "champtionShipFull.png");
        // The overlay times out after 10 seconds and shows CaptureFail. A successful capture
        // dismisses it in the callback first.
        Loading.ShowSimple(10.0f, false, () =>
        {
            Loading.DismissSimple();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CaptureFail"), 2.0f);
        });
        UtilsEx.PartScreenCapture(camUI, pixRect, picAllPath, null, null, true, FullScreenCaptureCallBack);
    }

    /// <summary>
    /// 右边上中下都截屏 用给朋友看
    /// </summary>
    private void FullScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        D.Log("============== get all screen capture finish");
        capTex.mainTexture = tex2D;
        gObjCapture.SetActive(true);
        // In an SDK build with sharing on, the dock is hidden for the next capture. Otherwise it
        // stays visible.
        if (EnvUtil.IsSdk()&&GlobalConfig.IsShareOpen)
        {
            tranAnchorSdk.gameObject.SetActive(false);
        }
        else
        {
            tranAnchorSdk.gameObject.SetActive(true);
        }

        // PartScreenCapture is scheduled here once on every path.
        Invoke("PartScreenCapture", 0.1f);
    }


    /// <summary>
    /// 只截中间
    /// </summary>
    public void PartScreenCapture()
    {
        gObjCapture.SetActive(true);
        UIRoot root = FindObjectOfType<UIRoot>();
        Rect pixRect = UtilsEx.GetPixelRectOfWidget(root, capTex.width, capTex.height);

        D.Log("============= PartScreenCapture rect = " + pixRect);
        
        picAllPath = PathExtensions.Combine(Application.temporaryCachePath, "champtionShipPart.png");
        Loading.ShowSimple(10.0f, false , () =>
        {
            Loading.DismissSimple();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CaptureFail"), 2.0f);
        });
        UtilsEx.PartScreenCapture(camUI, pixRect, picAllPath, null, null, true, PartScreenCaptureCallBack);
    }

    /// <summary>
    /// 只截中间
    /// </summary>
    private void PartScreenCaptureCallBack(Texture2D tex2D)
    {
        Loading.DismissSimple();
        D.Log("======== get share capture finish");
        tranAnchorSdk.gameObject.SetActive(true);

        var rank = ChampionShipData.Data.gameOverRank;
        // Takes the first Capture-type row whose carId is at or below the rank and whose carName,
        // parsed as a number, is at or above it. For example, rank 3 matches carId 1 and carName
        // "3". First() throws if no row matches.
        var cfg = TableReader.GetInfos<ShareSdkConfigItem>((info) => { return info.type == ShareType.Capture && rank >= info.carId && rank <= int.Parse(info.carName); }).First();
        cfg.picPath = picAllPath;
        // shareSDK is null if sharing is off or the dock was not yet created, and the item is then
        // not set.
        if (shareSDK != null)
        {
            shareSDK.item = cfg;
        }

        // SDK builds show the dock for sharing. Other builds only show the saved file path in a
        // toast.
        if (EnvUtil.IsSdk())
        {
            tranAnchorSdk.gameObject.SetActive(true);
        }
        else
        {
            Toast.MakeText(picAllPath, 2.0f);
        }
    }

    /// <summary>
    /// 关闭截屏界面
    /// </summary>
    public void OnCloseCaptureView()
    {
        gObjCapture.gameObject.SetActive(false);
    }
}
