/*
 * Drives a panel of four large chip icons for one car: it wires each icon's unlock and click
 * callbacks, sends unlock requests, opens an upgrade window for a slot and refreshes all icons
 * after a chip-list request. Show and ChangeCar store the car and then call UpdateChips.
 * UpdateChips re-wires the delegates, requests the list, reinitialises every icon from the stored
 * car and its slot index, and then runs an optional callback. OnChipUpdateAction is raised after a
 * successful unlock and after the upgrade window reports completion. Show also steps the
 * technology-focus guide before loading.
 */
using CarLogic;
using System;
using UnityEngine;


    public class CarChipsViewCtrl : MonoBehaviour
    {
        ChipUpgradeViewCtrl chipUpgradeWindow;
        /// <summary>
        /// Icon index i is passed as the slot to InitParams, while OnReceiveCarChipUnlockOrUpgrade
        /// maps a reply slot to index slot - 1, so reply slots 1 to 4 land on indices 0 to 3.
        /// </summary>
        public ChipIconLargeCtrl[] ChipIcons = new ChipIconLargeCtrl[4];
        CarVO CarVo;
        public Action OnChipUpdateAction;
        /// <summary>
        /// A field initializer runs when the component is constructed, so the tip is fetched once
        /// and reused by every Show.
        /// </summary>
        Tip tipTech = Singleton<TipManager>.Instance.GetTip(FocusId.TechNologyFocus);
        void Awake()
        {
            // The upgrade window is looked up under this object's parent, so it must be a sibling
            // of this panel in the hierarchy.
            Transform chipUpgradeWindowTrans = transform.parent.FindPath<Transform>("ChipUpgradeWindow");
            chipUpgradeWindow = ChipUpgradeViewCtrl.Create(chipUpgradeWindowTrans);
        }

        void Start()
        {

        }

        public void InitDelegate()
        {
            // Both callbacks are assigned rather than added, so the repeated calls from
            // UpdateChips never stack handlers.
            for (int i = 0, icount = ChipIcons.Length; i < icount; i++)
            {
                ChipIcons[i].OnChipUnlock = OnClickChipUnlock;
                ChipIcons[i].OnClickIcon = OnClickChipIcon;
            }
        }
        void OnClickChipUnlock(int carId, int slot)
        {
            CarSend.RequestChipUnlock(carId, slot, (result, chipVo) =>
            {
                // Any nonzero result counts as a failure: a toast is shown, and neither
                // OnChipUpdateAction nor the refit notification runs.
                if (result != 0)
                {
                    Toast.MakeKeyText("芯片解锁失败!~");
                    return;
                }
                if (OnChipUpdateAction != null)
                    OnChipUpdateAction();
                RefitAction.Instance.onCarChipUnlock(result, chipVo);
            });
        }

        //芯片升级
        void OnClickChipIcon(int carId, int slot)
        {
            CarVO carVo = GarageViewModel.Instance.GetCarVo(carId);
            // The car is fetched by id from the view model, not taken from the stored CarVo. The
            // window's completion callback refreshes all icons first and only then raises
            // OnChipUpdateAction.
            chipUpgradeWindow.Show(carVo, slot,
            () =>
            {
                UpdateChips(() =>
                {
                    if (OnChipUpdateAction != null)
                        OnChipUpdateAction();
                });
            });
        }
        public void OnReceiveCarChipUnlockOrUpgrade(int slot, int id, int lvl, int result)
        {
            if (result == 0)
            {
                // Expects a 1-based slot from 1 to 4; slot 1 updates ChipIcons[0]. Nonzero results
                // change nothing.
                ChipIcons[slot - 1].UpdateUIWhenChipUnlockOrUpgrade(lvl);
            }
        }
        void UpdateChips(Action callback = null)
        {
            InitDelegate();
            // CarVo must already be set by Show or ChangeCar. In the reply, each icon is
            // initialised from the stored car and its own index.
            CarSend.RequestChipVoList(CarVo.car_id, (vos) =>
            {
                for (int i = 0, icount = ChipIcons.Length; i < icount; i++)
                {
                    ChipIcons[i].InitParams(CarVo, i);
                }
                if (callback != null)
                    callback();
            });
        }
        public void ChangeCar(CarVO carVo)
        {
            CarVo = carVo;
            UpdateChips();
        }

        public void Show(CarVO carVo)
        {
            tipTech.Click(FocusStep.TechNologyFocus_State_CarChipsViewCtrl_Show);
            tipTech.Register(ChipIcons[0].gameObject, FocusStep.TechNologyFocus_State_ChipIconLargeCtrl_InitParams);
            tipTech.Register(null, FocusStep.TechNologyFocus_State_CarChipsViewCtrl_OnClickChipUnlock);
            tipTech.Register(ChipIcons[0].gameObject, FocusStep.TechNologyFocus_State_CarChiplock_OnClickChipUnlock);
            // Each check advances the guide only when the tip's actual step equals the named step.
            // The first moves from the show step to the icon step on ChipIcons[0]; the second
            // moves from the unlock-click step to the locked-chip step.
            if (TipManager.CanTechNologyFocus() && tipTech.ActualStep == FocusStep.TechNologyFocus_State_CarChipsViewCtrl_Show)
            {
                tipTech.CurStep = FocusStep.TechNologyFocus_State_ChipIconLargeCtrl_InitParams;
                tipTech.Display(FocusStep.TechNologyFocus_State_ChipIconLargeCtrl_InitParams);
            }
            if (TipManager.CanTechNologyFocus() && tipTech.ActualStep == FocusStep.TechNologyFocus_State_CarChipsViewCtrl_OnClickChipUnlock)
            {
                tipTech.CurStep = FocusStep.TechNologyFocus_State_CarChiplock_OnClickChipUnlock;
                tipTech.Display(FocusStep.TechNologyFocus_State_CarChiplock_OnClickChipUnlock);
            }
            CarVo = carVo;
            // The panel is activated only inside the reply callback, so it stays hidden until
            // every icon has been initialised.
            UpdateChips(() =>
            {
                gameObject.SetActive(true);
            });
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }

    }
