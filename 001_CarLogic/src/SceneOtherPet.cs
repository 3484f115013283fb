/*
 * Shows another player's pet screen. OnEnter attaches a UIPetOtherMain component to the entered
 * object if it is missing and makes it visible. UpdateConfig titles the top widget with
 * thePlayerData's name.
 */
using CarLogic;
using UnityEngine;

public class SceneOtherPet : SceneGame
{
    public PetData thePetData;
    public PlayerData thePlayerData;

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        var comp = obj.GetComponent<UIPetOtherMain>();
        if (comp == null)
        {
            comp = obj.AddComponent<UIPetOtherMain>();
        }
        comp.SetVisable(true);
    }

    public override void UpdateConfig()
    {
        base.UpdateConfig();
        // With no player data, the title set by base.UpdateConfig is left as it is.
        if (thePlayerData != null)
        {
            UITopWidget.Current.Title = UIText.Str("SceneOtherPet_Title", thePlayerData.PlayerName);
        }
    }
}
