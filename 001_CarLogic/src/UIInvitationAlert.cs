/*
 * Base for invitation alerts, all built from one prefab. PopUp checks CanPopUpBase, then finds an
 * active object with the data's name or instantiates the prefab under the UI camera. It then fills
 * in the data, starts a 10-second countdown and refreshes the labels. The static GO_NAME remembers
 * the name of the last alert created, and Close, the countdown and OnApplicationPause all close
 * the object with that name. Pause and Resume block new alerts through OpenClosePairing, keyed by
 * scene name.
 */
using System;
using UnityEngine;

/// <summary>
/// 邀请弹窗(以后可能会存在其他如：车队，房间(教学房)邀请，先放着每个独立的UIInvitationAlert.cs文件)
/// </summary>
public abstract class UIInvitationAlert : MonoBehaviour
{
    private const string PREFAB_PATH = "Custom/PublicAtlas/InvitationPrefab";

    /// <summary>
    /// Shared by all subclasses, so Close always acts on whichever alert was created last.
    /// </summary>
    private static string GO_NAME = string.Empty;

    private Transform mask;
    private Transform center;
    private UIEventListener okBtn;
    private UIEventListener cancelBtn;
    private UILabel okBtnLabel;
    private UILabel cancelBtnLabel;
    private UILabel nameLabel;
    private UILabel inviteLabel;
    private UILabel timeout;

    private System.Action<GameObject> onOkClickCall;
    private System.Action<GameObject> onCancelClickCall;
    protected IInvitationAlertData invitationData;

    private float openTime;
    /// <summary>
    /// Which friend list the invite came from; UpdateUI uses it to pick the prefix before the
    /// inviter name.
    /// </summary>
    private FriendListType source;
        
    #region 弹窗前判断

    // 弹窗
    protected static void PopUp<T>(IInvitationAlertData data, FriendListType source, string fromWhere) where T : UIInvitationAlert
    {
        if (!CanPopUpBase(fromWhere)) return;
        
        var alert = CreateOrGet<T>(data.GO_NAME);

        alert.SetData(data, source);
        alert.ResetTimeout();
        alert.UpdateUI();
    }

    // 能否弹出(fromWhere:弹窗请求来源)
    protected static bool CanPopUpBase(string fromWhere)
    {
        // While paused, invites are dropped with a debug toast rather than queued.
        if (pauseAlert)
        {
            Toast.Debug(string.Format("[提醒] 收到{0}邀请, 但当前{0}邀请弹窗被暂停~", fromWhere));
            return false;
        }

        var scenePack = Singleton<SceneManager>.Instance.CurrentScene.ParentScene;
        // With no parent scene, no alert is shown.
        if (scenePack == null) return false;

        var curSceneId = scenePack.Id;
        if (TipManager.IsRuningFocus() || curSceneId == SceneId.CommonRace) return false;
        // In the Roulette scene, alerts appear only while no spin is running.
        if (Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.Roulette) return !Singleton<RouletteViewModel>.Instance.isRouletting;
        return true;
    }
    #endregion

    #region 弹窗

    private static UIInvitationAlert CreateOrGet<T>(string GoName) where T : UIInvitationAlert
    {
        GO_NAME = GoName;
        // GameObject.Find only sees active objects, so an open alert of the same name is reused
        // and its content and countdown are replaced.
        var go = GameObject.Find(GO_NAME) ?? GameObject.Instantiate(Resources.Load<GameObject>(PREFAB_PATH));
        go.name = GO_NAME;
        go.transform.parent = Utils.GetCamera("UI", "UIRoot", 4f, false).transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        var alert = go.GetComponent<T>();
        if (alert == null)
        {
            // If the prefab lacks the component it is added here, and Awake binds the child
            // widgets.
            alert = go.AddComponent<T>();
        }

        return alert;
    }

    public static void Close()
    {
        var go = GameObject.Find(GO_NAME);
        if (!go) return;

        // Destroy takes effect at the end of the frame. Renaming and deactivating first stop a
        // PopUp in the same frame from finding the dying object.
        go.name = GO_NAME + "_Destroy";
        go.gameObject.SetActive(false);
        GameObject.Destroy(go);
    }

