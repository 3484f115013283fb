/*
 * A skill panel for another player's pet: when shown, it requests the pet's details with that
 * player's id and redraws the list once they arrive.
 */
using CarRaceGlobal;

public class UIPetSkillOtherPanel : UIPetSkillPanel
{
    public UIPetSkillOtherPanel()
    { }

    public override void SetVisable(bool val)
    {
        gameObject.SetActive(val);
        if (val)
        {
            ThePetData.ReqPetDetail(SelectedPet, ThePlayerData.PlayerId, () =>
            {
                UpdateUI();
            });
        }
    }
}
