/*
 * Keeps one lazily created shared instance whose public Action fields are callback slots for
 * option replies: find password, change password, bind, feedback and CD-key results. Init fills
 * every slot with an empty lambda, so callers can invoke a slot without a null check. ClearAction
 * reruns Init, which drops every subscriber at once.
 */
using NetModule;
using System;
using System.Collections.Generic;

public class OptionAction
{
    private static OptionAction instance;
    public OptionAction() { }

    public static OptionAction Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new OptionAction();
                instance.Init();
            }
            return instance;
        }
    }

    public Action<int> onReceiveFindPass;
    public Action onReceiveChangePass;
    public Action<int> onReceiveBind;
    public Action<bool> onReceiveBindBool;
    public Action<int> onReceiveFeedBack;
    public Action<int, List<NetPacket>> onReceiveCDkey;

    private void Init()
    {
        onReceiveFindPass = (result) => { };
        onReceiveChangePass = () => { };
        onReceiveBind = (result) => { };
        onReceiveBindBool = (result) => { };
        onReceiveFeedBack = (result) => { };
        onReceiveCDkey = (result, list) => { };
    }

    public void AddAccountBindBoolListener(Action<bool> calback)
    {
        // Removing first makes the add idempotent: registering the same delegate twice still
        // leaves it subscribed once, so one reply invokes it once.
        onReceiveBindBool -= calback;
        onReceiveBindBool += calback;
    }

    public void RemoveAccountBindBoolListener(Action<bool> callback)
    {
        onReceiveBindBool -= callback;
    }

    public void ClearAction()
    {
        Init();
    }
}
