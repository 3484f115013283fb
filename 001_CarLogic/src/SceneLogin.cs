using UnityEngine;

/// <summary>
/// 更新界面(LoginSceneUpdate): server list, resources and config tables before login
/// </summary>
public class SceneLoginUpdate : SceneGame
{
}

/// <summary>
/// 登录界面(LoginSceneCtrl)
/// </summary>
public class SceneLogin : SceneGame
{
    /// <summary>
    /// The top and bottom menus are loaded while the player logs in: the login answer (10/23)
    /// updates them before the main scene opens.
    /// </summary>
    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        UITopWidget.InitCurrent();
        UIBottomWidget.InitCurrent();
    }
}
