/*
 * Fills the fixed Chips slots from a car's chip ids, activating one UIChip per id and hiding the
 * rest. Setting CarId reuses the CarVO already held, changing only its car_id, and then refreshes
 * every chip through OnCarChange.
 */
using UnityEngine;

public class UIChipList : MonoBehaviour {
    CarVO carVO;
    public UIChip[] Chips = new UIChip[4];
    public int CarId
    {
        get
        {
            if (carVO == null)
                return 0;
            return carVO.car_id;
        }
        set
        {
            if (carVO == null) 
            {
                carVO = new CarVO(value);
            }

            if (carVO != null && carVO.car_id != value)
            {
                carVO.car_id = value;
            }
            OnCarChange(carVO);
        }
    }



    public void OnCarChange(CarVO vo)
    {
        // init data
        carVO = vo;

        var skillids = vo.GetChipIds();
        if (skillids == null)
        {
            SetSkillEnable(0);
            return;
        }
        SetSkillEnable(skillids.Length);
        for (int i = 0; i < skillids.Length; i++)
        {
            // A chip counts as locked when the level at the same index in ChipSkillLevels is zero
            // or below; the level label uses GetChipSkillLevel instead.
            Chips[i].SetChipId(skillids[i], vo.ChipSkillLevels[i] <= 0,GetSkillLevel(skillids[i]),GetName(skillids[i]),GetDesc(skillids[i]));
        }
    }


    public string GetDesc(int skillId)
    {
        return carVO.GetSkillDesc(skillId);
    }
    
    public string GetName(int skillId)
    {
        // Indexes ChipInfos by skill id, so the id must be present there.
        var chipInfo = Singleton<TechViewModel>.Instance.ChipInfos[skillId];
        return chipInfo.ChipName;
    }

    public int GetSkillLevel(int skillId)
    {
        return carVO.GetChipSkillLevel(skillId);
    }

    private void SetSkillEnable(int count)
    {
        // More ids than slots leaves every slot as it was.
        if (count > Chips.Length)
            return;
        int i = 0;
        for (; i < count; i++)
        {
            Chips[i].gameObject.SetActive(true);
        }

        for (; i < Chips.Length; i++)
        {
            Chips[i].gameObject.SetActive(false);
        }
    }
}
