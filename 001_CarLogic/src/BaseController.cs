/// <summary>
/// Abstract controller base that implements IController and leaves Init and Release for subclasses
/// to define.
/// </summary>
public abstract class BaseController : IController
{
        public abstract void Init();

        public abstract void Release();
}
