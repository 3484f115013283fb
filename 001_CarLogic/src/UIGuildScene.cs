/*
 * Guild hall controller that switches between the with-guild and without-guild layouts and opens
 * or closes each guild sub-panel on request. Awake publishes the object as the static Instance,
 * which panels such as the requirements panel use to borrow the shared background box, and
 * subscribes to removal from the guild. OnDestroy undoes that and clears message boxes and model
 * data. On enable, the player's guild state picks the layout: with no guild the ranking panel is
 * shown, and with a guild fresh guild info is requested and the navigation bar is routed to the
 * current scene's sub id. Shop and mileage panels are loaded on first open and cached afterwards.
 */
using CarRaceGlobal;
using UnityEngine;

/// <summary>
/// 公会大厅脚本
/// </summary>
public class UIGuildScene : MonoBehaviour {
    public GameObject GoRootHasGuild;
    public GameObject GoRootHasNotGuild;

    public UIGuildInfo GuildInfo;               // 公会详情
    public UIGuildGrowth GuildGrowth;             // 公会成长
    public UIGuildCreateAndModify GuildCreate;           // 公会创建
    public UIGuildRanking GuildRanking;          // 公会排名界面
    public UIGuildManage GuildManager;           // 公会管理
    public UIGuildHelp GuildHelp;              // 公会帮助
    public UIGuildShop GuildShop;              // 公会商店
    public UIGuildMileage GuildMileage;           // 公会里程
    public UIGuildHistory GuildHistory;           // 公会战绩
    public UIGuildDetail GuildDetail;            // 公会明细

    public UIGuildNavigationBar NavigationBar;      // 底部导航条
    public Transform GuildBgMsgbox; //点击空白处关闭MsgBox按钮
    public GameObject GuildBg; //点击空白处关闭MsgBox按钮 

    public static UIGuildScene Instance;

    void Awake() {
        Instance = this;

        // The handler is removed before being added, so a second Awake does not double it.
        GuildModel.Instance.OnBeRemovedByGuild -= BeRemoveByGuild;
        GuildModel.Instance.OnBeRemovedByGuild += BeRemoveByGuild;

        GuildDefine.PauseGoToGuildRank("车队", string.Empty);
        GuildBg.SetActive(true);
    }

    void OnDestroy() {
        GuildModel.Instance.OnBeRemovedByGuild -= BeRemoveByGuild;
        GuildDefine.ResumeGoToGuildRank("车队");

        Singleton<MsgBox>.Instance.ClearAll();
        GuildModel.Instance.Clear();
    }

    /// <summary>
    /// 生成GuildBgMsgbox
    /// </summary>
    /// <param name="parent"></param>
    public void GenerateBgMsgbox(Transform parent) {
        // Only one box object exists, and reparenting moves it to the new panel, so it belongs to
        // whichever panel called last.
        GuildBgMsgbox.parent = parent;
        GuildBgMsgbox.localPosition = Vector3.zero;
        GuildBgMsgbox.localScale = Vector3.one;
        GuildBgMsgbox.gameObject.SetActive(true);
    }

    public void HideBgMsgbox() {
        GuildBgMsgbox.gameObject.SetActive(false);
    }

