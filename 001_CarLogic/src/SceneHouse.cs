/// <summary>
/// 房屋(HouseViewCtrl)
/// </summary>
public class SceneHouse : SceneGame
{
}
