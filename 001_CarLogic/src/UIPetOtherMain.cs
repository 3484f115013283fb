/*
 * Shows another player's pets, such as a friend's, reusing UIPetMain's layout. The capture, help
 * and reset buttons are hidden, and a button leads back to one's own pets. Data comes from the
 * other-pet scene, and the list shows only owned pets, without tabs. Selecting a pet moves only
 * the local highlight and sends no request.
 */
using UnityEngine;

/// <summary>
/// 其他人在看主界面， 比如好友的
/// </summary>
public class UIPetOtherMain : UIPetMain
{
    public UIPetOtherMain()
    {

    }

    public override void Init()
    {
        base.Init();
        buttonResetShowPlace.gameObject.SetActive(false);
        buttonHelpDetail.gameObject.SetActive(false);
        buttonCapture.gameObject.SetActive(false);
        buttonMyPet.gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces the base version without calling base.SetVisable. Data comes from SceneOtherPet,
    /// pets are requested for the viewed player's id, and no selection or guide is set up.
    /// </summary>
    public override void SetVisable(bool val)
    {
        SceneOtherPet scene = Singleton<SceneManager>.Instance.GetScene<SceneOtherPet>(SceneId.OtherPet);
        ThePetData = scene.thePetData;
        ThePetData.MainView = this;
        ThePlayerData = scene.thePlayerData;
        if (!val)
            return;

        BuildModel(() =>
            {
                ThePetData.ReqPets(ThePlayerData.PlayerId, () =>
                {
                    UpdateUI();
                });
            });
    }

    /// <summary>
    /// Opens the list straight onto the owned pets, since the tabs stay hidden here.
    /// </summary>
    protected override void OnButtonMyBackClick()
    {
        rightAnchor.SetActive(true);
        buttonMyBack.gameObject.SetActive(false);
        wrapTable.startIndex = 0;
        pets = ThePetData.OwnedPetList;
        wrapTable.ItemCount = pets.Count;
    }

    protected override void OnButtnCloseBackPackageClick()
    {
        rightAnchor.SetActive(false);
        buttonMyBack.gameObject.SetActive(true);
    }

    protected override void OnInfoButtonClick(GameObject target)
    {
        ThePetData.GetPanel<UIPetInfoOtherWindow>((wnd) =>
        {
            UIEventListener eventListener = UIEventListener.Get(target);
            PetNetVo petVo = eventListener.parameter as PetNetVo;
            wnd.transform.parent = Utils.GetUICamera("UIRoot").transform;
            wnd.transform.localScale = Vector3.one;
            wnd.transform.localPosition = Vector3.zero;
            wndInfo = wnd;
            wndInfo.SelectedPet = petVo;
            wndInfo.ThePetData = ThePetData;
            wndInfo.ThePlayerData = ThePlayerData;
            wndInfo.SetVisable(true);
        });
    }

    /// <summary>
    /// The highlight moves only when a pet is already selected and a different one is tapped.
    /// </summary>
    protected override void OnPetItemClick(GameObject target)
    {
        UIEventListener eventListener = UIEventListener.Get(target);
        PetNetVo petVo = eventListener.parameter as PetNetVo;
        if (SelectedPet == null || SelectedPet.petId == petVo.petId)
        {
            return;
        }
        else
        {
            SelectedPet = petVo;
        }
        wrapTable.WrapValue();
    }
}
