/*
 * Shows a popup for player-level feature unlocks in two modes. Unlock mode runs after a level-up,
 * and preview mode shows the next unlock. Show reuses an object named "[UnlockTips]" or loads and
 * instantiates the prefab asynchronously, then fills the labels and plays the show tween. It
 * builds one close action, wrapped in _.Once, that the 8-second timer, the mask click and the goto
 * button all share. Closing destroys the popup, runs the optional action, fires OnTipsClose and
 * then calls the caller's callback.
 */
using UnityEngine;

using CarRaceGlobal;
using System;
using System.Linq;

public class UnlockTips : MonoBehaviour {
    private GameObject mask;
    private Transform container;
    private UISprite icon;
    private UILabel tips;
    private Transform newFlag;
    private UILabel title;
    private Texture avatar;
    private UIEventListener gotoBtn;
    private UILabel gotoBtnLabel;
    private Transform nextTips;
    private UILabel nextUnlockLevel;
    private UILabel nextUnlockTitle;
    /// <summary>
    /// Static, and replaced on every Show, so both buttons call the closer of the most recently
    /// shown popup.
    /// </summary>
    static Action<Action> onCloseAction;
    private Transform xingEffect;
    private GameObject huizhangEffect;
    /// <summary>
    /// A static hook that each close fires before the caller's callback.
    /// </summary>
    public static Action OnTipsClose;
    private enum ShowMode {
        Preview,
        Unlock,
    }
    void Awake() {
        // Every path below is relative to this object and must match the prefab's hierarchy.
        mask = this.Find<GameObject>("Mask");
        container = this.Find<Transform>("Container");
        icon = this.Find<UISprite>("Container/Content/Icon");
        tips = this.Find<UILabel>("Container/Content/Tips");
        newFlag = this.Find<Transform>("Container/Content/Tips/NewFlag");
        title = this.Find<UILabel>("Container/Content/Title");
        gotoBtn = this.Find<UIEventListener>("Container/GotoBtn");
        gotoBtnLabel = this.Find<UILabel>("Container/GotoBtn/Label");
        nextTips = this.Find<Transform>("Container/NextTips");
        nextUnlockLevel = this.Find<UILabel>("Container/NextTips/Tips/Level");
        nextUnlockTitle = this.Find<UILabel>("Container/NextTips/Tips/Title");
        xingEffect = this.Find<Transform>("Container/Effect/xing");
        huizhangEffect = this.Find<GameObject>("Container/Effect/paiweihuizhang");
        huizhangEffect.SetActive(false);
        huizhangEffect.SetActive(true); 
        InitEvent();

    }
    void InitEvent() {
        // The goto button closes the popup and hands over an action that pushes the Task scene as
        // part of that close.
        gotoBtn.onClick = delegate (GameObject o) {
            onCloseAction((Action)(() =>
            {
                SceneId target = SceneId.Task;
                Singleton<SceneManager>.Instance.AutoPush(target, 0, false);
            }));
        };
        // A mask click closes with no extra action, and only when a closer has been stored.
        UIEventListener.Get(mask).onClick = OnClickMask;
    }
    void OnClickMask(GameObject go) {
        if (onCloseAction != null) {
            onCloseAction( null );
        }
    }
    void UpdateUI(UnlockLimitInfo unlockLimitInfo, bool previewMode) {
        // Preview mode shows only the goto button; unlock mode shows the new flag and the star
        // effect instead.
        gotoBtn.gameObject.SetActive(previewMode);
        newFlag.gameObject.SetActive(!previewMode);
        xingEffect.gameObject.SetActive(!previewMode);

        gotoBtnLabel.text = Singleton<UIText>.Instance.GetTextValue("Text_Rapid_Upgrade");

        if (previewMode) {
            tips.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_Upcoming_Unlock"), unlockLimitInfo.PlayerLevel);
        } else {
            tips.text = Singleton<UIText>.Instance.GetTextValue("Text_Unlock_new_features");
        }
        // Wraps part of the title in color markup: "[66ff00]" goes after the last 鎖 or 锁, and
        // "[-]" goes before the last 功, or at the end if there is none. For example, 解锁赛车功能
        // becomes 解锁[66ff00]赛车[-]功能.
        string titleText = unlockLimitInfo.Title;
        if (titleText.Contains("鎖")) {
            titleText = titleText.Insert(titleText.LastIndexOf("鎖") + 1, "[66ff00]");
        } else if (titleText.Contains("锁")) {
            titleText = titleText.Insert(titleText.LastIndexOf("锁") + 1, "[66ff00]");
        } else {
            // A title with neither character gets only the closing tag.
            D.LogError("解锁这两个字得有啊");
        }

        if (titleText.Contains("功")) {
            titleText = titleText.Insert(titleText.LastIndexOf("功"), "[-]");
        } else {
            titleText += "[-]";
        }

        title.text = titleText;
        UnlockLimitInfo next = unlockLimitInfo.Next();
        // The next-unlock hint appears only in unlock mode and only when a following entry exists.
        if (!previewMode && next != null) {
            nextTips.gameObject.SetActive(true);
            nextUnlockLevel.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Requirements_MainFormat6"), next.PlayerLevel);
            nextUnlockTitle.text = next.PreTitle;
        } else {
            nextTips.gameObject.SetActive(false);
        }

        icon.spriteName = unlockLimitInfo.SpriteName;
        // Resizes the icon to its new sprite's native size.
        icon.MakePixelPerfect();
    }

