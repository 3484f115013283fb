/*
 * Shows the treasure cabinet as a scrolling list of seats, drawing each seat according to its
 * treasureState. Init finds the widgets, subscribes UpdateUI to TreasureData's OnRecCabinetEvent
 * and then requests the cabinet, so each reply redraws the list. UpdateUI installs a per-cell
 * callback that turns on one of four child panels (Unlock, CanActive, Activing, Reward) and passes
 * the cell to the matching state method, which rebinds the click on the cell's root button. A
 * countdown that ends on screen moves its seat to state 2 locally and redraws. Release drops the
 * subscription, and closing the window releases it before popping the scene.
 */
using UnityEngine;

public class UITreasureCabinetWindow : UIWindow {
    protected UIMButton buttonHelp;
    protected UILabel labelOwened;
    protected UIRepeat scrollView;

    private TreasureData _TheTreasureData;
    /// <summary>
    /// Reads TreasureData.Data on first use and then reuses the cached reference for every later
    /// access.
    /// </summary>
    private TreasureData TheTreasureData {
        get {
            if (_TheTreasureData == null) {
                _TheTreasureData = TreasureData.Data;
            }
            return _TheTreasureData;
        }
    }

    public override void Init() {
        base.Init();

        buttonHelp = transform.Find("window_anim_1/RootContent/_ButtonHelp").gameObject.GetComponent<UIMButton>();
        labelOwened = transform.Find("window_anim_1/RootContent/_LabelOwened").gameObject.GetComponent<UILabel>();
        scrollView = transform.Find("window_anim_1/RootContent/_ScrollView").gameObject.GetComponent<UIRepeat>();

        NGUIEvent.AddClick(buttonHelp, () => { OnHelpButtonClick(null); });

        // Removing before adding keeps a repeated Init from subscribing twice, because removing a
        // handler that is not subscribed does nothing in C#.
        TheTreasureData.OnRecCabinetEvent -= UpdateUI;
        TheTreasureData.OnRecCabinetEvent += UpdateUI;

        // The request passes no callback, so the reply reaches the window only through
        // OnRecCabinetEvent. Subscribing first means a reply raised during this call still reaches
        // UpdateUI.
        TheTreasureData.ReqTreasureCabinet(null);
    }

    public override void Release() {
        base.Release();

        // Without this, a released window would go on redrawing whenever the cabinet data arrives.
        TheTreasureData.OnRecCabinetEvent -= UpdateUI;

    }

    private void UpdateUI() {
        // 刷新引导
        if (!Singleton<TipManager>.Instance.IsAllStepDone(FocusId.TreasurePassive)) {
            TheTreasureData.PlayTips();
        }

        // The callback reads this array, so cells drawn later use the seats from the latest
        // UpdateUI call.
        TreasureSeatNetVo[] list = TheTreasureData.TheTreasureSeat;
        // Called with a cell object and its index as the list fills a cell. A null seat is logged
        // and the cell is left as it was.
        scrollView.OnReachCallBack = delegate(GameObject target, int index) {
                                         TreasureSeatNetVo vo = list[index];
                                         if (vo == null) {
                                             D.LogError("宝箱格子 index = " + index);
                                             return;
                                         }

                                         // 通用UI
                                         int ownedCount = TheTreasureData.OwnedCount;
                                         int maxedCount = TheTreasureData.MaxedCount;
                                         // The owned label is written inside the cell callback, so
                                         // it is set again every time a cell is filled. For
                                         // example, owned 5 and max 5 selects the full variant and
                                         // shows 5/5 with the full mark.
                                         string strLabelOwened = Singleton<UIText>.Instance.GetTextValue("我的秘宝:{0}/{1}");
                                         if (ownedCount >= maxedCount) {
                                             strLabelOwened = Singleton<UIText>.Instance.GetTextValue("我的秘宝:{0}/{1}（满）");
                                         }
                                         labelOwened.text = string.Format(strLabelOwened, ownedCount, maxedCount);
                                         int state = vo.treasureState;
                                         Transform trsUnlock = target.transform.Find("Unlock");
                                         Transform trsCanActive = target.transform.Find("CanActive");
                                         Transform trsActiving = target.transform.Find("Activing");
                                         Transform trsReward = target.transform.Find("Reward");
                                         UISprite spBackground = target.transform.Find("SpriteBackground").GetComponent<UISprite>();
                                         UIMLabel labelTip = target.transform.Find("LabelTip").GetComponent<UIMLabel>();
                                         SetTreasureBackground(spBackground, labelTip, vo);
                                         // States -1 to 2 turn on exactly one panel. Any other
                                         // value hides all four and binds no new click.
                                         trsUnlock.gameObject.SetActive(state == -1);
                                         trsCanActive.gameObject.SetActive(state == 0);
                                         trsActiving.gameObject.SetActive(state == 1);
                                         trsReward.gameObject.SetActive(state == 2);
                                         if (vo.treasureState == -1) {
                                             // 未开通
                                             UnlockedStateUI(trsUnlock, vo);
                                         } else if (vo.treasureState == 0) {
                                             // 可激活
                                             CanActiveStateUI(trsCanActive, vo);
                                         } else if (vo.treasureState == 1) {
                                             // 激活中
                                             ActivingStateUI(trsActiving, vo);
                                         } else if (vo.treasureState == 2) {
                                             // 奖励
                                             RewardSatateUI(trsReward, vo);
                                         }
                                     };
        // Count is set after OnReachCallBack, so the cells filled for this count use the callback
        // just installed.
        scrollView.Count = list.Length;
    }

