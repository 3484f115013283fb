/// <summary>
/// 国际化服(GlobalServerViewControl)
/// </summary>
public class SceneGlobalServer : SceneGame
{
}
