/// <summary>
/// 社团(UIGuildScene)
/// </summary>
public class SceneGuild : SceneGame
{
    /// <summary>
    /// 打开时要显示的社团, 0为自己的社团
    /// </summary>
    public int GuildIdJoin;

    public override void OnExit()
    {
        base.OnExit();
        GuildIdJoin = 0;
    }
}
