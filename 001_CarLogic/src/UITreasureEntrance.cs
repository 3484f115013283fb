/*
 * Shows a small status line for the treasure cabinet, driven by OnRecCabinetEvent, which Init
 * subscribes and Release removes. UpdateUI checks the states in a fixed order: a treasure to
 * collect, then an activating treasure with a countdown, then a treasure that can be activated,
 * and otherwise it hides the line. The UICountDown is added to the label on demand and destroyed
 * in the branches that do not count down.
 */
using System;
using UnityEngine;




public class UITreasureEntrance : BaseView {
    protected UIMLabel labelDes;
    protected UICountDown countDown;

    private TreasureData _TheTreasureData;
    private TreasureData TheTreasureData {
        get {
            if (_TheTreasureData == null) {
                _TheTreasureData = TreasureData.Data;
            }
            return _TheTreasureData;
        }
    }

    public override void Init() {
        labelDes = transform.Find("RootTween/Sprite/Panel/_LabeDes").GetComponent<UIMLabel>();

        TheTreasureData.OnRecCabinetEvent -= UpdateUI;
        TheTreasureData.OnRecCabinetEvent += UpdateUI;
    }

    public override void Release() {
        base.Release();
        if (countDown != null) {
            countDown.Stop();
        }
        countDown = null;
        TheTreasureData.OnRecCabinetEvent -= UpdateUI;
    }

    private void UpdateUI() {
        // A treasure to collect takes priority, so its text shows even while another treasure is
        // activating.
        if (TheTreasureData.RewardTreasure != null) {
            labelDes.text = string.Format(Singleton<UIText>.Instance.GetTextValue("{0}可领取{1}"), "[#10]", "[-]");
            labelDes.gameObject.SetActive(true);
            if (countDown != null) {
                UnityEngine.Object.Destroy(countDown);
            }
        } else if (TheTreasureData.ActivingTreasure != null) {
            // An existing countdown on the label is reused, so repeated updates do not stack
            // components.
            countDown = labelDes.gameObject.GetComponent<UICountDown>();
            if (countDown == null) {
                countDown = labelDes.gameObject.AddComponent<UICountDown>();
            }
            labelDes.gameObject.SetActive(true);
            countDown.TimeText = labelDes;
            countDown.CountType = UICountDown.CountDownFormatType.HHMMSS;
            countDown.FormatText = new string[]{"[#12]{0:D2}:{1:D2}:{2:D2}:{3:D2}[-]",
                                                "[#12]{0:D2}:{1:D2}:{2:D2}[-]",
                                                "[#12]{0:D2}:{1:D2}[-]",
                                                "[#12]{0:D2}[-]"};
            countDown.OnCountDownFinish = OnCountDownFinish;
            // Starts counting from the activating treasure's remaining time.
            countDown.Play(TheTreasureData.ActivingTreasure.leftTime, null, null);
        } else if (TheTreasureData.CanActiveTreasure != null) {
            labelDes.text = string.Format(Singleton<UIText>.Instance.GetTextValue("{0}可激活{1}"), "[#6]", "[-]");
            labelDes.gameObject.SetActive(true);
            if (countDown != null) {
                UnityEngine.Object.Destroy(countDown);
            }
        } else {
            labelDes.gameObject.SetActive(false);
            if (countDown != null) {
                UnityEngine.Object.Destroy(countDown);
            }
        }
    }

    /// <summary>
    /// Marks the activating treasure as finished (leftTime 0, state 2) on the shared data, then
    /// redraws from the updated state.
    /// </summary>
    private void OnCountDownFinish() {
        if (TheTreasureData.ActivingTreasure != null) {
            TheTreasureData.ActivingTreasure.leftTime = 0;
            TheTreasureData.ActivingTreasure.treasureState = 2;
        }
        UpdateUI();
    }
}
