/// <summary>
/// 游戏介绍(UIGameIntroduce)
/// </summary>
public class SceneGameIntroduce : SceneGame
{
}
