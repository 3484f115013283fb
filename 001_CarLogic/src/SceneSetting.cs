/// <summary>
/// Scene type that adds nothing to SceneGame; all behaviour is inherited.
/// </summary>
public class SceneSetting : SceneGame
{
}
