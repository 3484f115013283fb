/*
 * Chat scene that forwards loading and teardown to ChatMain, blocks the guild-member tab for
 * players without a guild, and borrows the previous scene's top menu.
 */
using UnityEngine;

public class SceneChat : SceneGame
{
    public SceneChat()
    {
    }
    public override void LoadScene(int subId = 0)
    {
        ChatMain.GetInstance().LoadScene(subId);
    }

    public override bool Loadable(int subId, out string msg)
    {
        msg = string.Empty;
        if (subId != (int)ChatSubId.MENU_Guild_Member)
        {
            return true;
        }
        if (!GuildDefine.HadGuild())
        {
            msg = Singleton<UIText>.Instance.GetTextValue("GetGuildFriendFail");
            return false;
        }
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        ChatMain.GetInstance().OnDestroy();
    }

    public override void OnEnter(GameObject obj)
    {
        SceneGame preScene = PreviousScene;
        // Copied before base.OnEnter so entry uses the previous scene's menu; PreviousScene must
        // not be null.
        TopWidgetMenu = preScene.TopWidgetMenu;
        base.OnEnter(obj);
    }
}
