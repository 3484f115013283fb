/*
 * Owns the game's socket controllers. A gateway SocketCtrl carries normal traffic, and a separate
 * battle SocketCtrl is used only when GlobalConfig.IsOpenTwoSocket is on. Awake makes the first
 * instance the singleton, builds the gateway with this component's HeartInterval, and records
 * controllers by name. GSend always uses the gateway, while RSend prefers the battle socket and
 * falls back to the gateway. Pause, resume and quit events become pause/restart packets, Timeout
 * updates and controller teardown.
 */
using System.Collections.Generic;
using UnityEngine;
using CarLogic;

public class NetManager : AbstractView
{
    private static string SOCKET_GATEWAY = "GateWay";
    private static string SOCKET_GAMEBATTLE = "GameBattle";

    private static NetManager _Instance;
    private static SocketCtrl _GateWay;                         //网关socket 控制器
    private static SocketCtrl _GameBattle;                      //游戏中socket 控制器
    public float HeartInterval;

    /// <summary>
    /// Created in Awake; AddSocket writes into it, so AddSocket relies on Awake having run.
    /// </summary>
    private static Dictionary<string, SocketCtrl> m_dicSocketCtrl;

    public bool PrintSend = true;
    public bool PrintReceive = true;
    public bool PrintBytes = false;
    private bool PrintGameBattleSend = false;

    private System.DateTime RSendTime;

    public bool bEntrySDK = false;

    /// <summary>
    /// Set by OnApplicationQuit; from then on GateWay and GameBattle return null instead of
    /// creating controllers.
    /// </summary>
    private static bool _isApplicationQuit = false;

    private int printRSendInterval = 10;

    public bool getbEntrySDK()
    {
        return bEntrySDK;
    }

    public void setbEntrySDK(bool val)
    {
        bEntrySDK = val;
    }

    public static NetManager Instance
    {
        get
        {
            return _Instance;
        }
    }

    // 网关socket 控制器    
    public static SocketCtrl GateWay
    {
        get
        {
            if (_isApplicationQuit) return null;

            if (_GateWay == null)
            {
                GameObject socket = new GameObject(typeof(SocketCtrl).Name);
                _GateWay = socket.AddComponent<SocketCtrl>();
                // 标记为网关socket
                _GateWay.isGateWay = true;
                DontDestroyOnLoad(_GateWay);
                AddSocket(_GateWay, SOCKET_GATEWAY);
            }
            return _GateWay;
        }
    }
    public static SocketCtrl GameBattle
    {
        get
        {
            if (_isApplicationQuit) return null;

            // With a single socket configured, battle traffic shares the gateway, and this returns
            // the _GateWay field as it stands.
            if (!GlobalConfig.IsOpenTwoSocket)
                return _GateWay;

            if (_GameBattle == null)
            {
                GameObject socket = new GameObject(typeof(SocketCtrl).Name);
                _GameBattle = socket.AddComponent<SocketCtrl>();
                DontDestroyOnLoad(_GameBattle);
                AddSocket(_GameBattle, SOCKET_GAMEBATTLE);
            }
            return _GameBattle;
        }
    }

    // 操作非战斗内的接口都调GateWay
    public void GSend(byte[] data)
    {
        if (GateWay == null)
            return;
        GateWay.Send(data);
    }
    public void GSend(NetModule.NetPacket pack, int main, int sub)
    {
        if (GateWay == null)
            return;
        GateWay.Send(pack, main, sub);
    }

    // 操作战斗内的接口都调RSend
    public void RSend(byte[] data)
    {
        if (!GlobalConfig.IsOpenTwoSocket)
        {
            NetManager.GateWay.Send(data);
            return;
        }

        if (GameBattle != null && GameBattle.IsConnected() && !GameBattle.bIsDisconnect)
        {
            if (canPrintRSend())
                D.Log("RSend(byte[] data)");

            GameBattle.Send(data);
        }
        else
        {
            NetManager.GateWay.Send(data);
        }
    }
    /// <summary>
    /// Same routing as the byte overload, except the battle socket is chosen on IsConnected alone.
    /// </summary>
    public void RSend(NetModule.NetPacket pack, int main, int sub)
    {
        if( !GlobalConfig.IsOpenTwoSocket )
        {
            NetManager.GateWay.Send(pack,main,sub);
            return;
        }

        if( GameBattle != null && GameBattle.IsConnected() )
        {
            if(canPrintRSend())
                D.Log("RSend(NetPacket pack, int main, int sub)");
            GameBattle.Send( pack, main, sub );
        }
        else
        {
            NetManager.GateWay.Send( pack, main, sub );
        }
    }

