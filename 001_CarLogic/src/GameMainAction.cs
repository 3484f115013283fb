/*
 * Process-wide singleton holding callback delegates for several update notifications: login
 * reward, gamble, archive, guild, discount, activity, account, sign reminder and player info. Init
 * runs on first access to Instance and again from ClearActions. It sets every delegate to an empty
 * lambda, so the delegate stays non-null through the Add_ and Remove_ calls, and ClearActions
 * drops every subscriber at once. Each Add_ method removes before adding, so registering the same
 * callback twice leaves one copy.
 */
using System;
public class GameMainAction
{
    /// <summary>
    /// Created lazily by the Instance getter; Init runs right after construction, so the first
    /// caller always sees initialized delegates.
    /// </summary>
    private static GameMainAction instance = null;
    public static GameMainAction Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameMainAction();
                instance.Init();
            }
            return instance;
        }
    }   
    /// <summary>
    /// Replaces, rather than clears, each delegate with a no-op. Any subscriber still attached is
    /// discarded.
    /// </summary>
    private void Init()
    {    
        onReceiveUpdateLoginReword = (o1) => { };
        onReceiveUpdateGamble = (o1) => { };
        onReceiveUpdateArchive = (o1) => { };
        onReceiveUpdateGuild = () => { };
        onReceiveUpdateDiscount = (o1) => { };
        onReceiveUpdateActivity = (o1) => { };
        onReceiveUpdateAccount = () => { };
        onReceiveUpdateSignTixing = (o1) => { };
        onReceiveUpdatePlayerInfo = () => { };
    }

    public Action<bool> onReceiveUpdateLoginReword;
    /// <summary>
    /// Removing first makes the add idempotent: a screen that subscribes on every enable gets one
    /// invocation per event, not one per enable.
    /// </summary>
    public void Add_onReceiveUpdateLoginReword(Action<bool> callback)
    {
        onReceiveUpdateLoginReword -= callback;
        onReceiveUpdateLoginReword += callback;
    }
    /// <summary>
    /// Removing a callback that was never added leaves the delegate unchanged; the empty lambda
    /// from Init keeps it non-null.
    /// </summary>
    public void Remove_onReceiveUpdateLoginReword(Action<bool> callback)
    {
        onReceiveUpdateLoginReword -= callback;
    }

    public Action<bool> onReceiveUpdateGamble;
    public void Add_onReceiveUpdateGamble(Action<bool> callback)
    {
        onReceiveUpdateGamble -= callback;
        onReceiveUpdateGamble += callback;
    }
    public void Remove_onReceiveUpdateGamble(Action<bool> callback)
    {
        onReceiveUpdateGamble -= callback;
    }

    public Action<bool> onReceiveUpdateArchive;
    public void Add_onReceiveUpdateArchive(Action<bool> callback)
    {
        onReceiveUpdateArchive -= callback;
        onReceiveUpdateArchive += callback;
    }
    public void Remove_onReceiveUpdateArchive(Action<bool> callback)
    {
        onReceiveUpdateArchive -= callback;
    }

    public Action onReceiveUpdateGuild;
    public void Add_onReceiveUpdateGuild(Action callback)
    {
        onReceiveUpdateGuild -= callback;
        onReceiveUpdateGuild += callback;
    }
    public void Remove_onReceiveUpdateGuild(Action callback)
    {
        onReceiveUpdateGuild -= callback;
    }

    public Action<bool> onReceiveUpdateDiscount;
    public void Add_onReceiveUpdateDiscount(Action<bool> callback)
    {
        onReceiveUpdateDiscount -= callback;
        onReceiveUpdateDiscount += callback;
    }
    public void Remove_onReceiveUpdateDiscount(Action<bool> callback)
    {
        onReceiveUpdateDiscount -= callback;
    }

    public Action<bool> onReceiveUpdateActivity;
    public void Add_onReceiveUpdateActivity(Action<bool> callback)
    {
        onReceiveUpdateActivity -= callback;
        onReceiveUpdateActivity += callback;
    }
    public void Remove_onReceiveUpdateActivity(Action<bool> callback)
    {
        onReceiveUpdateActivity -= callback;
    }

    public Action onReceiveUpdateAccount;
    public void Add_onReceiveUpdateAccount(Action callback)
    {
        onReceiveUpdateAccount -= callback;
        onReceiveUpdateAccount += callback;
    }
    public void Remove_onReceiveUpdateAccount(Action callback)
    {
        onReceiveUpdateAccount -= callback;
    }

    /// <summary>
    /// Reset by Init like the others but has no Add_/Remove_ pair in this class.
    /// </summary>
    public Action<int> onReceiveUpdateSignTixing;

    public Action onReceiveUpdatePlayerInfo;
    public void Add_onReceivePlayerInfo(Action callback)
    {
        onReceiveUpdatePlayerInfo -= callback;
        onReceiveUpdatePlayerInfo += callback;
    }
    public void Remove_onReceivePlayerInfo(Action callback)
    {
        onReceiveUpdatePlayerInfo -= callback;
    }

    /// <summary>
    /// Re-running Init detaches all listeners of every delegate, including ones added through the
    /// public fields.
    /// </summary>
    public void ClearActions()
    {
        Init();
    }
}
