/*
 * Owns one AbsSocket connection (TCP or reliable UDP), sends NetPackets stamped with protocol
 * numbers and a sequence id, and turns the received byte stream back into packets. Read
 * reassembles frames across calls, keeping leftovers in imperfectPack, and turns each frame into a
 * NetPacket or, for CAR-marked frames, hands it to GameRead. Packets whose protocol
 * Protocol.IsMainThread flags are queued under a lock and drained in Update (NetPackets) or
 * FixedUpdate (game packets); others are processed at once on the thread that called Read. Update
 * also matches replies to pending Request watchers, checks their timeouts and fires global
 * notifies, and on the gateway sends heartbeats.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;
using System.Threading;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;
using NetModule;
using UnityEngine.SceneManagement;
using Glow11;
using System.Text;


public class SocketCtrl : AbstractView
{
	public enum SocketType
	{
		TCPSocket,
		UDPSocket,
	}	
	
	public string ServerType;
	public string Url = "192.168.3.57";
	public int Port = -1;
	public string ServerName = string.Empty;
	public int ServerID = -1;
	public int RoomSession = 0;	// 服务器房间ID
	/// <summary>
	/// Read from NetManager when the component is constructed; SendHeartUpdate sends a heartbeat
	/// once this many seconds have passed since the last one.
	/// </summary>
	public float HeartInterval = NetManager.Instance.HeartInterval;
    public bool AutoConnect = false;				//自动连接	
	
	/// <summary>
	/// Frame markers for Read: a frame starting with HEAD_NAME_BYTES carries a 4-byte length, one
	/// starting with HEAD_CAR_BYTES carries 2 skipped bytes and then a 2-byte length, so both
	/// headers are 7 bytes long.
	/// </summary>
	static readonly byte[] HEAD_NAME_BYTES = System.Text.Encoding.UTF8.GetBytes("WYD");
	static readonly byte[] HEAD_CAR_BYTES = System.Text.Encoding.UTF8.GetBytes("CAR");
	/// <summary>
	/// True while the frame being parsed in Read is CAR-formatted and must go to GameRead instead
	/// of becoming a NetPacket.
	/// </summary>
	private bool inner = false;
	
	static SocketCtrl _Instance = null;
    public static long StartTime = 0;
	
	NetPacket heartPack = new NetPacket();	
	public bool Kicked = false;
	
	System.Threading.Timer heartPkgTimer;
	/// <summary>
	/// Filled by the thread that calls Read and emptied by Update or FixedUpdate, so every Enqueue
	/// and Dequeue takes a lock on the queue itself.
	/// </summary>
	Queue<NetPacket> quePack = new Queue<NetPacket>();
	Queue<byte[]> queGamePack = new Queue<byte[]>();
	
	float timeStartPause = 0.0f;
	public bool bIsDisconnect = false;
	
	public long SendBytes = 0;
	public long ReceiveBytes = 0;
	
	AbsSocket socket;
	public SocketType _SocketType = SocketType.TCPSocket;

    /// <summary>
    /// Receives each game packet that passes the checksum test in Process(byte[]).
    /// </summary>
    public Action<byte[]> OnProcess;
	public Action OnDisconnect;
    public Action<byte[]> OnUdpData = delegate{};
    public Action OnConnectSuccess = delegate { };
    public Action<string> OnNetError = delegate{};	
	/// <summary>
	/// Set by OnError on the gateway; Update turns it into one RaceManager.OnNetError call and then
	/// clears it.
	/// </summary>
	public bool _netError {get;set;}
	
	public bool Connected
	{
		get{
			return socket.IsConnected;
		}
	}
	public void setSocketType(SocketType type)
	{
		_SocketType = type;
	}
	public long TotalBytes
	{
		get{
		    return SendBytes + ReceiveBytes;
		}
	}
	
    /// <summary>
    /// Realtime of the last heartbeat. It stays zero until the first one, which SendHeartUpdate
    /// treats as "send now".
    /// </summary>
    public float SendHeartTime
    {
        get;
        private set;
    }
	
	/// <summary>
	/// Only the gateway socket reports network errors, sends heartbeats and anti-addiction checks,
	/// and feeds RaceManager; a non-gateway socket just marks bIsDisconnect on error.
	/// </summary>
	public bool isGateWay
	{
		get;
		set;
	}

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Drops any partial frame buffered by Read, so bytes from an old connection are never joined
    /// to the next connection's stream.
    /// </summary>
    public void ResetImperfectPack()
    {
        if (imperfectPack.Length != 0)
        {
            imperfectPack = new byte[0];
        }
    }

    public override void Start()
    {
        if (AutoConnect)
        {
            Connect();
        }
        base.Start();
    }

	#region 连接操作
	/// <summary>
	/// Every call builds a fresh socket and subscribes to it, so listeners never stack on one
	/// instance. An existing socket is disconnected first and its partial frame discarded.
	/// </summary>
	public void Connect()
	{
        D.Log("=====================>> Action: Connect, ServerType: {0}", this.ServerType);
		// 80/4 is the pair Send treats as a heartbeat and leaves out of ProtocolTimeout tracking.
		heartPack.protocolMain = 80;
		heartPack.protocolSub = 4;
		
		Singleton<GlobalManager>.Instance.ClearBackWait();
		if( this.socket != null )
		{
            ResetImperfectPack();
			this.socket.Disconnect();
		}
		
		if( this._SocketType == SocketType.TCPSocket )
		{
			this.socket = new TCPSocket(false);
		}
		else if( this._SocketType == SocketType.UDPSocket )
		{
			this.socket = new ReliableUDPSocket();
		}
		
		// The socket clock is initialised before Connect; FixedUpdate then calls UpdateTime on the
		// same socket every physics step.
		this.socket.InitStartTime();

		this.socket.addListener(OnSuccess, SocketEvent.CONNECT_SUCCESS);
		this.socket.addListener(OnError, SocketEvent.CONNECT_ERROR);
		this.socket.addListener(Read, SocketEvent.ON_READ);
        socket.Connect(Url,Port);
	}
	
	/// <summary>
    /// 判断socket连接是否正确...
    /// </summary>
    /// <returns></returns>
    public bool IsConnected()
    {
        if (socket == null)
        {
            return false;
        }
        return socket.IsConnected;
    }
	
	public void Disconnect()
	{
		// Tears down socket and timer; afterwards Send(byte[]) reports through OnError and
		// IsConnected() returns false.
		if( this.socket != null )
		{
            ResetImperfectPack();
			this.socket.Disconnect();
		}
		
		if(heartPkgTimer != null){
			heartPkgTimer.Dispose();			
		}
		
		this.socket = null;
        heartPkgTimer = null;
        
	}
	
	void OnError(string err)
	{
        // A non-gateway socket only records the disconnect; error reporting and clearing of
        // pending callbacks happen for the gateway alone.
        if (!this.isGateWay)
        {
			bIsDisconnect = true;
            D.LogError(" =====================>> SocketCtrl Error, 2ndSocket connected faild");
            return;
        }
        D.Log("=====================>> Action: OnError, ServerType: {0}", this.ServerType);		
		
        _netError = true;
		
		// Pending request watchers are dropped outright, so their timeout callbacks never run
		// after a connection error.
		responseCallbacks.Clear();

		// The user handler runs inside the action handed to View.Attach, and its exceptions are
		// caught and logged as warnings.
		Singleton<GlobalDelegate>.Instance.View.Attach(() =>
            {
				if (OnNetError != null)
				{
					try
					{
						OnNetError(err);
					}
					catch (Exception ex)
					{
					    D.LogWarning("Error :" + ex);
					}
				}
			});
	}

    private void OnSuccess()
    {
		// bIsDisconnect is cleared right away, while OnConnectSuccess, including a pending
		// TrySendCallBack, runs later inside the action passed to View.Attach.
		D.Log("SocketCtrl OnSuccess Connect Success.");
		Singleton<GlobalDelegate>.Instance.View.Attach(() =>
		{
            if (OnConnectSuccess != null)
            {
                try
                {
					D.Log("-------------------OnConnectSuccess------------------------");
                    OnConnectSuccess();
                }
                catch (Exception ex)
                {
					D.LogWarning("Error :" + ex);
					D.Log("-------------------OnConnectFail------------------------");
                }

                // A non-gateway socket in two-socket mode then sends 110/7 with the player id and
                // RoomSession, even if the success handlers threw.
                if (!isGateWay && GlobalConfig.IsOpenTwoSocket)
                {
					D.Log("-------------------OnSuccess IsOpenTwoSocket------------------------");
                    NetPacket req = new NetPacket();
                    req.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
                    req.SetField("session", RoomSession);
                    this.Send(req, 110, 7);
                }
            }
        });				
		
		bIsDisconnect = false;
    }
	
	//程序退出时
	public override void OnDestroy()
	{
        // Unlike Disconnect, this also drops the event handlers and both receive queues, so
        // nothing still queued is processed after destruction.
        D.Log("=====================>> Action: OnDestroy, ServerType: {0}", this.ServerType);
		if( this.socket != null )
		{
			this.socket.Disconnect();
		}
		
		if( this.heartPkgTimer != null )
    	{
    		this.heartPkgTimer.Dispose();	
    	}
		
		this.OnDisconnect = null;
        this.OnProcess = null;
        this.OnConnectSuccess = null;
		
    	this.quePack.Clear();
        this.queGamePack.Clear();
    	this.socket = null;
    	this.heartPkgTimer = null;
		
		base.OnDestroy();
	}
	#endregion
	#region 发送操作

    #region 尝试发送消息
    /// <summary>
    /// Only one pack waits for reconnection: a second TrySend before the connection succeeds
    /// replaces lastPack, lastMain and lastSub.
    /// </summary>
    private NetPacket lastPack;
    private void TrySendCallBack()
    {
        // Unsubscribes itself before sending, so the stored pack goes out once per successful
        // connect.
        this.OnConnectSuccess -= TrySendCallBack;
        Send(lastPack, lastMain, lastSub);
    }

    public void TrySend(NetPacket pack, int main, int sub)
    {
        if (this.socket == null || !this.socket.IsConnected)
        {
            this.lastPack = pack;
            this.lastMain = main;
            this.lastSub = sub;
            // Removing before adding keeps exactly one TrySendCallBack subscribed, however many
            // times TrySend is called while offline.
            this.OnConnectSuccess -= TrySendCallBack;
            this.OnConnectSuccess += TrySendCallBack;
            this.Connect();
            return;
        }
        Send(pack, main, sub);
    }
    #endregion

    public const bool UseCarMark = true;
    private int _seqId;

    /// <summary>
    /// Pre-increments, so the first packet carries 1, the next 2, and so on; every read of SeqId
    /// consumes a number.
    /// </summary>
    int SeqId
    {
        get
        {
            return ++_seqId;
        }
    }
    public void Send(NetPacket pack, int main, int sub)
    {
        D.Log("=====================>> Action: Send, ServerType: {0}, main:{1}, sub:{2}", this.ServerType, main, sub);
        pack.protocolMain = main;
        pack.protocolSub = sub;
        // Every packet, heartbeats included, gets a fresh sequence number in field "_".
        pack["_"] = this.SeqId;
        bool isHeart = (main == 80 && sub == 4);

        var bytes = pack.ToByteArr();
        this.Send(bytes);
        if (NetManager.Instance.PrintSend)
        {
            StringBuilder sb = new StringBuilder(512);
            sb.Append("SocketCtrl Send >> ").Append("main: ").Append(main).Append(" sub: ").Append(sub).AppendLine();
            sb.Append(" len : ").AppendLine(bytes.Length.ToString());
            pack.ToString(sb, 0);
            D.LogImportant(sb.ToString());

        }
        // Heartbeats are kept out of ProtocolTimeout, so only real requests are marked as waiting
        // for a reply.
        if (!isHeart)
        {
            Singleton<ProtocolTimeout>.Instance.MarkSend(main, sub);
        }
    }

    /// <summary>
    /// Drops data without any report when not connected, and these bytes are not added to
    /// SendBytes. Whether anything is sent depends on the concrete socket, since the AbsSocket
    /// default throws NotSupportedException.
    /// </summary>
    public void SendUnsave(byte[] data)
    {
        if (data == null || data.Length == 0)
            return;
        if (this.socket != null && socket.IsConnected)
        {
            this.socket.SendUnsave(data);
        }
    }

    /// <summary>
    /// Unlike SendUnsave, a missing or closed socket is reported through OnError. SendBytes counts
    /// only bytes actually handed to the socket.
    /// </summary>
    public void Send(byte[] data)
    {
        if (data == null || data.Length == 0)
            return;

        if (this.socket == null)
        {
            this.OnError("NetWork Disconnected.");
            return;
        }
        if (!this.socket.IsConnected)
        {
			D.LogWarning("SocketCtrl socket is not connected.");
			this.OnError("NetWork Disconnected.");
            return;
        }
        this.socket.Send(data);
        this.SendBytes += data.Length;
        if (NetManager.Instance.PrintBytes)
        {
            D.Log("SocketCtrl Send (bytes) :" + BitConverter.ToString(data));
        }
    }
	#endregion

	#region 更新操作
    void FixedUpdate()
    {
		// Advances the socket clock every physics step before game packets are handled.
		if( this.socket != null )
		{
            socket.UpdateTime();	
		}

        // Drains every game packet queued by GameRead since the last step, in arrival order.
        while (queGamePack.Count > 0)
        {
            byte[] bs;
            lock (queGamePack)
            {
                bs = queGamePack.Dequeue();
            }
            Process(bs);
        }
    }
	
    public override void Update()
    {
        // For each packet, Process first counts its bytes and hands it to ModuleReceiveManager.
        // Then come the Request/OnTimeout watchers, the ProtocolTimeout mark and finally the
        // global notify for its main/sub.
        while (quePack.Count > 0)
        {
            NetPacket pack;
            lock (quePack)
            {
                pack = quePack.Dequeue();
            }
            this.Process(pack);
            this.InvockCallbacks(pack);
            this.ResponseWaitMarkBack(pack);
			this.InvokeNotify(pack);
        }
        
        // Heartbeats and anti-addiction checks go out only from the gateway, while connected and
        // while GlobalManager's base time status is Hold; each method keeps its own interval.
        if (this.isGateWay && this.socket != null && socket.IsConnected && Singleton<GlobalManager>.Instance.GetBaseTimeStatus() == BaseTimeStatus.Hold)
        {
            this.SendHeartUpdate();
            this.SendCheckAddictionUpdate();
        }
        
        base.Update();
		// Raised once per error, because the flag set by OnError is cleared right after
		// RaceManager is told.
		if(_netError && isGateWay)
		{
			CarRaceLogic.RaceManager.OnNetError();
			
			_netError = false;
		}
    }
	
	public override void OnApplicationPause(bool paused)
	{
        // Response timers are paused or resumed first, even when there is no connection.
        PauseTimeoutChecker(paused);
		if( this.socket == null || !socket.IsConnected )
		{
			return;
		}
		
		if( this.heartPkgTimer != null )
		{
	    	this.heartPkgTimer.Dispose();	
	    	this.heartPkgTimer = null;
		}
		
		if( paused )
		{
			timeStartPause = Time.realtimeSinceStartup;
		}
		else
		{
			// Example: paused at 10 s realtime and resumed at 140 s gives 130 s, which is over
			// 120, so the gateway reports a net error unless an SDK or the assistant was entered.
			// timeStartPause is reset so the same pause is not reported twice.
			if (!NetManager.Instance.bEntrySDK && timeStartPause > 0 && Time.realtimeSinceStartup - timeStartPause > 120 && !HeroPluginBridge.bEnterAssistant)
			{
				Debug.Log("pause net error");
				timeStartPause = 0;
				Singleton<GlobalManager>.Instance.IsFromBackGround = true;
				if(this.isGateWay && OnNetError != null)
				{
					try
					{
						OnNetError("pause time > 120s");
					}
					catch (Exception ex)
					{
					    D.LogWarning("Error :" + ex);
					}
				}
			}
			
			// The assistant flag excuses only one resume.
			if(HeroPluginBridge.bEnterAssistant == true)
			{
				HeroPluginBridge.bEnterAssistant = false;
			}
			
		}
	}
	
	private void PauseTimeoutChecker(bool paused)
	{
        if (paused)
        {
            foreach (var responseCallback in this.responseCallbacks)
            {
                responseCallback.PauseTime();
            }
        }
        else
        {
            foreach (var responseCallback in this.responseCallbacks)
            {
                responseCallback.ResumeTime();
            }
        }
	}
	#endregion

	#region 心跳包处理
	public void SendHeartUpdate()
	{
	    // The first call (SendHeartTime still 0) starts heartbeat reception on GlobalManager and
	    // sends at once. After that, with HeartInterval 5 and the last beat at 100 s, a call at
	    // 104 s does nothing and one at 105 s sends.
	    float tupdate = Time.realtimeSinceStartup - this.SendHeartTime;
		if (this.SendHeartTime <= 0 || tupdate >= this.HeartInterval)
		{
		    if (this.SendHeartTime <= 0)
		    {
		        Singleton<GlobalManager>.Instance.StartHeartRev();
		    }
		    this.SendHeart();
		}
	}
	
    float _sendCheckAddictionTime = 0;
    public void SendCheckAddictionUpdate()
    {
        // Same pattern with a fixed 120 s interval: the first call sends at once, then at most
        // once every 120 s.
        float interval = Time.realtimeSinceStartup - _sendCheckAddictionTime;
        if (_sendCheckAddictionTime <= 0 || interval >= 120f)
        {
            _sendCheckAddictionTime = Time.realtimeSinceStartup;
            AccountSend.SendCheckAddiction();
        }
    }
	
	public void SendHeart()
	{
        // Each heartbeat carries the current server time span in field "Time".
        ulong time = Singleton<GlobalManager>.Instance.CurrServerTimeSpan;
        heartPack.SetField("Time", time);
        this.Send(heartPack, heartPack.protocolMain, heartPack.protocolSub);
	    SendHeartTime = Time.realtimeSinceStartup;
	}
	#endregion

	#region 数据处理操作
	private void Process(NetPacket pack)
	{
        // Missing maintype/subtype fields become 0. Failures in that conversion or inside
        // ModuleReceiveManager are logged, so one bad packet does not stop the drain loop in
        // Update.
        this.ReceiveBytes += pack.ReceiveLen;
        try{
		    pack.protocolMain = (int)(pack.GetField("maintype") ?? 0);
		    pack.protocolSub = (int)(pack.GetField("subtype") ?? 0);
        }catch (Exception ex)
        {
			D.LogWarning("SocketCtrl Process Error!! " + ex);
        }
        try
        {
            Singleton<ModuleReceiveManager>.Instance.Process(pack);
        }
        catch (Exception ex)
        {
			D.LogWarning(ex.ToString() + "\n" + "MainType: " + pack.protocolMain + " subType:" + pack.protocolSub + "\n" + ex.StackTrace);
		}
	}
	
	private void Process(byte[] data)
	{
        this.ReceiveBytes += data.Length;
        // A game packet is accepted only when RacePack.CalCKS returns 0 over the whole buffer.
        // Otherwise it is logged, GlobalManager raises a net error and OnProcess is not called.
        if (CarLogic.RacePack.CalCKS(data) != 0)
        {
         	D.Log("Process data >> "+BitConverter.ToString( data ) );
		    // Bytes 8 and 9 are zeroed before recomputing, so the warning shows what CalCKS gives
		    // with them cleared; this alters the rejected buffer.
		    data[8] = data[9] = 0x00;
            D.LogWarning(" ???????????? Race Check Sum Error ??????????????? should be " + CarLogic.RacePack.CalCKS(data));
            Singleton<GlobalManager>.Instance.OnNetError("当你看到这条消息时，说明服务器君又抽风了-_-||");
            return;
        }
		
        if (OnProcess != null)
            OnProcess(data);
	}

    #region 全局监听
	
	/// <summary>
	/// Notify keys are "main-sub", e.g. main 30 and sub 2 give "30-2", and each key holds one
	/// handler.
	/// </summary>
	private readonly string NOTIFY_FORMAT = "{0}-{1}";
	private readonly Dictionary<string, Action<NetPacket>> notifyCallbacks = new Dictionary<string, Action<NetPacket>>();
	private void InvokeNotify(NetPacket pack)
	{
		// Runs for every drained NetPacket after the response watchers, whether or not anything
		// was requested.
		var key = string.Format(NOTIFY_FORMAT, pack.protocolMain, pack.protocolSub);
		if(notifyCallbacks.ContainsKey(key))
		{
			notifyCallbacks[key].Invoke(pack);
		}
	}
	
	/// <summary>
	/// A second registration for the same key is logged and ignored; call RemoveNotify first to
	/// replace a handler.
	/// </summary>
	public void OnNotify(int sendMain, int receiveSub, Action<NetPacket> cb)
	{
		var key = string.Format(NOTIFY_FORMAT, sendMain, receiveSub);
		if(notifyCallbacks.ContainsKey(key))
		{
			D.LogError("已存在全局监听Key：{0}", key);
			return;
		}
		notifyCallbacks.Add(key, cb);
	}
	
	public void RemoveNotify(int sendMain, int receiveSub)
	{
		var key = string.Format(NOTIFY_FORMAT, sendMain, receiveSub);
		if(notifyCallbacks.ContainsKey(key))
		{
			notifyCallbacks.Remove(key);
		}
	}
    #endregion

    #region 请求响应
    private int lastMain = -1;
    private int lastSub = -1;
    /// <summary>
    /// Pending watchers added by Request and OnTimeout; each is removed once it reports IsDone.
    /// </summary>
    private readonly List<ResponseCallback> responseCallbacks = new List<ResponseCallback>();

    /// <summary>
    /// Registers the watcher before sending, so a reply drained in Update can match it. A reply
    /// with a non-zero "result" or "rtCode" is only logged (rtCode wins when both exist), and the
    /// callback still runs. The callback's return value decides completion: true removes the
    /// watcher, false keeps it waiting for another packet with the same numbers.
    /// </summary>
    public void Request(NetPacket pack, int sendMain, int sendSub, int receiveSub, Func<NetPacket, bool> callback, Action timeoutCallback = null)
    {
        // Matching uses sendMain together with receiveSub, so the reply must come back on the same
        // main number.
        var responseCallback = ResponseCallback.Create(sendMain, receiveSub, pkg =>
        {
            var result = 0;
            if (pkg.HasField("result", "DEFAULT"))
            {
                result = pkg.GetField<int>("result");
            }
            if (pkg.HasField("rtCode", "DEFAULT"))
            {
                result = pkg.GetField<int>("rtCode");
            }

            if (result != 0)
            {
                D.LogError("SocketCtrl Receive >> 操作失败! main: {0} sub: {1}", sendMain, receiveSub);
            }
            if (callback == null)
                return true;
            return callback(pkg);
        }, () =>
        {
            Toast.MakeKeyText("网络超时~!");
            Loading.DismissSimple();
			if(timeoutCallback != null){
				timeoutCallback();	
			}
        });
        responseCallbacks.Add(responseCallback);
        // A null pack is replaced by an empty NetPacket, so requests that need no fields still go
        // out.
        Send(pack ?? new NetPacket(), sendMain, sendSub);
    }
    /// <summary>
    /// Waits for main/sub without sending anything. The first matching packet ends it; otherwise
    /// timeoutCallback runs once timeout seconds have passed.
    /// </summary>
    public void OnTimeout(int receiveMain, int receiveSub, int timeout, Action timeoutCallback)
    {
        var responseCallback = ResponseCallback.Create(receiveMain, receiveSub, pkg =>
        {
            return true;
        }, () =>
        {
            if (timeoutCallback != null)
            {
                timeoutCallback();
            }
        });
        responseCallback.Timeout = timeout;
        responseCallbacks.Add(responseCallback);
    }

    /// <summary>
    /// Timeouts are tested only here, so a watcher can expire only when some NetPacket is drained
    /// in Update. A matching packet invokes the watcher instead of testing it.
    /// </summary>
    private void InvockCallbacks(NetPacket pack)
    {
        if (pack == null)
            return;
        try
        {
            if (responseCallbacks.Count > 0)
            {
                for (int i = 0; i < responseCallbacks.Count; i++)
                {
                    var responseCallback = responseCallbacks[i];
                    if (responseCallback.ProtocolCompare(pack.protocolMain, pack.protocolSub))
                    {
                        responseCallback.InvokeCallback(pack);
                    }
                    else
                    {
                        responseCallback.TestTimeout();
                    }
                }
                // Removal runs backwards, after the matching pass, so removing entries does not
                // shift indexes still to be visited.
                for (int i = responseCallbacks.Count - 1; i >= 0; i--)
                {
                    var responseCallback = responseCallbacks[i];
                    if (responseCallback.IsDone)
                    {
                        responseCallbacks.Remove(responseCallback);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            D.LogError(ex.StackTrace);
        }
    }

    private void ResponseWaitMarkBack(NetPacket pack)
    {
        if (pack == null)
            return;
        try
        {
            // Tells ProtocolTimeout that a reply for this main/sub arrived, the counterpart of
            // MarkSend in Send.
            Singleton<ProtocolTimeout>.Instance.MarkBack(pack.protocolMain, pack.protocolSub);
        }
        catch (Exception ex)
        {
            D.LogError(ex.StackTrace);
        }
    }

    public void PrintResponses()
    {
    }

    public class ResponseCallback
    {
        public bool IsDone;
        private int Main;
        private int Sub;
        private Func<NetPacket, bool> Callback;
        private Action TimeoutCallback;

        private float sendTime;
        private float lostTime;
        /// <summary>
        /// Seconds before TestTimeout fires; Request keeps 15, and OnTimeout overwrites it.
        /// </summary>
        public int Timeout = 15;

        private float SendTime
        {
            get
            {
                var time = 0.0f;
                if (sendTime > 0)
                {
                    time = Time.realtimeSinceStartup - sendTime;
                }
                return sendTime + lostTime;
            }

            set { sendTime = value; }
        }

        public bool ProtocolCompare(int main, int sub)
        {
            return this.Main == main && this.Sub == sub;
        }

        public string Protocol
        {
            get { return string.Format("{0}_{1}", Main, Sub); }
        }

        public static ResponseCallback Create(int main, int sub, Func<NetPacket, bool> callback, Action timeout)
        {
            var response = new ResponseCallback
            {
                Main = main,
                Sub = sub,
                SendTime = Time.realtimeSinceStartup,
                Callback = callback,
                TimeoutCallback = timeout
            };
            return response;
        }

        private float pauseTime = -1;
        /// <summary>
        /// Called for every watcher when the app pauses; ResumeTime then adds the paused span to
        /// lostTime.
        /// </summary>
        public void PauseTime()
        {
            pauseTime = Time.realtimeSinceStartup;
        }

        public void ResumeTime()
        {
            // A pause counts only when PauseTime ran first. pauseTime is reset to 0 after use, so
            // a second resume without a pause goes to the else branch.
            if (pauseTime > 0)
            {
                var pausedSeconds = Time.realtimeSinceStartup - pauseTime;
                lostTime += pausedSeconds;
                pauseTime = 0;
                Toast.Debug(string.Format("您切后台暂停了{0}秒, 本次暂停{1}秒", lostTime, pausedSeconds));
            }
            else
            {//可能监听的程序重新启动??
                Toast.Debug("没有切后台, 却有切前台事件??");
            }
        }

        public void InvokeCallback(NetPacket pack)
        {
            // IsDone is set before the callback, so a callback that throws still ends the watcher.
            IsDone = true;
            if (Callback != null)
            {
                try
                {
                    IsDone = Callback(pack);
                }
                catch (Exception ex)
                {
                    D.LogError(ex.Message + "\n" + "MainType: " + pack.protocolMain + " subType:" + pack.protocolSub + "\n" + ex.StackTrace);
                }
            }
        }

        public void TestTimeout()
        {
            // Once it fires, IsDone lets InvockCallbacks remove the watcher in the same call, so
            // the timeout callback runs only once. Exceptions from that callback are logged.
            if (Time.realtimeSinceStartup - SendTime > Timeout)
            {
                IsDone = true;
                var playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
                Toast.Debug(string.Format("玩家ID: {0}, 服务器{1}秒内没有返回协议: {2} {3}", playerId, Timeout, Main, Sub));

                if (TimeoutCallback != null)
                {
                    try
                    {
                        TimeoutCallback();
                    }
                    catch (Exception ex)
                    {
                        D.LogError(ex.Message + "\n" + "MainType: " + Main + " subType:" + Sub + "\n" + ex.StackTrace);
                    }
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Time = {0} Protocl = {1} ", SendTime, Protocol);
        }
    }
    #endregion

	/// <summary>
	/// Leftover bytes of an incomplete frame kept between Read calls, and likewise for GameRead's
	/// inner stream.
	/// </summary>
	byte[] imperfectPack = new byte[0];
	byte[] imperfectPackGame = new byte[0];
	
	public void Read(byte[] data)
    {
        // Joins the leftovers with the new data and cuts frames whose length field counts the
        // whole frame, header included. Whatever remains is saved for the next call.
        if (data == null || data.Length == 0)
        {
            D.LogWarning("SocketCtrl Invalid Bytes.");
            return;
        }

        var ms = new MemoryStream(this.imperfectPack.Length + data.Length);
        ms.Write(this.imperfectPack, 0, this.imperfectPack.Length);
        ms.Write(data, 0, data.Length);
        ms.Seek(0, SeekOrigin.Begin);
        var br = new BinaryReader(ms);
        var totalLen = ms.Length;

        const int LEN = 7;       //最小包长
        var HEAD_LEN = Mathf.Min(LEN, RacePack.HEAD_LEN);       //包头长度必须大于包最小长度
        // Below header size nothing is parsed, and the whole buffer is kept by the code after this
        // block.
        if (totalLen >= HEAD_LEN)       //大于包头
        {
            var headKey = br.ReadBytes(3);
            int packLen;
            if (EqualsBytes(headKey, HEAD_CAR_BYTES))
            {
                br.ReadBytes(2);      //带上了类型2位
                packLen = br.ReadUInt16();
                this.inner = true;
            }
            else
            {
                packLen = br.ReadInt32();
                this.inner = false;
            }

            // The first frame is incomplete, so the joined buffer is kept unchanged for the next
            // call.
            if (totalLen < packLen)     //还不够接下来一个包, 跳出循环...
            {
                this.imperfectPack = ms.ToArray();
                return;
            }

            // Rewinds so each frame is copied together with its own header; AddByteArr and
            // GameRead receive the full frame.
            ms.Seek(0, SeekOrigin.Begin);       //回退到包头...
            while (true)
            {
                // Example: 100 buffered bytes with 40-byte frames yield two frames. The 20 bytes
                // left pass the header check, and if their header says 30, the loop stops and
                // those 20 bytes become imperfectPack.
                if (ms.Length - ms.Position < packLen) break;       //读完一个协议之后会调到最头上
                var pack = new byte[packLen];
                br.Read(pack, 0, packLen);
                if (!this.inner)
                {
                    var nPack = new NetPacket();
                    nPack.AddByteArr(pack);
                    nPack.protocolMain = nPack.GetField<int>("maintype");
                    nPack.protocolSub = nPack.GetField<int>("subtype");

                    // Protocols that IsMainThread does not flag are handled here on Read's thread;
                    // the others wait in quePack for Update.
                    if (!Protocol.IsMainThread(nPack.protocolMain))
                    {
                        Process(nPack);
                    }
                    else
                    {
                        lock (this.quePack)
                        {
                            this.quePack.Enqueue(nPack);
                        }
                    }

                    if (NetManager.Instance.PrintReceive)
                    {
                        StringBuilder sb = new StringBuilder(512);
                        sb.Append("SocketCtrl Receive >> ").Append(" main: ").Append(nPack.protocolMain).Append(" sub: ").AppendLine(nPack.protocolSub.ToString());
                        sb.Append(" len : ").AppendLine(pack.Length.ToString());
                        nPack.ToString(sb, 0);
                        D.Log(sb.ToString());
                    }

                    if (NetManager.Instance.PrintBytes)
                    {
                        D.Log("SocketCtrl Receive (bytes) :" + BitConverter.ToString(pack));
                    }
                }
                else
                {
                    this.GameRead(pack);
                }


                if (ms.Length - ms.Position < HEAD_LEN) break;       //剩余长度够头部长度
                var headKey2 = br.ReadBytes(3);
                // Inside the loop, any header other than the WYD marker is taken as a CAR frame.
                if (EqualsBytes(headKey2, HEAD_NAME_BYTES))
                {
                    this.inner = false;
                    packLen = br.ReadInt32();
                    // Both header forms are 7 bytes, so stepping back LEN lands on the header
                    // start for the next copy.
                    ms.Seek(-LEN, SeekOrigin.Current);  //返回到头部..
                }
                else
                {
                    this.inner = true;
                    br.ReadBytes(2);
                    packLen = br.ReadUInt16();
                    ms.Seek(-LEN, SeekOrigin.Current);  //返回到头部..
                }
            }
        }
		
		// Everything from the current position, including a partial header or frame, is kept for
		// the next call.
		imperfectPack = new byte[ ms.Length - ms.Position ];
		br.Read( imperfectPack, 0, imperfectPack.Length );
	}
	
	/// <summary>
	/// Reassembles CAR frames: 3 marker bytes, a flag byte, a type byte and a signed 16-bit length
	/// counting the whole frame. The type byte decides between immediate Process and queuing for
	/// FixedUpdate, and leftovers go to imperfectPackGame.
	/// </summary>
	private void GameRead(byte[] data)
	{
        if (NetManager.Instance.PrintBytes)
        {
            D.Log("GameRead data >> " + BitConverter.ToString(data));
        }
		
		MemoryStream ms = new MemoryStream(this.imperfectPackGame.Length + data.Length);
        ms.Write(this.imperfectPackGame, 0, this.imperfectPackGame.Length);
        ms.Write(data, 0, data.Length);
        ms.Seek(0, SeekOrigin.Begin);
        BinaryReader br = new BinaryReader(ms);

        if (ms.Length >= 7)  //大于包头7个字节
        {
            br.ReadBytes(3);   // "CAR"
            br.ReadByte();     // 标识位
            byte type = br.ReadByte();   // type
            int packLen = br.ReadInt16();

            ms.Seek(-7, SeekOrigin.Current);  //返回到头部..

            while (true)
            {
                if (ms.Length - ms.Position < packLen)
                {
                    break;       //读完一个协议之后会调到最头上
                }
                byte[] pack = new byte[packLen];
                br.Read(pack, 0, packLen);
                if (!Protocol.IsMainThread(type))
                {
                    Process(pack);
                }
                else
                {
                    lock (this.queGamePack)
                    {
                        this.queGamePack.Enqueue(pack);
                    }
                }

                if (ms.Length - ms.Position < 7)
                {
                    break;      //剩余长度够头部长度
                }
                br.ReadBytes(3);   //CAR
                br.ReadByte();     //标识位
                type = br.ReadByte();   // type

                packLen = br.ReadInt16();
                ms.Seek(-7, SeekOrigin.Current);  //返回到头部..
            }
        }
		
        imperfectPackGame = new byte[ms.Length - ms.Position];
        br.Read(imperfectPackGame, 0, imperfectPackGame.Length);		
	}
	
	private static bool EqualsBytes(byte[] head, byte[] bytes)
	{
	    // Returns false when fewer than 3 bytes could be read at the end of the stream; otherwise
	    // compares against the marker byte by byte.
	    if (head.Length != 3)
	    {
	        return false;
	    }
	    for (int i = 0; i < bytes.Length; i++)
	    {
	        if (head[i] != bytes[i])
	        {
	            return false;
	        }
	    }
	    return true;
	}
	
	#endregion
}
