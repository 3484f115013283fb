/// <summary>
/// Lazy singleton: the first Instance access creates T and calls its Init once. While T is being
/// built, Instance is null (PlayerData's field initialiser reads GlobalData.Instance).
/// </summary>
public class Singleton<T> where T : class, IInit, new()
{
    protected static T instance;
    static bool creating;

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