    float _lastSendPingTime = 0;
    float _sendPingInterval = 30;
    /// <summary>
    /// Sends at most one RacePing per _sendPingInterval seconds of real time. The timer restarts
    /// after every due check even when the battle socket is down, so with a last check at 100 s,
    /// calls before 130 s do nothing.
    /// </summary>
    public void SendGameBattlePing()
    {
        float time = Time.realtimeSinceStartup - _lastSendPingTime;
        if (time >= _sendPingInterval)
        {
            if (GameBattle != null && GameBattle.IsConnected())
            {
                var pack = new RacePing((uint)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId, (ulong)System.DateTimeOffset.Now.Millisecond);
                GameBattle.Send(pack.ToArray());
            }
            _lastSendPingTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// A duplicate NetManager destroys only its own component and leaves the existing singleton in
    /// place; base.Awake still runs for it.
    /// </summary>
    public override void Awake()
    {
        if (null != Instance)
        {
            Destroy(this);
        }
        else
        {
            _Instance = this;
            DontDestroyOnLoad(gameObject);
            m_dicSocketCtrl = new Dictionary<string, SocketCtrl>();
            // 初始化网关连接
            IniGateWay();
            AttachDataSocketCtrl();
        }
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Creates the gateway only if none exists; a controller created earlier through the GateWay
    /// property does not receive this HeartInterval.
    /// </summary>
    public void IniGateWay()
    {
        if (_GateWay == null)
        {
            GameObject oSocket = new GameObject(typeof(SocketCtrl).Name);
            _GateWay = oSocket.AddComponent<SocketCtrl>();
            _GateWay.HeartInterval = this.HeartInterval;
            // 标记为网关socket
            _GateWay.isGateWay = true;
            DontDestroyOnLoad(_GateWay);
            AddSocket(_GateWay, SOCKET_GATEWAY);
        }
    }

    public static void AddSocket(SocketCtrl socket, string sKey)
    {
        if (m_dicSocketCtrl.ContainsKey(sKey))
        {
            m_dicSocketCtrl.Remove(sKey);
        }
        m_dicSocketCtrl.Add(sKey, socket);
    }


    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Removes FPSShower and MemoryShower from this object if present, then resets logging to sends
    /// and receives on, bytes off.
    /// </summary>
    private void AttachDataSocketCtrl()
    {
        // to show fps info.
        FPSShower fps = gameObject.GetComponent<FPSShower>();
        // to show memory info.
        MemoryShower memory = gameObject.GetComponent<MemoryShower>();

        if (null != fps)
        {
            Destroy(fps);
        }
        if (null != memory)
        {
            Destroy(memory);
        }
        fps = null;
        memory = null;
        //NetManager 是单例，没必要把它们作为NetMagager的属性
        PrintSend = true;
        PrintReceive = true;
        PrintBytes = false;
    }

    public override void OnApplicationQuit()
    {
        // Set before anything is destroyed so that the static getters cannot rebuild controllers
        // during shutdown.
        _isApplicationQuit = true;

        base.OnApplicationQuit();
        if (_GateWay)
        {
            DestroyImmediate(_GateWay);
        }

        if (_GameBattle)
        {
            DestroyImmediate(_GameBattle);
        }

        DestroyImmediate(gameObject);
    }

    public override void OnApplicationFocus(bool focused)
    {
        base.OnApplicationFocus(focused);
        CarRaceGlobal.GlobalData.Instance.ApplicationFocus = focused;
    }

    public override void OnApplicationPause(bool paused)
    {
        GlobalManager.Instance.IsBackGround = paused;

        if (!paused)
        {
            SystemInfoUtil.QueryUpdate(null);
        }

        if (paused)
        {
            NetModule.NetPacket pack = new NetModule.NetPacket();

            // sdkon is true whenever bEnterAssistant is set; otherwise it reflects bEntrySDK or
            // the ad manager's isCloseSerAd.
            if (HeroPluginBridge.bEnterAssistant)
            {
                pack.SetField("sdkon", true);
            }
            else
            {
                pack.SetField("sdkon", bEntrySDK || adManager.Instance.isCloseSerAd);//登录SDK或广告
            }

            NetManager.GateWay.Send(pack, Module_JsonProtocol.Protocol.MAIN_GAME, Module_JsonProtocol.Protocol.GM_PAUSE);

            // 2 * 60 * 1000 * 10000 = 1,200,000,000, a fixed value independent of HeartInterval.
            GlobalManager.Instance.Timeout = 2 * 60 * 1000 * 10000L;
        }
        else
        {
            Utils.BuddhaSeeking();
            NetModule.NetPacket pack = new NetModule.NetPacket();
            pack.SetField("cpid", GlobalManager.Instance.bQnmlgb);
            NetManager.GateWay.Send(pack, Module_JsonProtocol.Protocol.MAIN_GAME, Module_JsonProtocol.Protocol.GM_RESTART);

            GlobalManager.Instance.RefreshBaseTime();
            // The (long) cast drops HeartInterval's fraction before multiplying, so 5 and 5.9 both
            // give 5 * 6 * 1000 * 10000 = 300,000,000.
            GlobalManager.Instance.Timeout = (long)this.HeartInterval * 6 * 1000 * 10000;
        }
    }

    /// <summary>
    /// Returns true only when PrintGameBattleSend is set and more than printRSendInterval seconds
    /// have passed since the last true result. The 0.0000001 factor turns ticks into seconds, so a
    /// gap of 150,000,000 ticks is 15 s, which passes and resets RSendTime.
    /// </summary>
    public bool canPrintRSend()
    {
        if( PrintGameBattleSend )
        {
            if ((System.DateTime.Now.Ticks - RSendTime.Ticks) * 0.0000001 > printRSendInterval)
            {
                RSendTime = System.DateTime.Now;
                return true;
            }
        }
        return false;
    }
}
