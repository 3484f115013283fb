/// <summary>
/// 抢占泊车(UIGrabParking)
/// </summary>
public class SceneGrabParking : SceneGame
{
}