    static void Show(UnlockLimitInfo unlockLimitInfo, bool previewMode, Action callback) {
        // With no matching entry, no popup is shown and the callback runs at once, so callers must
        // pass a non-null callback.
        if (unlockLimitInfo == null) {
            callback();
            return;
        }
        Action<GameObject> callBack = (GameObject go) => {
            // Setting this name lets the Find below reuse the same object on a later Show.
            go.name = "[UnlockTips]";
            UnlockTips unlockTips = go.GetComponent<UnlockTips>() ?? go.AddComponent<UnlockTips>();
            unlockTips.UpdateUI(unlockLimitInfo, previewMode);
            UIHelper.PingPongShow(go.transform, unlockTips.container, null, false, null);
            Action<Action> closeWinOnce = _.Once<Action>((Action onComplate) =>
            {
                UnityEngine.Object.Destroy(go);
                if (onComplate != null)
                    onComplate();
                if (OnTipsClose != null)
                    OnTipsClose();
                callback();
            });
            // Closes the popup automatically after 8 seconds, passing no extra action.
            Async.Start().WaitForSeconds(8).Then(() =>
            {
                closeWinOnce(null);
            });
            // Stored last so that the mask and goto button reach this popup's closer.
            onCloseAction = closeWinOnce;
        };


        // Reuses an existing popup object; otherwise the prefab loads asynchronously, and filling
        // and timing start only in the load callback.
        GameObject uiRoot = GameObject.Find("[UnlockTips]");
        if(uiRoot == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Unlock/UnlockTips", (GameObject obj, object data) =>
            {
                uiRoot = GameObject.Instantiate(obj);
                callBack(uiRoot);
            });
        }
        else
        {
            callBack(uiRoot);
        }

    }
    public static void ShowUnlockTips(int newLevel, Action callback) {
        // Looks up the entry for exactly the new level.
        UnlockLimitInfo unlockLimitInfo = UnlockLimitInfo.FindByPlayerLevel(newLevel);
        Show(unlockLimitInfo, false, callback);
    }

    //预览模式
    public static void ShowNextUnlockTips(Action callback) {
        // The player's current Level is cast to int and used to find the next entry, which runs in
        // preview mode.
        int PlayerLevel = (int)Singleton<GlobalData>.Instance.PlayerInfo.Level;
        UnlockLimitInfo unlockLimitInfo = UnlockLimitInfo.FindNextByPlayerLevel(PlayerLevel);
        Show(unlockLimitInfo, true, callback);
    }
}
