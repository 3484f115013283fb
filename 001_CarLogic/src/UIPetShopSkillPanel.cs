/*
 * A skill panel that builds the pet's skill list from its config instead of requesting details
 * each time it is shown, then draws that list with the base UpdateUI.
 */
using System.Collections.Generic;
using CarRaceGlobal;

public class UIPetShopSkillPanel : UIPetSkillPanel
{
    public UIPetShopSkillPanel()
    { }

    public override void SetVisable(bool val)
    {
        gameObject.SetActive(val);
        if (val)
        {
            BuildSkills();
            UpdateUI();
        }
    }

    void BuildSkills()
    {
        List<PetCfgVo.PetSkillCfgInner> inner = SelectedPet.CfgVo.innerSkills;
        int count = inner.Count;
        // Overwrites SelectedPet.skills: a skill whose config level is above 1 gets level -1, and
        // every other skill gets level 1.
        SelectedPet.skills = new PetSkillNetVo[count];
        for (int i = 0; i < count; i++)
        {
            PetCfgVo.PetSkillCfgInner skillTarget = inner[i];
            PetSkillNetVo skill = new PetSkillNetVo();
            skill.skillId = skillTarget.skillid;
            skill.skillLevel = 1;
            if (skillTarget.level > 1)
            {
                skill.skillLevel = -1;
            }
            SelectedPet.skills[i] = skill;
        }
    }
}
