/// <summary>
/// Scene contract with OnInit, OnOpen and OnClose lifecycle hooks.
/// </summary>
public interface IScene
{
    void OnInit();
    void OnOpen();
    void OnClose();
}
