/// <summary>
/// Data contract with paired Init and Release lifecycle calls.
/// </summary>
public interface IData
{
    void Init();
    void Release();  
}
