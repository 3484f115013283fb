/// <summary>
/// Pushes the roulette scene with subId 0 through the SceneManager.
/// </summary>
public class SceneRoulette : SceneGame
{
	private static string path = "ResUIPrefabs/HotScene/RoulettePrefab";

	public static void createWindow()
	{
		Singleton<SceneManager>.Instance.PushScene(SceneId.Roulette, 0);
	}
}
