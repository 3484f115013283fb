/*
 * Shows the driving license card popup with the player name, the date the license was raised, the
 * level sprite, avatar and a level description. Create loads the prefab asynchronously and hands
 * the instantiated component to the caller, OnInit looks up the child widgets, and Show fills them
 * and plays the show tween. Confirming sets the hide-tween callback, which invokes
 * OnDriverLicenseUpgradeFinish and reports a closeClassGet event through DataAmbush for levels
 * from LicenseC up.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class DriverLicenseDetailLogic : UIBehaviour
{
    /// <summary>
    /// Month, day and year with no zero padding, filled by Show from the local date.
    /// </summary>
    private const string c_FormatDriverLicenseDate = "{0}-{1}-{2}";

    private UIEventCollections EventCollections;
    private GameObject bottomRightAnchor;
    private UIScreenPlayTween twScreenTween;
    private UILabel lblPlayerName;
    private UILabel lblDriverLicense;
    private UISprite spDriverBackground;
    private UISprite spDriverLicenseGot;
    private UITexture texPlayerHead;
    private UILabel lblDriverLicenseDetail;
    /// <summary>
    /// Saved by Show so the hide callback can decide whether to report the close event.
    /// </summary>
    private DriverLevelType driverLevel;

    /// <summary>
    /// Invoked when the hide tween finishes after confirm or a background click; may be null.
    /// </summary>
    public System.Action OnDriverLicenseUpgradeFinish;

    public static void Create(System.Action<DriverLicenseDetailLogic> callback)
    {
        // The callback runs only after the prefab finishes loading, so the popup cannot be used
        // before then; a null callback still instantiates it.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/DriversLicence/DriverLicenseDetail",
            (objInt, data) =>
            {
                GameObject objInst = Instantiate(objInt) as GameObject;
                if (callback != null)
                {
                    callback(objInst.GetComponent<DriverLicenseDetailLogic>());
                }
            });
    }
    public override void OnInit()
    {
        // Every widget lookup goes through the UIEventCollections on this object, so it must be
        // found first.
        EventCollections = gameObject.GetComponent<UIEventCollections>();
        twScreenTween = gameObject.GetComponent<UIScreenPlayTween>();
        bottomRightAnchor = NGUIExtension.Find<GameObject>(gameObject, "TweenRoot/RootContent/BottomRigthAnchor");
        lblPlayerName = EventCollections.GetTargetComponent<UILabel>("LabelPlayerName");
        lblDriverLicense = EventCollections.GetTargetComponent<UILabel>("LabelLicenseDate");
        spDriverBackground = EventCollections.GetTargetComponent<UISprite>("SpriteBackground");
        spDriverLicenseGot = EventCollections.GetTargetComponent<UISprite>("SpriteDriverLicenseLevel");
        texPlayerHead = EventCollections.GetTargetComponent<UITexture>("TexturePlayerHead");
        lblDriverLicenseDetail = EventCollections.GetTargetComponent<UILabel>("LabelDriverLicenseDetail");
    }

    protected override void OnRegister()
    {
        EventCollections.AddClick("ButtonConfirm", OnButtonConfirmClick);
    }

    public void OnBlackBackgroundClick()
    {
        twScreenTween.onHideTweenFinish = OnHideTweenFinish;
    }

    public void OnButtonConfirmClick(GameObject target)
    {
        twScreenTween.onHideTweenFinish = OnHideTweenFinish;
    }

    void OnHideTweenFinish()
    {
        if (OnDriverLicenseUpgradeFinish != null)
        {
            OnDriverLicenseUpgradeFinish();
        }

        // Compares enum values, so this covers LicenseC and every level whose value is at least
        // LicenseC's.
        if (driverLevel >= DriverLevelType.LicenseC)
        {
            DataAmbush.OnEvent(AmbushEvent.closeClassGet);
        }
    }


    public void Show(DriverLevelType dlt, PlayerData data, bool isDetail = true,bool bShowShare = true)
    {
        driverLevel = dlt;

        System.DateTime baseTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // DriverUpTime is seconds since the Unix epoch; a tick is 100 ns, so seconds times
        // 10,000,000 gives ticks, e.g. 86400 adds exactly one day.
        long tmpTicks = baseTime.Ticks + data.DriverUpTime * 10000000;
        // Converted to local time before formatting, so the day shown can differ from the UTC day.
        System.DateTime date = new System.DateTime(tmpTicks, System.DateTimeKind.Utc).ToLocalTime();
        string strDate = string.Format(c_FormatDriverLicenseDate, date.Month, date.Day, date.Year);
        lblPlayerName.text = data.PlayerName;
        lblDriverLicense.text = strDate;
        spDriverLicenseGot.spriteName = UIHelper.GetDriverLisenceTopSpriteName2(dlt);
        AvatarUtil.GetAvatarTexture(data, texPlayerHead);

        switch (driverLevel)
        {
            case DriverLevelType.LicenseD:
                lblDriverLicenseDetail.text = Singleton<UIText>.Instance.GetTextValue("DriverLicense_DDetail");
                break;
            case DriverLevelType.LicenseC:
                lblDriverLicenseDetail.text = Singleton<UIText>.Instance.GetTextValue("DriverLicense_CDetail");
                break;
            case DriverLevelType.LicenseB:
                lblDriverLicenseDetail.text = Singleton<UIText>.Instance.GetTextValue("DriverLicense_BDetail");
                break;
            case DriverLevelType.LicenseA:
                lblDriverLicenseDetail.text = Singleton<UIText>.Instance.GetTextValue("DriverLicense_ADetail");
                break;
        }
        // Levels not listed above keep the label's previous text; isDetail only controls whether
        // the label is visible.
        lblDriverLicenseDetail.gameObject.SetActive(isDetail);
        twScreenTween.PlayShowTween();

        // The share dock appears only when sharing is enabled, the caller allows it and the player
        // has reached the configured level, and then only for LicenseC and above.
        if (GlobalConfig.IsShareOpen && bShowShare && Singleton<GlobalData>.Instance.PlayerInfo.Level >= GlobalConfig.ShareOpenLevel)
        {
            if (driverLevel >= DriverLevelType.LicenseC)
            {
                string level = DriverLicenseData.ToDriverLevelString(driverLevel);
                ShareSdkConfigItem item = ShareSdkConfigItem.GetByDriverLicenseLevel(level);
                UIShareSdkDock.Create(item, bottomRightAnchor.transform);
            }
        }

        if (driverLevel >= DriverLevelType.LicenseC)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("classId", dlt.ToString());
            // Reports the popup with the level name as classId, paired with the close event sent
            // in OnHideTweenFinish.
            DataAmbush.OnEvent(AmbushEvent.popClassGet, keys);
        }
    }
}
