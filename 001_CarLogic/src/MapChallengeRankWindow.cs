/// <summary>
/// Scene whose static createWindow pushes the map challenge rank scene.
/// </summary>
class MapChallengeRankWindow : SceneGame
{
    public static void createWindow()
    {
        Singleton<SceneManager>.Instance.PushScene(SceneId.MapChallengeRank);
    }
}
