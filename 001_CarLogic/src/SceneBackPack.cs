/// <summary>
/// On entry, passes this scene's subId to the BackPackViewCtrl on the entered object.
/// </summary>
public class SceneBackPack : SceneGame
{
    public override void OnEnter(UnityEngine.GameObject obj)
    {
        base.OnEnter(obj);

        obj.GetComponent<BackPackViewCtrl>().LoadScene(subId);
    }
}
