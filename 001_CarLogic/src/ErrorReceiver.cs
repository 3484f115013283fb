/*
 * Handles server packets on protocol 100. Sub 100 carries an error code and message, and the code
 * picks what happens: a server disconnect, a ban notice, a resource update, a login conflict, VIP
 * popups, a toast or a plain message box. Sub 107 only shows its message as a toast. Process
 * returns true only for sub 100, so only those packets count as consumed. HandleGameResourceUpdate
 * waits for the user to confirm, then tears the session down and returns to the login update
 * scene.
 */
using System;

public class ErrorReceiver : IModuleReceive
{
    public ErrorReceiver()
    {

    }


    /// <summary>
    /// Returns true for every 100/100 packet, including code 6, which shows nothing. It returns
    /// false for 100/107 after its toast, and for all other packets.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        if (pack.protocolMain == 100 && pack.protocolSub == 100)
        {
            string msg = pack.GetField("rtMsg") as string;
            // Unboxing cast: throws if "rtCode" is missing or is not a boxed int.
            int code = (int)pack.GetField("rtCode");

            if (code == -100)
            {
                Singleton<GlobalManager>.Instance.OnDisconnectByServer(msg);
            }
            else if (code == 1003) //被封禁账号返回
            {
                MsgBox.Show(msg, MsgBoxType.OK_ONLY);
                Singleton<LoginUtily>.Instance.ClearUUID(NetManager.GateWay.ServerName);
            }
            else if (code != 6)
            {
                // Reached for every code except -100, 1003 and 6.
                if (code == -2)
                {
                    //资源服
                    HandleGameResourceUpdate(pack);
                }
                else if (code == -3)
                {
                    UIHelper.StopGameMsgBox(Singleton<UIText>.Instance.GetTextValue("SYSTEM_ERROR_P4"));
                }
                else if (code == -4)
                {
                    UIHelper.LoginTwiceGameMsgBox(Singleton<UIText>.Instance.GetTextValue("SYSTEM_ERROR_LoginByOther"));
                }
                else if (code == -5)
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("SYSTEM_ERROR_LoginRepeat"), MsgBoxType.OK_ONLY
                     , (e) =>
                     {
                         if (EnvUtil.IsBasic())
                         {
                             D.Log("LoginTwiceGameMsgBox with base game ", null);
                             Singleton<LoginUtily>.Instance.ReConnect();
                         }
                     });
                }
                else if (code == 10000)
                {
                    VipTipPopWindow wnd = new VipTipPopWindow();
                    wnd.StrTip = msg;
                    Singleton<PopWindowList>.Instance.Insert(wnd);
                }
                else if (code == 9999)
                {
                    // The packet's level is written into the global player info before the popup
                    // is queued.
                    Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sviplevel = pack.GetField<int>("level");
                    SVipTipPopWindow sVipTip = new SVipTipPopWindow();
                    Singleton<PopWindowList>.Instance.Insert(sVipTip);
                }
                else if (code == 1028)
                {
                    Toast.MakeText(msg, 2f, ToastMark.correct);
                }
                else
                {
                    MsgBox.Show(msg, MsgBoxType.OK_ONLY);
                }
            }
            return true;
        }
        else if (pack.protocolMain == 100 && pack.protocolSub == 107)
        {
            string msg = pack.GetField("rtMsg") as string;
            // An empty or missing message shows no toast.
            if (!string.IsNullOrEmpty(msg))
            {
                Toast.MakeText(msg, 2f, ToastMark.correct);
            }
        }
        return false;
    }

    /// <summary>
    /// Queries for an update and reads the message at once. It shows the message box after a
    /// one-second delay, and the teardown runs only when the box is closed.
    /// </summary>
    public void HandleGameResourceUpdate(NetModule.NetPacket pkg)
    {
        SystemInfoUtil.QueryUpdate();
        string msg = pkg.GetField<string>("rtMsg");

        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
        {
            MsgBox.Show(msg, MsgBoxType.OK_ONLY, delegate (MsgBoxEvent e)
            {

                if (EnvUtil.IsSdk())
                {
                    CommonSdkInstance.Instance.ResetLoginState();
                }

                // Removed before Disconnect, so this deliberate disconnect is not routed to
                // GlobalManager's error handler.
                NetManager.GateWay.OnNetError -= new Action<string>(Singleton<GlobalManager>.Instance.OnNetError);
                NetManager.GateWay.Disconnect();
                Singleton<GlobalManager>.Instance.StopHeartRev();
                SceneMain.m_IsFirst = true;
                UITopWidget.Current.Visable = false;
                UIBottomWidget.Current.Visable = false;
                Singleton<CarRaceGlobal.GlobalData>.Instance.bIsLoginOut = true;
                // Tables are released and the config state is reset to NONE, so both load again
                // after the next login.
                TableReader.ReleaseAll();
                ConfigLoader.ConfigState = CarRaceGlobal.DataState.NONE;
                Singleton<LoginUtily>.Instance.ClearPlayerData();

                // The scene switches only once the server list request calls back.
                Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.RequestServerList(delegate
                {
                    D.Log("Loading LoginUpdate", null);
                    Singleton<SceneManager>.Instance.SetScene(SceneId.LoginUpdate);
                });
            });
        }, 1f);
    }


    public void ClearAllAction()
    {
    }
}
