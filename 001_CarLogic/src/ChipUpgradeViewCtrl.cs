/*
 * A window that charges one chip of one car slot. Create finds or adds the component and hides it.
 * Show stores the car, slot and callback, opens the window and refreshes it, so Show must run
 * before a charge. The chip and the spall are looked up again on each read. After a reply, the
 * labels therefore show whatever the models hold at that moment.
 */
using System;
using UnityEngine;

/// <summary>
/// Chip charge window of one car slot: shows the chip, its level and exp and the spall to spend;
/// each charge spends one spall the player owns and reports a success to the caller.
/// </summary>
public class ChipUpgradeViewCtrl : MonoBehaviour
{
    public UILabel LblChipName;
    public UILabel LblLevel;
    public UILabel LblExp;
    public UILabel LblSpallCount;

    private CarVO _carVo;
    private int _slot;
    private Action _onUpgraded;

    public static ChipUpgradeViewCtrl Create(Transform trans)
    {
        ChipUpgradeViewCtrl ctrl = trans.GetComponent<ChipUpgradeViewCtrl>();
        if (ctrl == null)
        {
            ctrl = trans.gameObject.AddComponent<ChipUpgradeViewCtrl>();
        }
        trans.gameObject.SetActive(false);
        return ctrl;
    }

    public void Show(CarVO carVo, int slot, Action onUpgraded)
    {
        _carVo = carVo;
        _slot = slot;
        _onUpgraded = onUpgraded;
        gameObject.SetActive(true);
        Refresh();
    }

    ChipVo CurChip
    {
        // Reads the car's chip list anew and picks the chip whose Slot matches the stored slot.
        get { return Singleton<TechViewModel>.Instance.GetChipVoList(_carVo.car_id).Find(vo => vo.Slot == _slot); }
    }

    int SpallId
    {
        get
        {
            // Returns the first key, in dictionary order, of the chip's spall kinds that the
            // backpack holds. It returns -1 when the player holds none.
            foreach (int id in CurChip.Info.SpallEnergys.Keys)
            {
                if (BackPackModel.Instance.GetItemCountById(id) > 0)
                {
                    return id;
                }
            }
            return -1;
        }
    }

    void Refresh()
    {
        ChipVo chip = CurChip;
        int spallId = SpallId;
        LblChipName.text = chip.Info.ChipName;
        LblLevel.text = chip.Level.ToString();
        LblExp.text = chip.Exp.ToString();
        // Shows the count of the chosen spall kind only, not a total over all kinds.
        LblSpallCount.text = spallId < 0 ? "0" : BackPackModel.Instance.GetItemCountById(spallId).ToString();
    }

    public void OnBtnCharge()
    {
        int spallId = SpallId;
        if (spallId < 0)
        {
            Toast.MakeKeyText("材料不足");
            return;
        }
        // Each press spends one spall. The labels refresh on every result, but the caller is told
        // only when the result is 0.
        CarSend.RequestChipTechUpgrade(_carVo.car_id, _slot, spallId, 1, (result, data) =>
        {
            Refresh();
            if (result == 0 && _onUpgraded != null)
            {
                _onUpgraded();
            }
        });
    }

    public void OnBtnClose()
    {
        gameObject.SetActive(false);
    }
}
