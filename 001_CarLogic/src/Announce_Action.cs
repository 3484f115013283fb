/*
 * Lazily created singleton holding four announcement callbacks. Init sets each one to an empty
 * lambda, so they can be invoked without null checks. ClearActions drops every subscriber by
 * assigning those no-ops again.
 */
using System;

public class Announce_Action
{
    static Announce_Action instance;

    public System.Action onReceiveAnnounceList;
    public System.Action onReceiveBrocastSingle;
    public System.Action onUpdateBrocast;
    public System.Action onDeleteBrocast;

    public static Announce_Action Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Announce_Action();
                instance.Init();
            }
            return instance;
        }
    }
    void Init()
    {
        onReceiveAnnounceList = () => { };
        onReceiveBrocastSingle = () => { };
        onUpdateBrocast = () => { };
        onDeleteBrocast = () => { };
    }

    public void ClearActions()
    {
        Init();
    }
}
