/// <summary>
/// Lazy singleton: the first Instance access creates T and calls its Init once.
/// </summary>
public class Singleton<T> where T : class, IInit, new()
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
                instance.Init();
            }
            return instance;
        }
    }
}
