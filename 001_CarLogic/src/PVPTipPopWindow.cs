/*
 * Queues a modal OK-only message as a pop-up window with priority 2. Pop shows the stored tip text
 * and runs the caller's callback only when the box reports OK. CanPop allows showing only while
 * the current scene's id is in the allowed-scene table and WaitPop is false.
 */
using System;
using System.Collections.Generic;

public class PVPTipPopWindow : BasePopWindow
{
    string strTip;

    bool _waitPop;

    /// <summary>
    /// Scenes where the tip may appear. Only the key is checked, and the constructor seeds the
    /// table with the main scene alone.
    /// </summary>
    readonly Dictionary<SceneId, bool> _canSceneId;

    public PVPTipPopWindow()
    {
        strTip = string.Empty;
        _canSceneId = new Dictionary<SceneId, bool>
        {
            {SceneId.Main, true}
        };
    }

    public string StrTip
    {
        get { return strTip; }
        set { strTip = value; }
    }
    public bool WaitPop
    {
        get { return _waitPop; }
        set { _waitPop = value; }
    }

    public override int Priority()
    {
        return 2;
    }

    public override void Pop(Action callback)
    {
        MsgBox.Show(strTip, MsgBoxType.OK_ONLY, (e) =>
       {
           if (e == MsgBoxEvent.OK)
           {
               if (callback != null)
               {
                   callback();
               }
           }
       });
    }

    public override void Clear()
    {

    }

    public override bool EqualsTo(BasePopWindow wnd)
    {
        if (wnd == null)
            return false;

        VipTipPopWindow wndTmp = wnd as VipTipPopWindow;
        if (wndTmp != null)
        {
            return strTip == wndTmp.StrTip;
        }
        return false;
    }
    /// <summary>
    /// 能不能弹出
    /// </summary>
    /// <returns></returns>
    public override bool CanPop()
    {
        var tempScene = SceneManager.Instance.CurrentScene;
        // A null current scene also blocks the pop.
        if (tempScene != null && _canSceneId.ContainsKey(tempScene.Id) && !WaitPop)
        {
            return true;
        }
        return false;
    }
}
