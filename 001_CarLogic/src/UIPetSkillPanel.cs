/*
 * Lists the selected pet's skills in a repeat widget. Init finds the scroll view and the table.
 * Showing the panel requests the pet's details from PetData and fills the list in the callback.
 * UpdateUI gives each row one line formatted with the locked or unlocked text template.
 */
using UnityEngine;

public class UIPetSkillPanel : BaseView
{
    private GameObject scrollView;
    private UIRepeat repeat;
    private GameObject template;

    public PetNetVo SelectedPet;
    public PetData ThePetData;
    public PlayerData ThePlayerData;
    /// <summary>
    /// Both templates are read from UIText when the panel object is constructed.
    /// </summary>
    private string FormatUnLockSkill = Singleton<UIText>.Instance.GetTextValue("PetSkillPanelUnLock");
    private string FormatLockSkill = Singleton<UIText>.Instance.GetTextValue("PetSkillPanelLock");

    public UIPetSkillPanel()
    { }

    public override void Init()
    {
        scrollView = transform.Find("_ScrollView").gameObject;
        repeat = transform.Find("_ScrollView/Offset/_Table").gameObject.GetComponent<UIRepeat>();
    }

    public override void Release()
    { }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            ThePetData.ReqPetDetail(SelectedPet, () =>
            {
                UpdateUI();
            });
        }
    }

    protected virtual void UpdateUI()
    {
        if (SelectedPet == null)
        {
            return;
        }
        PetSkillNetVo[] list = SelectedPet.skills;
        // Each row takes the skill at its index and fills the template with the skill name, the
        // config description and PetData's skill description. The row count is set only after this
        // callback is assigned.
        repeat.OnReachCallBack = (obj, index) =>
        {
            PetSkillNetVo vo = list[index];
            UILabel label = obj.transform.Find("_LabelDetail").GetComponent<UILabel>();
            string text = string.Empty;
            string desc = PetData.GetSkillDes(SelectedPet, vo);
            if (vo.IsLocked)
            {
                text += UIText.Str(FormatLockSkill, new object[] { vo.skillName, vo.CfgVo.description, desc });
            }
            else
            {
                text += UIText.Str(FormatUnLockSkill, new object[] { vo.skillName, vo.CfgVo.description, desc });
            }
            label.text = text;
        };
        repeat.Count = list.Length;
    }
}
