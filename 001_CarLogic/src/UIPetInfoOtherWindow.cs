/// <summary>
/// Shows another player's pet. Init hides the feed and phase tabs and re-lays their grid, the base
/// tab also hides the show and hide buttons, and the skill tab swaps in UIPetSkillOtherPanel.
/// </summary>
public class UIPetInfoOtherWindow : UIPetInfoWindow
{
    public UIPetInfoOtherWindow()
    {
    }

    public override void Init()
    {
        base.Init();
        toggle2Feed.gameObject.SetActive(false);
        toggle3Phase.gameObject.SetActive(false);

        // 对宠物技能/宠物详情重新排序
        var grid = toggle2Feed.GetComponentInParent<UIGrid>();
        // hideInactive together with repositionNow makes the grid close the gaps left by the two
        // hidden tabs.
        grid.hideInactive = true;
        grid.repositionNow = true;
    }

    public override void Release()
    {
        base.Release();
    }

    protected override void OnToggle0BaseClick()
    {
        base.OnToggle0BaseClick();
        if (toggle0Base.value)
        {
            panelBase.ButtonShow.gameObject.SetActive(false);
            panelBase.ButtonHide.gameObject.SetActive(false);
        }
    }

    protected override void OnToggle1SkillClick()
    {
        if (toggle1Skill.value)
        {
            // The panel's GameObject is kept, but its UIPetSkillPanel component is destroyed
            // immediately and replaced by UIPetSkillOtherPanel. That panel then gets the same pet,
            // pet data and player data before it is made visible.
            ThePetData.GetPanel<UIPetSkillPanel>(delegate (UIPetSkillPanel panel)
            {
                var obj = panel.gameObject;
                if (panel != null)
                {
                    DestroyImmediate(panel);
                }

                panelSkill = obj.AddComponent<UIPetSkillOtherPanel>();

                SetPanel(panelSkill.gameObject);
                panelSkill.SelectedPet = SelectedPet;
                panelSkill.ThePetData = ThePetData;
                panelSkill.ThePlayerData = ThePlayerData;
                SetTheVisable(panelSkill.gameObject);
            });
        }
    }
}
