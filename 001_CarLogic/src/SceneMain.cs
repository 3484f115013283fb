using UnityEngine;

/// <summary>
/// 主界面(UIMainScene)
/// </summary>
public class SceneMain : SceneGame
{
    /// <summary>
    /// 登录或重连后第一次进入主界面
    /// </summary>
    public static bool m_IsFirst = true;
    public static bool MainSceneShowed = false;
    public static bool m_CanFocus = true;

    public UIMainScene uiMainScene;

    /// <summary>
    /// The top and bottom menus are created before the main scene starts, which needs their UIRoot.
    /// </summary>
    public override void LoadScene(int subId = 0)
    {
        if (UITopWidget.Current == null)
        {
            UITopWidget.InitCurrent(() => LoadScene(subId));
            return;
        }
        if (UIBottomWidget.Current == null)
        {
            UIBottomWidget.InitCurrent(() => LoadScene(subId));
            return;
        }
        base.LoadScene(subId);
    }

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        m_IsFirst = false;
        uiMainScene = obj != null ? obj.GetComponentInChildren<UIMainScene>() : null;
    }
}
