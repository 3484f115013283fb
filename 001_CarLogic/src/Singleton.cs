/// <summary>
/// Lazy singleton: the first Instance access creates T and calls its Init once. While T is being
/// built, Instance is null (PlayerData, built by GlobalData, checks for that).
/// </summary>
public class Singleton<T> where T : class, IInit, new()
{
    protected static T instance;
    static bool creating;

    // Made when the type is first used, as subclasses read instance directly (Loading.ShowSimple).
    static Singleton()
    {
        var made = Instance;
    }

    public static T Instance
    {
        get
        {
            if (instance == null && !creating)
            {
                creating = true;
                try { instance = new T(); } finally { creating = false; }
                instance.Init();
            }
            return instance;
        }
    }
}
