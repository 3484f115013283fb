/// <summary>
/// Controller base that adds a settable IView reference and keeps Init and Release abstract.
/// </summary>
public abstract class ViewController : BaseController
{
    public virtual IView View
    {
        get;
        set;
    }
}