    #endregion

    #region 暂停弹出

    private static bool pauseAlert = false;

    public static void Pause(string fromSceneName)
    {
        pauseAlert = true;
        // The callback that clears pauseAlert is handed to OpenClosePairing; Resume only unlocks,
        // so the flag is cleared only when OpenClosePairing calls that callback.
        OpenClosePairing.Create("车队邀请").Lock(fromSceneName, () => { pauseAlert = false; });
    }

    public static void Resume(string fromSceneName)
    {
        OpenClosePairing.Create("车队邀请").Unlock(fromSceneName);
    }
    #endregion

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Close();
        }
    }

    void Awake()
    {
        InitBind();
        InitEvent();
    }

    void Update()
    {
        // An openTime of 0 means no countdown is running.
        if (openTime > 0f)
        {
            float passTime = Time.time - openTime;
            float left = 10 - passTime;

            // Shows the remaining seconds rounded up: 3.2 s after opening, 6.8 remain and 7 is
            // shown.
            timeout.text = ColorPresets.FormatColorKey(Singleton<UIText>.Instance.GetTextValue("Invite_Alert_Timeout_Notice_Format"), (int)Mathf.Ceil(left));

            if (left <= 0f)
            {
                // Clearing openTime stops the countdown before the object is destroyed.
                openTime = 0f;
                Close();
            }
        }
    }

    /// <summary>
    /// These child paths must exist in the prefab for the labels and buttons to bind.
    /// </summary>
    private void InitBind()
    {
        // init var
        mask = this.Find<Transform>("Mask");
        center = this.Find<Transform>("Center");
        okBtn = UIEventListener.Get(this.Find<GameObject>("Center/OkBtn"));
        cancelBtn = UIEventListener.Get(this.Find<GameObject>("Center/CancelBtn"));
        okBtnLabel = this.Find<UILabel>("Center/OkBtn/Label");
        okBtnLabel.text = Singleton<UIText>.Instance.GetTextValue("同意");
        cancelBtnLabel = this.Find<UILabel>("Center/CancelBtn/Label");
        cancelBtnLabel.text = Singleton<UIText>.Instance.GetTextValue("拒绝");
        nameLabel = this.Find<UILabel>("Center/Content/NameLabel");
        inviteLabel = this.Find<UILabel>("Center/Content/InviteLabel");
        timeout = this.Find<UILabel>("Center/Timeout");
    }

    private void InitEvent()
    {
        okBtn.onClick = OnOkClick;
        cancelBtn.onClick = OnCancelClick;
    }

    public void SetData(IInvitationAlertData data, FriendListType source)
    {
        invitationData = data;
        this.source = source;
    }

    public void UpdateUI()
    {
        string fromWhereText = string.Empty;

        UIHelper.PingPongShow(transform, center, mask);

        switch (source)
        {
            case FriendListType.Friend:
                fromWhereText = UIText.Str("好友");
                break;
            case FriendListType.Guild:
                fromWhereText = UIText.Str("车队成员");
                break;
            // Recent and Online share one prefix; any other source leaves the prefix empty.
            case FriendListType.Recent:
            case FriendListType.Online:
                fromWhereText = UIText.Str("玩家");
                break;
        }

        nameLabel.text = ColorPresets.FormatColor("{0} [#10]{1}[-]", fromWhereText, invitationData.InviterNameText);
        inviteLabel.text = invitationData.InvitionDescText;
    }

    private void ResetTimeout()
    {
        openTime = Time.time;
    }

    protected abstract void OnOkClick(GameObject go);
    protected abstract void OnCancelClick(GameObject go);
}

public abstract class IInvitationAlertData
{
    /// <summary>
    /// 邀请人昵称文字
    /// </summary>
    public abstract string InviterNameText { get; }

    /// <summary>
    /// 车队邀请文字描述
    /// </summary>
    public abstract string InvitionDescText { get; }

    /// <summary>
    /// 设置显示的物体名称
    /// </summary>
    public abstract string GO_NAME { get; }
}
