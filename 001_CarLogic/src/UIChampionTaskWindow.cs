/// <summary>
/// Champion task window; its UITaskChampionTask table fills itself when shown.
/// </summary>
public class UIChampionTaskWindow : UIWindow
{
}