    /// <summary>
    /// The removed guild id is ignored; any removal sends the player back to the no-guild layout.
    /// </summary>
    void BeRemoveByGuild(int guildId) {
        ResetSceneNoGuild();
    }
    //回到没有公会的场景
    public void ResetSceneNoGuild() {
        // Pops every scene above the guild scene, then replaces it with the ranking sub id.
        Singleton<SceneManager>.Instance.PopSceneUntil(lhs => lhs.Id == SceneId.Guild);
        Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Guild, (int)GuildSubId.RANKING, true);
    }
    //回到有公会的场景
    public void ResetSceneGuild() {
        Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Guild, (int)GuildSubId.INFO, true);
    }

    void OnEnable() {
        bool had = GuildDefine.HadGuild();
        GoRootHasGuild.SetActive(had);
        GoRootHasNotGuild.SetActive(!had);
        if (had == false) {
            (GuildRanking as UnityEngine.Component).gameObject.SetActive(true);
        }else{
            GuildSendData.GetGuildInfoById(Singleton<GlobalData>.Instance.PlayerInfo.GuildID);

            // The sub id stored with the current scene decides which tab the navigation bar opens.
            GuildSubId subId = (GuildSubId)Singleton<SceneManager>.Instance.CurrentScene.subId;
            NavigationBar.OnClick(subId);
        }
    }

    public void OpenGuildHelp(){
        GuildHelp.Show();
    }
    public void CloseGuildHelp(){
        GuildHelp.Hide();
    }

    public void OpenGuildRanking() {
        GuildRanking.gameObject.SetActive(true);
    }

    public void CloseGuildRanking() {
        GuildRanking.gameObject.SetActive(false);
    }

    void OpenGuildInfo(UIGuildInfo.Type type, GuildVO guildVo, System.Action onCloseClick) {
        GuildInfo.Show(type, guildVo, onCloseClick);
    }

    public void OpenMyGuildInfo(System.Action onCloseClick = null) {
        // Closed first when it is already open, so Show runs again with the player's own guild
        // data.
        if (GuildInfo.gameObject.activeSelf) {
            CloseGuildInfo();
        }

        GuildVO guildVo = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
        OpenGuildInfo(UIGuildInfo.Type.MY_GUILD, guildVo, onCloseClick);
    }

    public void OpenOthersGuildInfo(GuildVO vo, System.Action onCloseClick = null) {
        OpenGuildInfo(UIGuildInfo.Type.OTHERS_GUILD, vo, onCloseClick);
    }

    public void CloseGuildInfo() {
        GuildInfo.gameObject.SetActive(false);
    }

    public void OpenGuildCreate() {
        GuildCreate.Show(UIGuildCreateAndModify.Type.CREATE, null, null);
    }

    public void CloseGuildCreate() {
        GuildCreate.gameObject.SetActive(false);
    }
    /// <summary>
    /// Create and modify share one panel, told apart by the Type passed to Show.
    /// </summary>
    public void OpenGuildModify(GuildVO vo, System.Action<GuildVO> onModifyCallback) {
        GuildCreate.Show(UIGuildCreateAndModify.Type.MODIFY, vo, onModifyCallback);
    }

    public void CloseGuildModify() {
        GuildCreate.gameObject.SetActive(false);
    }

    public void OpenGuildUpgrad() {
        GuildGrowth.Visable = true;
    }

    public void CloseGuildUpgrad() {
        GuildGrowth.Visable = false;
    }

    public void OpenGuildShop() {
        // The shop is loaded on first use. The first callback parents the created object under
        // this scene and caches its component, and the second pops the current scene. Later calls
        // only reactivate the cached panel.
        if (GuildShop == null) {
            UIGuildShop.Show(delegate(GameObject go) {
                go.transform.parent = this.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                GuildShop = go.GetComponent<UIGuildShop>();
            }, delegate() {
                Singleton<SceneManager>.Instance.PopScene();
            });
        } else {
            GuildShop.gameObject.SetActive(true);
        }
    }

    public void CloseGuildMileage() {
        // The null check is needed because the mileage panel exists only after its first open.
        if (GuildMileage != null) {
            GuildMileage.gameObject.SetActive(false);
        }
    }
    public void OpenGuildMileage() {
        if (GuildMileage == null) {
            UIGuildMileage.Show(delegate(GameObject go) {
                go.transform.parent = this.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                GuildMileage = go.GetComponent<UIGuildMileage>();
            }, delegate() {
                Singleton<SceneManager>.Instance.PopScene();
            });
        } else {
            GuildMileage.gameObject.SetActive(true);
        }
    }

    public void CloseGuildShop() {
        // The null check is needed because the shop exists only after OpenGuildShop has loaded it.
        if (GuildShop != null) {
            GuildShop.gameObject.SetActive(false);
        }
    }

    public void OpenGuildHistory() {
        GuildHistory.gameObject.SetActive(true);
    }

    public void CloseGuildHistory() {
        // Closes through the panel's hide tween rather than deactivating it directly.
        GuildHistory.PlayHideTween();
    }

    public void OpenGuildDetail(GuildVO guildVo) {
        GuildDetail.Show(guildVo);
    }
    public void CloseGuildDetail() {
        GuildDetail.Hide();
    }

	 public void OpenGuildDismissCaptain(System.Action<bool> onCloseDismissCaptain) {
		UIDismissGuildCaptain.Show(this.transform,onCloseDismissCaptain);
	}
}
