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
}
