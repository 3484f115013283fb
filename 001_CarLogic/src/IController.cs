/// <summary>
/// Controller contract with paired Init and Release lifecycle calls.
/// </summary>
public interface IController
{
    void Init();
    void Release();
}
