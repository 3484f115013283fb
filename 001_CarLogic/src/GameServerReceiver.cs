/*
 * Handles one module's packets by sub-type: 2 moves the gateway connection to the game server at
 * the packet's address and port and logs the role in, 4 shows or updates a login queue box, and 6
 * reconnects the battle connection. The queue box in msgbox is shared state: the waiting handler
 * creates it once and then only updates its text, while login and the box's exit action clear it.
 * Process returns false for every sub-type.
 */
using UnityEngine;

public class GameServerReceiver : IModuleReceive
{
    /// <summary>
    /// Queue message box; null means none is shown, so the next waiting packet creates a new one.
    /// </summary>
    MsgBox msgbox;

    public GameServerReceiver() { }

    public bool Process(NetModule.NetPacket pack)
    {
        switch (pack.protocolSub)
        {
            case 2:
                GameServerLogin(pack);
                break;
            case 4:
                GameServerWaiting(pack);
                break;
            case 6:
                RoomServerConnect(pack);
                break;
        }
        return false;
    }

    void GameServerLogin(NetModule.NetPacket pack)
    {
        // An optional OnGetGameServerInfoOK hook runs first and must call next for the reconnect
        // step to run; without a hook the chain goes on at once.
        Async.Start().Then(next =>
        {
            if(null != Singleton<LoginUtily>.Instance.OnGetGameServerInfoOK)
                Singleton<LoginUtily>.Instance.OnGetGameServerInfoOK(next);
            else
                next();
        }).Then(() =>
        {
            D.Log("[110,2] Back");
            if (null != msgbox)
            {
                msgbox.ClearAll();
                msgbox = null;
            }

            D.Log("[Main_Ipd] GameServerLogin");
            // Disconnects before changing type, Url and Port, so that the next connection uses the
            // new values.
            NetManager.GateWay.Disconnect();
            NetManager.GateWay.ServerType = "GameServer";
            NetManager.GateWay.Url = pack.GetField<string>(FieldName.SI_ADDR);
            NetManager.GateWay.Port = pack.GetField<int>(FieldName.SI_PORT);

            PlayerData data = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
            AccountSend.RoleActorLogin((int)data.AccountId, data.PlayerId);

            Singleton<GlobalManager>.Instance.StartHeartRev();
        });
    }

    void GameServerWaiting(NetModule.NetPacket pack)
    {
        Loading.DismissImmediate(LoadingKey.Global);

        int pos = pack.GetField<int>("pos");
        int time = pack.GetField<int>("time");
        // A time of 0 shows the estimating text instead of "0 minutes".
        string ti = (time == 0 ? UIText.Str("估算中...") : (time+UIText.Str("分钟")));
        string msg = string.Format(UIText.Str("Login_GateWayWaiting"), pos, ti);

        if (null == msgbox)
        {
            DataAmbush.OnEvent(AmbushEvent.startQueue);

            System.Action<MsgBoxEvent> nextstepAction = (MsgBoxEvent evt) =>
            {
                DataAmbush.OnEvent(AmbushEvent.cancelQueue);

                // Exiting the queue drops the gateway connection and clears msgbox, so a later
                // waiting packet opens a fresh box.
                NetManager.GateWay.Disconnect();
                msgbox = null;
            };

            msgbox = MsgBox.Show(UIText.Str("登录状态"), msg, UIText.Str("退出排队"), nextstepAction);
        }
        else
            msgbox.UpdateMsg(msg);
    }

    void RoomServerConnect(NetModule.NetPacket pack)
    {
        D.Log("[Main_Ipd] RoomServerConnect");
        // With the second socket off, the battle connection is left as it is.
        if (!GlobalConfig.IsOpenTwoSocket)
        {
            return;
        }
        NetManager.GameBattle.Disconnect();
        NetManager.GameBattle.RoomSession = pack.GetField<int>("session");
        NetManager.GameBattle.Url = pack.GetField<string>("addr");
        // With UDP, the port comes from "udpPort" and the socket type is set to UDP before
        // Connect.
        if (GlobalConfig.IsCarPackUDP)
        {
            NetManager.GameBattle.Port = pack.GetField<int>("udpPort");
        }
        else
        {
            NetManager.GameBattle.Port = pack.GetField<int>("port");
        }
        if (GlobalConfig.IsCarPackUDP)
        {
            NetManager.GameBattle.setSocketType(SocketCtrl.SocketType.UDPSocket);
        }
        NetManager.GameBattle.Connect();
    }

    #region IModuleReceive Members
    public void ClearAllAction() { }
    #endregion
}