    /// <summary>
    /// Sets the seat's background sprite and tip label from its state. In state -1, treasureType 1
    /// selects a different sprite and the tip is hidden. State 1 always shows the open-now tip, and
    /// state 2 hides the tip.
    /// </summary>
    private void SetTreasureBackground(UISprite sp, UIMLabel lb, TreasureSeatNetVo vo) {
        if (vo.treasureState == -1) {
            if (vo.treasureType == 1) {
                sp.spriteName = "HotScene2_Svipbaoxiangka_Background_Normal";
            } else {
                sp.spriteName = "HotScene2_baoxiangka_Background_Hover";
            } 
            lb.gameObject.SetActive(false);
        } else if (vo.treasureState == 0) {
            // A zero treasureId is handled as an empty seat. It gets the hover sprite and the
            // get-treasure text with the label's children hidden.
            if (vo.treasureId != 0) {
                sp.spriteName = "HotScene2_baoxiangka_Background_Normal";
                // When another treasure is already activating, a filled seat shows the
                // not-unlocked text instead of click-to-activate.
                if (TheTreasureData.ActivingTreasure != null) {
                    lb.text = Singleton<UIText>.Instance.GetTextValue("[#8]尚未解锁[-]");
                } else {
                    lb.text = Singleton<UIText>.Instance.GetTextValue("[#13]点击激活[-]");
                }
                lb.gameObject.SetActiveChild(true);
            } else {
                sp.spriteName = "HotScene2_baoxiangka_Background_Hover";
                lb.text = Singleton<UIText>.Instance.GetTextValue("[#8]获取秘宝[-]");
                lb.gameObject.SetActiveChild(false);
            }
            lb.gameObject.SetActive(true);
        } else if (vo.treasureState == 1) {
            sp.spriteName = "HotScene2_baoxiangka_Background_Pressed2";
            lb.text = Singleton<UIText>.Instance.GetTextValue("[#13]立即打开[-]");
            lb.gameObject.SetActive(true);
            lb.gameObject.SetActiveChild(true);
        } else if (vo.treasureState == 2) {
            sp.spriteName = "HotScene2_baoxiangka_Background_Pressed";
            lb.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clicking a seat that is not yet open opens the recharge window for Svip.
    /// </summary>
    private void UnlockedStateUI(Transform target, TreasureSeatNetVo vo) {
        UIMButton btn = target.parent.GetComponent<UIMButton>();
        // Cells are reused across states, so old handlers are cleared first. Without this, a click
        // would also run the handlers bound for earlier states.
        NGUIEvent.RemoveAllClick(btn);
        NGUIEvent.AddClick(btn, () => {
            SceneRecharge.CreateRechargeWindow(RechargeType.Svip, RechargeDataAmbush.RechargeReason.None, null);
        });
    }

    private void CanActiveStateUI(Transform target, TreasureSeatNetVo vo) {
        target.gameObject.SetActive(true);

        UIItem item = target.GetComponent<UIItem>();
        UIMLabel lb = target.Find("LabelLeft").GetComponent<UIMLabel>();
        UIMButton btn = target.parent.GetComponent<UIMButton>();

        // Only a filled seat fills in its time text and item. An empty seat hides both.
        if (vo.treasureId != 0) {
            lb.text = vo.TimeString;
            item.TemplateId = vo.treasureId;
            item.TemplateIcon = null;
        }
        item.gameObject.SetActive(vo.treasureId != 0);
        lb.gameObject.SetActive(vo.treasureId != 0);

        NGUIEvent.RemoveAllClick(btn);
        NGUIEvent.AddClick(btn, () => {
            // A filled seat opens the preview for this seat. An empty seat leads to the window
            // that lists where treasures can be obtained.
            if (vo.treasureId != 0) {
                TheTreasureData.TheGameObjects.GetGameObject<UITreasurePreViewWindow>((previewView) => {
                    previewView.fromRaceGotWindow = false;
                    previewView.Treasure = vo; 
                });
            } else {
                var vCurScene = Singleton<SceneManager>.Instance.CurrentScene;
                if (vCurScene != null) {
                    // Inside a Pvp or SeasonRoom scene the jump is refused with a toast.
                    if (vCurScene.ParentSceneId == SceneId.Pvp || vCurScene.ParentSceneId == SceneId.SeasonRoom) {
                        Toast.MakeKeyText("房间内不可跳转");
                        return;
                    }
                }

                if (TheTreasureData.HadModelJummp) {
                    TheTreasureData.TheGameObjects.SetVisable<UITreasureGotPathWindow>(true);
                } else {
                    Toast.MakeKeyText("获取途径未开放");
                }
            }
        });
    }

     /// <summary>
     /// Shows the activating treasure with a live countdown from vo.leftTime and the current cost
     /// shown on the counter.
     /// </summary>
     private void ActivingStateUI(Transform target, TreasureSeatNetVo vo) {
        var timeLabel = target.Find("LabelLeftTime").GetComponent<UICountDown>();
        UIItem item = target.GetComponent<UIItem>();
        UIIcon costType = target.Find("TextureCostType").GetComponent<UIIcon>();
        UIMLabel costValue = target.Find("TextureCostType/LabelCostValue").GetComponent<UIMLabel>();
        UIMButton btn = target.parent.GetComponent<UIMButton>();

        item.TemplateId = vo.treasureId;
        item.TemplateIcon = null;

        float leftSec = vo.leftTime;
        timeLabel.CountType = UICountDown.CountDownFormatType.HHMMSS;
        // There are four formats, from days down to seconds only. They are used with CountType
        // HHMMSS.
        timeLabel.FormatText = new string[] { Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}天{1:D2}时{2:D2}分{3:D2}秒[-]"),
                                              Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}时{1:D2}分{2:D2}秒[-]"),
                                              Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}分{1:D2}秒[-]"),
                                              Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}秒[-]")};
        // When time runs out, the seat is moved to state 2 with no remaining time on the shared vo
        // and the list is redrawn. The reward panel then appears without waiting for a new cabinet
        // reply.
        timeLabel.OnCountDownFinish = () => {
            vo.leftTime = 0;
            vo.treasureState = 2;
            UpdateUI();
        };
        timeLabel.OnCountDownTick = (day, hour, min, sec, extra) => {
            // These starting values are never seen, because out parameters must be assigned by
            // GetLeftTimeCost before it returns.
            int type = -12;
            int cost = 99999;
            // The cost is looked up from the seconds the counter has left on each tick. The icon
            // is only reassigned when the currency type changes.
            TheTreasureData.GetLeftTimeCost((int)timeLabel.totalSec, out type, out cost);
            if (costType != null && costType.TempateId != type) {
                costType.TempateId = type;
            }
            if (costValue != null) {
                costValue.text = cost.ToString();
            }
        };
        timeLabel.Play(leftSec);

