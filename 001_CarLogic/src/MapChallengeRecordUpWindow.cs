/*
 * Shows a dialog that compares the player's old and new challenge map and ranking, taken from the
 * shared race score data, and lets the player accept or decline the new values. OnInit finds the
 * widgets and fills them through UpdateUI, and OnRegister binds the buttons. Declining rolls the
 * new fields back to the old ones. Confirming sends the new score to the server and hides the
 * window in the reply callback.
 */
using Glow11;

public class MapChallengeRecordUpWindow : UIBehaviour {
    UIButton btnCancel;

    UIButton btnConfirm;

    UIButton btnClose;

    UILabel lblOldMap;

    UILabel lblNewMap;

    UILabel lblOldRank;

    UILabel lblNewRank;

    UILabel lblTips;

    UIScreenPlayTween twScreen;
    /// <summary>
    /// Read once when the window object is created; every handler except OnButtonConfirmClick uses
    /// this instance.
    /// </summary>
    RaceScoreData raceData = CarRaceGlobal.GlobalData.Instance.RaceScoreData;

    public override void OnInit() {
        this.lblOldMap = base.gameObject.Find<UILabel>("RootTween/RootOffset/CenterDockAnchor/Offset/LabelOldMap");
        this.lblNewMap = base.gameObject.Find<UILabel>("RootTween/RootOffset/CenterDockAnchor/Offset/LabelNewMap");
        this.lblOldRank = base.gameObject.Find<UILabel>("RootTween/RootOffset/CenterDockAnchor/Offset/LabelOldRank");
        this.lblNewRank = base.gameObject.Find<UILabel>("RootTween/RootOffset/CenterDockAnchor/Offset/LabelNewRank");
        this.lblTips = base.gameObject.Find<UILabel>("RootTween/RootOffset/CenterDockAnchor/Offset/LabelTips");
        this.btnCancel = base.gameObject.Find<UIButton>("RootTween/RootOffset/CenterDockAnchor/Offset/ButtonCancel");
        this.btnConfirm = base.gameObject.Find<UIButton>("RootTween/RootOffset/CenterDockAnchor/Offset/ButtonUp");
        this.btnClose = base.gameObject.Find<UIButton>("RootTween/RootOffset/RootTemplate/BtnClose");
        this.twScreen = base.gameObject.GetComponent<UIScreenPlayTween>();
        // Once the race data reports the map race as confirmed, the window is hidden, but UpdateUI
        // still fills its labels.
        if (raceData.IsMapRaceConfirm()) {
            this.Visable = false;
        }
        UpdateUI();
    }

    public override void OnRelease() { }

    protected override void OnRegister() {
        AddButtonClick(this.btnCancel, this.OnButtonCancelClick);
        AddButtonClick(this.btnConfirm, this.OnButtonConfirmClick);
        // Close shares the cancel handler, so dismissing the window also discards the proposed
        // change.
        AddButtonClick(this.btnClose, this.OnButtonCancelClick);
    }

    protected override void UnRegister() { }

    protected override void OnDisable() {
        base.OnDisable();
    }

    void UpdateUI() {
        // Both results are used without a null check, so both map ids must exist in MapConfig.
        MapInfo oldMapInfo = MapConfig.Instance.GetMap(raceData.old_map_id);
        MapInfo newMapInfo = MapConfig.Instance.GetMap(raceData.new_map_id);
        this.lblOldMap.text = oldMapInfo.mapName;
        this.lblNewMap.text = newMapInfo.mapName;
        this.lblOldRank.text = raceData.old_ranking.ToString();
        this.lblNewRank.text = raceData.new_ranking.ToString();

        // UIRoot/Camera/MapChanllenge/RecordRaceupView/RootTween/RootOffset/AnchorCenter/LabelTips
        this.lblTips.text = @ColorPresets
                .FormatColorKey("UIRoot_Camera_MapChanllenge_RecordRaceupView_RootTween_RootOffset_AnchorCenter_LabelTips",
                                oldMapInfo.mapName,
                                newMapInfo.mapName);
    }

    void OnButtonCancelClick() {
        if (this.twScreen != null) {
            this.twScreen.PlayHideTween(null);
        }
        // The new fields end equal to the old ones: old map 3 with score 5000 leaves new map 3,
        // new score 5000 and new ranking 0.
        raceData.new_ranking = 0;
        raceData.new_map_id = raceData.old_map_id;
        raceData.new_score = raceData.old_score;
    }

    void OnButtonConfirmClick() {
        // Re-read from the global and null-checked here, because the request below needs
        // roomData.mapId.
        RaceScoreData raceData = CarRaceGlobal.GlobalData.Instance.RaceScoreData;
        if (raceData == null || raceData.roomData == null) {
            D.LogWarning("数据掉失");
            return;
        }

        // The window stays open until RankSend calls back; the callback clears old_score on the
        // field instance, not on the local read above.
        RankSend.RequestCheckRankChange(raceData.roomData.mapId, raceData.new_score, () => {
            this.raceData.old_score = 0;
            if (this.twScreen != null) {
                this.twScreen.PlayHideTween(null);
            }
        });
    }
}
