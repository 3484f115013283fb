/// <summary>
/// View contract: init and release, register and unregister, an attached IController, and
/// visibility get, set and notify.
/// </summary>
public interface IView
{
    void Init();

    void Release();

    void OnRegister();

    void UnRegister();

    IController Controller
    {
        get;  
        set;
    }

    void OnVisable(bool val);

    void SetVisable(bool val);

    bool GetVisable();

}