        NGUIEvent.RemoveAllClick(btn);
        NGUIEvent.AddClick(btn, () => { 
            // The click refreshes the cabinet first and opens the preview only in the request's
            // callback.
            TheTreasureData.ReqTreasureCabinet(()=>{
                TheTreasureData.TheGameObjects.GetGameObject<UITreasurePreViewWindow>((previewView) => {
                    previewView.fromRaceGotWindow = false;
                    previewView.Treasure = vo; 
                });   
            });     
        });
     }

     /// <summary>
     /// Clicking a seat whose treasure has finished asks to open the treasure at this seat's
     /// seatIndex.
     /// </summary>
     private void RewardSatateUI(Transform target, TreasureSeatNetVo vo) {
         UIItem item = target.GetComponent<UIItem>();
         UIMButton btn = target.parent.GetComponent<UIMButton>();

         item.TemplateId = vo.treasureId;
         item.TemplateIcon = null;

         NGUIEvent.RemoveAllClick(btn);
         NGUIEvent.AddClick(btn, () => {
             int index = vo.seatIndex;

             TheTreasureData.ReqOpenTreasure(index, null);
         });
     }

    private void OnHelpButtonClick(Transform target) {
        TheTreasureData.TheGameObjects.SetVisable<UITreasureHelpWindow>(true);
    }

    /// <summary>
    /// Releasing first drops the cabinet subscription before the scene is popped.
    /// </summary>
    protected override void OnWindowClose() {
        Release();
        Singleton<SceneManager>.Instance.PopScene();
    }
}
