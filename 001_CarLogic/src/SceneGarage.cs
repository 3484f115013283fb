/// <summary>
/// 车库(GarageViewCtrl); remembers the shown car and the panel to reopen
/// </summary>
public class SceneGarage : SceneGame
{
    public static int carId = -1;
    public static GarageSubSceneType subSceneType = GarageSubSceneType.None;

    public override void LoadScene(int subId = 0)
    {
        subSceneType = (GarageSubSceneType)subId;
        base.LoadScene(subId);
    }
}
