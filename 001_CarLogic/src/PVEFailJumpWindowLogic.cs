/*
 * Shows a failure window with three buttons that take the player to the shop, the garage or the
 * driving-licence scene. One click handler serves all three and picks the target by the clicked
 * object's name.
 */
using UnityEngine;

/// <summary>
/// 失败提示跳转窗口
/// </summary>
public class PVEFailJumpWindowLogic : UIBehaviour
{
    private UIEventCollections ec;

    public override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnRegister()
    {
        ec = gameObject.GetComponent<UIEventCollections>();
        // All three buttons share one handler. Each name registered here must match a case label
        // in OnButtonGoToClick exactly, or its click does nothing.
        ec.AddClick("0ButtonGoToShop", OnButtonGoToClick, false);
        ec.AddClick("1ButtonGoToRefit", OnButtonGoToClick, false);
        ec.AddClick("2ButtonGoToDriverLicense", OnButtonGoToClick, false);
    }

    public override void OnRelease()
    {
    }

    private void OnButtonGoToClick(GameObject target)
    {
        // An object name that matches no case falls through without pushing a scene.
        switch (target.name)
        {
            case "0ButtonGoToShop":
                Singleton<SceneManager>.Instance.AutoPush<SceneGame>(SceneId.Shop, 0, false);
                break;
            case "1ButtonGoToRefit":
                Singleton<SceneManager>.Instance.AutoPush<SceneGame>(SceneId.Garage, 0, false);
                break;
            case "2ButtonGoToDriverLicense":
                Singleton<SceneManager>.Instance.AutoPush<SceneGame>(SceneId.DriveLicense, 0, false);
                break;
        }
    }
}
