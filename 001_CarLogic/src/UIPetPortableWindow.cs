/*
 * A reduced pet info window that reuses UIPetInfoWindow, hides the feed and phase tabs, and
 * overrides the base and skill tabs. After the tabs are hidden, their UIGrid is set to skip
 * inactive children and lay out again, so the remaining tabs close the gap. The base tab loads a
 * UIPetBasePanel with its show, hide, owned and unowned buttons hidden. The skill tab loads a
 * UIPetShopSkillPanel. Each panel gets the window's selected pet, pet data and player data.
 */
using CarRaceGlobal;
using UnityEngine;

public class UIPetPortableWindow : UIPetInfoWindow
{
    public UIPetPortableWindow()
    { }

    public override void Init()
    {
        base.Init();
        toggle2Feed.gameObject.SetActive(false);
        toggle3Phase.gameObject.SetActive(false);
        UIGrid grid = toggle2Feed.GetComponentInParent<UIGrid>();
        grid.hideInactive = true;
        grid.repositionNow = true;
    }

    public override void Release()
    {
        base.Release();
    }

    /// <summary>
    /// Acts only when the toggle is on; the panel arrives through GetPanel's callback, and its data
    /// fields are set before SetTheVisable is called.
    /// </summary>
    protected override void OnToggle0BaseClick()
    {
        if (toggle0Base.value)
        {
            ThePetData.GetPanel<UIPetBasePanel>(panel =>
            {
                panelBase = panel;
                SetPanel(panelBase.gameObject);
                panelBase.SelectedPet = SelectedPet;
                panelBase.ThePetData = ThePetData;
                panelBase.ThePlayerData = ThePlayerData;
                SetTheVisable(panelBase.gameObject);
                panelBase.ButtonShow.gameObject.SetActive(false);
                panelBase.ButtonHide.gameObject.SetActive(false);
                panelBase.ButtonOwned.gameObject.SetActive(false);
                panelBase.ButtonUnOwned.gameObject.SetActive(false);
            });
        }
    }

    protected override void OnToggle1SkillClick()
    {
        if (toggle1Skill.value)
        {
            ThePetData.GetPanel<UIPetShopSkillPanel>(panel =>
            {
                panelSkill = panel;
                SetPanel(panelSkill.gameObject);
                panelSkill.SelectedPet = SelectedPet;
                panelSkill.ThePetData = ThePetData;
                panelSkill.ThePlayerData = ThePlayerData;
                SetTheVisable(panelSkill.gameObject);
            });
        }
    }
}
