/*
 * Opens the pet screen. OnEnter makes sure the entered object carries a UIPetMain component and
 * shows it. Loadable allows the scene only when pets are enabled in GlobalConfig and TipManager
 * reports the pet system open.
 */
using UnityEngine;
public class ScenePet : SceneGame
{
    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        // The component is added on first entry and reused on later entries.
        var comp = obj.GetComponent<UIPetMain>();
        if (comp == null)
        {
            comp = obj.AddComponent<UIPetMain>();
        }
        comp.SetVisable(true);
    }

    /// <summary>
    /// This method never calls base.Loadable; when both checks pass, it allows loading with an
    /// empty message.
    /// </summary>
    public override bool Loadable(int subId, out string msg)
    {
        if (!GlobalConfig.IsOpenPet)
        {
            msg = Singleton<UIText>.Instance.GetTextValue("GlobalConfig_IsOpenPet");
            return false;
        }

        if (!TipManager.IsSystemOpen(SystemLimitType.Pet, out msg))
        {
            return false;
        }

        msg = string.Empty;
        return true;
    }
}
