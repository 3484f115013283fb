/*
 * Runs the game's network links: one gateway socket, an optional race socket, and per-player P2P
 * sockets, all registered in a static dictionary. Socket read callbacks stitch incoming bytes onto
 * per-link leftover buffers and cut them into frames: frames tagged "WYD" become NetPackets, and
 * frames tagged "CAR" go through a second reassembly into raw byte packets. Both kinds are queued
 * under a lock; Update drains the NetPackets into module dispatch, request callbacks and timeout
 * marks, and FixedUpdate drains the byte packets into OnProcess. Sending stamps protocol ids and a
 * sequence number, then falls back to the gateway socket when the requested link is unavailable.
 * Update also paces the heartbeat, the addiction check and the ping, and it raises deferred
 * network errors.
 */
using UnityEngine;
using System;
using System.IO;
using CarRaceGlobal;
using CarLogic;
using NetModule;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// A single live instance is kept through _Instance. Awake must run before any Connect call,
/// because Awake creates the socket dictionary that Connect and Disconnect write to.
/// </summary>
public class CommonNetManager : AbstractView {
    /// <summary>
    /// Maps "GateWay", "Race" and player-id strings to sockets. Connect removes an old entry before
    /// adding a new one, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    static Dictionary<string, AbsSocket> m_dicSocket = null;

    /// <summary>
    /// Logging switches for sent packets, received packets and raw byte dumps. AttachDataNetManager
    /// resets them to these same values.
    /// </summary>
    public static bool PrintSend = true;
    public static bool PrintReceive = true;
    public static bool PrintBytes = false;

    /// <summary>
    /// Used by default for every send and connect. Send falls back to this socket whenever a race
    /// or P2P socket is missing or not connected.
    /// </summary>
    private AbsSocket GateWaySocket;
    private AbsSocket RaceSocket;

    private BinaryReader reader;
    private BinaryReader raceReader;

    /// <summary>
    /// Millisecond-of-second stamps taken by Read and RaceRead. They only ever hold values from 0
    /// to 999.
    /// </summary>
    public ulong readStartTime = 0;
    public ulong readEndTime = 0;
    public ulong raceReadStartTime = 0;
    public ulong raceReadEndTime = 0;

    public ulong socketSendTime = 0;
    public ulong socketFlushTime = 0;
	public string GateWayServerType;
	
	/// <summary>
	/// Target for GConnect. GateWayPort stays -1 until someone sets it.
	/// </summary>
	public string GateWayUrl = "192.168.3.57";
	public int GateWayPort = -1;
	public string ServerName = string.Empty;
	public int ServerID = -1;
	/// <summary>
	/// Sent together with the player id in the packet that OnRaceSuccess sends once the race socket
	/// connects.
	/// </summary>
	public int RoomSession;
	
	/// <summary>
	/// Decoded NetPackets wait here between the read callbacks and Update. Every enqueue and
	/// dequeue takes the queue's lock.
	/// </summary>
	private Queue<NetPacket> quePack = new Queue<NetPacket>();
	private Queue<NetPacket> raceQuePack = new Queue<NetPacket>();
	/// <summary>
	/// Whole CAR frames, header included, wait here until FixedUpdate passes them to
	/// Process(byte[]).
	/// </summary>
	private Queue<byte[]> queBytePack = new Queue<byte[]>();
	private Queue<byte[]> raceQueBytePack = new Queue<byte[]>();
	/// <summary>
	/// Tail bytes of a frame that has not fully arrived yet, one buffer per parser. The next read
	/// call prepends the buffer, and ResetImperfectPack clears all four.
	/// </summary>
	private byte[] imperfectPack = new byte[0];
	private byte[] carImperfectPack = new byte[0];
	private byte[] raceImperfectPack = new byte[0];
    private byte[] raceCarImperfectPack = new byte[0];

    /// <summary>
    /// While this is false, race connects, race sends and race checks all go to the gateway socket,
    /// and Disconnect(RACE) does nothing.
    /// </summary>
    private bool bDoubleSocket = false;
    private bool readRace = false;
    
    /// <summary>
    /// Receives every CAR packet that passes its checksum. RaceDisConnect sets it to null.
    /// </summary>
    public Action<byte[]> OnProcess;
    public Action<byte[]> OnUdpData = bytes => { };

	/// <summary>
	/// Invoked when a gateway or race socket connects. GTrySend adds and removes a one-shot handler
	/// here, and RaceDisConnect sets the whole delegate to null, so OnSuccess checks it for null
	/// first.
	/// </summary>
	public Action OnConnectSuccess = () => { };
	public Action OnDisconnect;

	public Action<string> OnNetError = s => { };

    public bool Kicked = false;

    int streamLen = 2048;

    /// <summary>
    /// Disposed and cleared by OnDestroy and by Disconnect(GATEWAY). Heartbeats are actually paced
    /// from Update by using HeartInterval.
    /// </summary>
    private System.Threading.Timer heartPkgTimer;
    /// <summary>
    /// Minimum number of seconds, by realtimeSinceStartup, between two heartbeats sent from
    /// SendHeartUpdate.
    /// </summary>
    public float HeartInterval;

    /// <summary>
    /// Pending replies registered by Request and OnTimeout. Only Update touches this list, through
    /// InvockCallbacks, and OnError clears it.
    /// </summary>
    private readonly List<ResponseCallback> responseCallbacks = new List<ResponseCallback>();

    /// <summary>
    /// Sum of the static send and receive counters, which persist across instances.
    /// </summary>
    public static long TotalBytes
    {
        get { return SendBytes + ReceiveBytes; }
    }
    
    /// <summary>
    /// Time of the last heartbeat or ping, by realtimeSinceStartup. A value of 0 means none has
    /// been sent, which makes the next Update send one at once.
    /// </summary>
    public float SendHeartTime { get; private set; }
    public float SendPingtTime { get; private set; }

    public const bool UseCarMark = true;

    /// <summary>
    /// A second instance destroys only its own component and returns early, so it never replaces
    /// _Instance or the socket dictionary.
    /// </summary>
    public override void Awake() {
        if (Instance != null) {
            GameObject.Destroy(this);
            return;
        }
        _Instance = this;
        DontDestroyOnLoad( gameObject );
        AttachDataNetManager();
        // The dictionary is recreated here, which drops any sockets registered before this Awake
        // ran.
        m_dicSocket = new Dictionary<string, AbsSocket>();
    }

    //跟监控相关
    private void AttachDataNetManager()
    {
        // Removes any FPSShower and MemoryShower components found on this GameObject, then
        // restores the default log switches.
        FPSShower testFps = gameObject.GetComponent<FPSShower>();
        MemoryShower testMemory = gameObject.GetComponent<MemoryShower>();

        if (testFps != null)
        {
            GameObject.Destroy(testFps);
        }
        if (testMemory != null)
        {
            GameObject.Destroy(testMemory);
        }
        
        testFps = null;
        testMemory = null;
        
        PrintSend = true;
        PrintReceive = true;
        PrintBytes = false;
    }

    public override void Start() {
        base.Start();
    }

    public static CommonNetManager Instance
    {
        get { return _Instance; }
    }
	
	/// <summary>
	/// Builds a socket without connecting it. Race sockets get no CONNECT_ERROR listener, so
	/// OnError fires only for gateway and P2P sockets.
	/// </summary>
	private AbsSocket CreateSocket(LINK_TYPE LType, bool bUDPSocket = false ){
		AbsSocket sock = null;
		if (bUDPSocket){
			sock = new ReliableUDPSocket();
		}
		else{
			sock = new TCPSocket( false );
		}
		
        // The listener picks the parser. Race sockets feed RaceRead and its separate leftover
        // buffers and queues, while gateway and P2P sockets share Read.
        if (LType == LINK_TYPE.RACE)
        {
            sock.addListener(OnRaceSuccess, SocketEvent.CONNECT_SUCCESS);
           
            sock.addListener(RaceRead, SocketEvent.ON_READ);
        }
        else
        {
            sock.addListener(OnSuccess, SocketEvent.CONNECT_SUCCESS);
            sock.addListener(OnError, SocketEvent.CONNECT_ERROR);
            sock.addListener(Read, SocketEvent.ON_READ);
        }
		
		return sock;
	}
	
	public AbsSocket getTotalSocket(){
		if (GateWaySocket != null){
			return GateWaySocket;
		}
		
		return null;
	}
	
	public AbsSocket getCarSocket(){
		if (RaceSocket != null){
			return RaceSocket;
		}
		
		return null;
	}

    private void OnSuccess() {
        D.Log("=====================>> Action: OnSuccess, ServerType: {0}", GateWayServerType);
	    D.Log("CommonNetManager OnSuccess Connect Success.");
        // The handler is wrapped in Singleton<GlobalDelegate>.Instance.View.Attach rather than
        // called inline, and any exception it throws is logged so that it does not reach the
        // socket.
        Singleton<GlobalDelegate>.Instance.View.Attach(() => {
            if (null != OnConnectSuccess) {
                try {
                    OnConnectSuccess();
                } catch (Exception e) {
                    D.LogWarning("Error :" + e);
                }
            }
        });
    }
	
	/// <summary>
	/// Unlike OnSuccess, this runs OnConnectSuccess inline and without a try block. It then stamps
	/// StartTime and sends the race login packet through RSend.
	/// </summary>
	private void OnRaceSuccess() {
        D.Log("RaceSocket OnRaceSuccess Connect Success.");
        if (null != OnConnectSuccess) {
             OnConnectSuccess();
        }
        StartTime = DateTime.Now.Ticks;
        NetPacket pack = new NetPacket();
        pack.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        pack.SetField("session", RoomSession);
        RSend(pack, 110, 7);
	}
    /// <summary>
    /// Sets the _netError flag for Update to act on later, drops every pending response callback so
    /// none of them times out afterwards, and hands the error text to OnNetError through the same
    /// Attach path that OnSuccess uses.
    /// </summary>
    private void OnError(string err) {
        D.Log("=====================>> Action: OnError, ServerType: {0}", GateWayServerType);

        _netError = true;
        responseCallbacks.Clear();
        Singleton<GlobalDelegate>.Instance.View.Attach(() => {
            if (null != OnNetError) {
                try {
                    OnNetError(err);
                } catch (Exception e) {
                    D.LogWarning("Error :" + e);
                }
            }
        });
    }
    
    /// <summary>
    /// Registers a watcher for the main/sub reply pair. Its handler returns true, so the first
    /// matching packet simply removes it. If no match arrives within timeout seconds,
    /// timeoutCallback runs. The timeout is only checked when some other packet is drained in
    /// Update.
    /// </summary>
    public void OnTimeout(int receiveMain, int receiveSub, int timeout, Action timeoutCallback)
    {
        var responseCallback = ResponseCallback.Create(receiveMain, receiveSub, delegate { return true; }, delegate {
            if (timeoutCallback != null) {
                timeoutCallback();
            }
        });
        responseCallback.Timeout = timeout;
        responseCallbacks.Add(responseCallback);
    }
    
    /// <summary>
    /// Closes both links before the base teardown runs. RaceDisConnect also clears
    /// OnConnectSuccess, OnProcess and OnDisconnect.
    /// </summary>
    public override void OnDestroy() {
    	GDisConnect();
    	RaceDisConnect();

	    OnUdpData -= CarRead;
        if(heartPkgTimer != null) {
            heartPkgTimer.Dispose();
        }
        GateWaySocket = null;
        heartPkgTimer = null;
		queBytePack.Clear();
		
        base.OnDestroy();
    }
    
    /// <summary>
    /// Tells ProtocolTimeout that a reply for this main/sub pair arrived. Exceptions are logged so
    /// they cannot stop the Update drain loop.
    /// </summary>
    private void ResponseWaitMarkBack(NetPacket pack) {
        if (pack == null) {
            return;
        }
        try {
            Singleton<ProtocolTimeout>.Instance.MarkBack(pack.protocolMain, pack.protocolSub);
        } catch (Exception e) {
            D.LogError(e.StackTrace);
        }
    }
    
    public void RaceAttach() {
        D.LogWarning("RaceAttach.");
    }
    
    /// <summary>
    /// Reassembles framed data coming from gateway or P2P sockets. Each frame starts with a 7-byte
    /// header: a 3-byte tag, then either a little-endian Int32 size (WYD) or 2 skipped bytes and a
    /// UInt16 size (CAR). The size counts the whole frame, header included. For example, with 4
    /// leftover bytes and 20 new ones, the stream holds 24 bytes; a WYD size of 16 is cut out, and
    /// the next header says 12 while only 8 bytes remain, so those 8 bytes are kept for the next
    /// call.
    /// </summary>
    public void Read(byte[] data) {
        readStartTime = (ulong)DateTimeOffset.Now.Millisecond;
        if (data == null || data.Length ==0) {
            D.LogWarning("NetManager Invalid Bytes.");
			return;
		}
		
		// The leftover tail goes first, so a header split across two reads is read as one.
		MemoryStream stream = new MemoryStream(imperfectPack.Length + data.Length);
		stream.Write(imperfectPack, 0, imperfectPack.Length);
		stream.Write(data, 0, data.Length);
		stream.Seek(0, SeekOrigin.Begin);
		BinaryReader reader = new BinaryReader(stream);
        bool isCar = false;
		//作个分包判断.
		long len = stream.Length;
        int _flag = Mathf.Min(7, 7);

		// With fewer than 7 bytes there is no complete header. Everything is skipped and the whole
		// stream is stored as the new leftover.
		if ( len >= _flag ) {
		    int size;
            var bytes = reader.ReadBytes(3);
            if (EqualsBytes(bytes, HEAD_CAR_BYTES)) {
                reader.ReadBytes(2);
                size = reader.ReadUInt16();
                isCar = true;
            }
            else {
                // Any tag other than CAR is read as a WYD header here, taking its size from bytes
                // 3 to 6.
                size = reader.ReadInt32();
                isCar = false;
            }
            // A zero or negative size cannot be parsed, so the buffered bytes are thrown away
            // rather than kept.
            if (size <= 0) {
                D.LogWarning("NetManager Invalid Pack Size.");
                imperfectPack = new byte[0];
                return;
            }
            // When even the first frame is incomplete, the whole stream, including the leftover
            // that was prepended, becomes the new leftover.
            if (len < size) {
				imperfectPack = stream.ToArray();
                return;
            }
			
            // read pack data one by one.
			stream.Seek(0, SeekOrigin.Begin);
            // The first header was only a peek, so the stream was rewound above. From here on the
            // position always sits at the start of a frame. The loop runs while the whole next
            // frame is available.
            while (size > 0 && stream.Length - stream.Position >= size) {
                var data2 = new byte[size];
                reader.Read(data2, 0, size);
                // A CAR frame is handed, header included, to CarRead for its own sub-framing. A
                // WYD frame is decoded into a NetPacket, which gets its main and sub ids from its
                // maintype and subtype fields.
                if (isCar) {
                    CarRead( data2 );
                }
                else {
                    var pack = new NetPacket();
                    pack.AddByteArr(data2);
                    pack.protocolMain = pack.GetField<int>("maintype");
                    pack.protocolSub = pack.GetField<int>("subtype");
                    if ( size == 0 ) {
                        D.Log( "Read Len:" + size + ",protocolMain:" + pack.protocolMain + ",protocolSub:"+ pack.protocolSub);
                    }
                    lock (quePack) {
                        quePack.Enqueue(pack);
                    }
                    
                    if( CommonNetManager.PrintReceive )
                    {
                        System.Text.StringBuilder builder = new System.Text.StringBuilder( 512 );
                        builder.Append( "CommonNetManager Receive >> " ).Append( " main: " ).Append( pack.protocolMain ).Append( " sub: " ).AppendLine( pack.protocolSub.ToString() ).Append( " len : " ).AppendLine( data2.Length.ToString() );
                        pack.ToString( builder , 0 );
                        D.Log( builder.ToString() );
                    }
                    if( CommonNetManager.PrintBytes )
                    {
                        D.Log( "CommonNetManager Receive (bytes) :" + BitConverter.ToString(data2)  );
                    }
                }
                
				// With fewer than 7 bytes left there is no next header to peek. The break leaves
				// the position at those bytes, so they become the leftover.
				if (stream.Length - stream.Position < Mathf.Min(7, 7)) {
                    break;                
                }
                // In this loop only a WYD tag counts as a gateway frame, and every other tag is
                // treated as CAR. Either way the reader steps back 7 bytes, so the next Read
                // copies the header too.
                var bytesTitle = reader.ReadBytes(3);
                if (EqualsBytes(bytesTitle, HEAD_NAME_BYTES)) {//WYD
                    isCar = false;
                    size = reader.ReadInt32();
                    //回到包头位置
                    stream.Seek(-7, SeekOrigin.Current);
                }
                else {
                    isCar = true;
                    reader.ReadBytes(2);
                    size = reader.ReadUInt16();
                    //回到包头位置
                    stream.Seek(-7, SeekOrigin.Current);
                }
            }
		}
        // Whatever the stream holds from the current position to its end is saved for the next
        // call. That may be nothing, a partial header, or a partial frame.
        imperfectPack = new byte[stream.Length - stream.Position];
		reader.Read(imperfectPack, 0, imperfectPack.Length);
        readEndTime = (ulong)DateTimeOffset.Now.Millisecond;
	}
    
    /// <summary>
    /// Same framing as Read, but for the race socket. It keeps its state in raceImperfectPack and
    /// raceQuePack and sends CAR frames to RaceCarRead. Its timing stamps go to readStartTime and
    /// readEndTime.
    /// </summary>
    public void RaceRead(byte[] data) {
        readStartTime = (ulong)DateTimeOffset.Now.Millisecond;
        if (data == null || data.Length == 0) {
            D.LogWarning("NetManager Invalid Bytes.");
            return;
        }
		MemoryStream stream = new MemoryStream(raceImperfectPack.Length + data.Length);
		stream.Write(raceImperfectPack, 0, raceImperfectPack.Length);
		stream.Write(data, 0, data.Length);
		stream.Seek(0, SeekOrigin.Begin);
		BinaryReader reader = new BinaryReader(stream);
        bool isCar = false;
		//作个分包判断.
		long len = stream.Length;
        int _flag = Mathf.Min(7, 7);

		if ( len >= _flag ) {
		    int size;
            var bytes = reader.ReadBytes(3);
            if (EqualsBytes(bytes, HEAD_CAR_BYTES)) {
                reader.ReadBytes(2);
                size = reader.ReadUInt16();
                isCar = true;
            }
            else {
                size = reader.ReadInt32();
                isCar = false;
            }
		
            if (size <= 0) {
                D.LogWarning("NetManager Invalid Pack Size.");
                raceImperfectPack = new byte[0];
                return;
            }
            if (len < size) {
				raceImperfectPack = stream.ToArray();
                return;
            }
			
            // read pack data one by one.
			stream.Seek(0, SeekOrigin.Begin);
            while (size > 0 && stream.Length - stream.Position >= size) {
                var data2 = new byte[size];
                reader.Read(data2, 0, size);
                if (isCar) {
                    RaceCarRead(data2);
                }
                else {
                    var pack = new NetPacket();
                    pack.AddByteArr(data2);
                    pack.protocolMain = pack.GetField<int>("maintype");
                    pack.protocolSub = pack.GetField<int>("subtype");
                    if ( size == 0 ) {
                        D.Log( "Read Len:" + size + ",protocolMain:" + pack.protocolMain + ",protocolSub:"+ pack.protocolSub);
                    }
                    lock (raceQuePack) {
                        raceQuePack.Enqueue(pack);
                    }
                    
                    if( CommonNetManager.PrintReceive )
                    {
                        System.Text.StringBuilder builder = new System.Text.StringBuilder( 512 );
                        builder.Append( "CommonNetManager Receive >> " ).Append( " main: " ).Append( pack.protocolMain ).Append( " sub: " ).AppendLine( pack.protocolSub.ToString() ).Append( " len : " ).AppendLine( data2.Length.ToString() );
                        pack.ToString( builder , 0 );
                        D.Log( builder.ToString() );
                    }
                    if( CommonNetManager.PrintBytes )
                    {
                        D.Log( "CommonNetManager Receive (bytes) :" + BitConverter.ToString(data2)  );
                    }
                }
                
				if (stream.Length - stream.Position < Mathf.Min(7, 7)) {
                    break;                
                }
                var bytesTitle = reader.ReadBytes(3);
                if (EqualsBytes(bytesTitle, HEAD_NAME_BYTES)) {//WYD
                    isCar = false;
                    size = reader.ReadInt32();
                    //回到包头位置
                    stream.Seek(-7, SeekOrigin.Current);
                }
                else {
                    isCar = true;
                    reader.ReadBytes(2);
                    size = reader.ReadUInt16();
                    //回到包头位置
                    stream.Seek(-7, SeekOrigin.Current);
                }
            }
		}
        raceImperfectPack = new byte[stream.Length - stream.Position];
		reader.Read(raceImperfectPack, 0, raceImperfectPack.Length);
        readEndTime = (ulong)DateTimeOffset.Now.Millisecond;
	}
	
	/// <summary>
	/// Second-level reassembly of CAR data. Each car header is 3 tag bytes, one skipped byte, a
	/// subtype byte, and a signed Int16 size at bytes 5 and 6 that counts the whole packet.
	/// Complete packets are queued whole, and any tail waits in carImperfectPack.
	/// </summary>
	private void CarRead( byte[] data ){
        if( CommonNetManager.PrintReceive )
        {
            D.Log( "CarRead data >> " + BitConverter.ToString( data ) );
        }
		MemoryStream stream = new MemoryStream(carImperfectPack.Length + data.Length);
		stream.Write(carImperfectPack, 0, carImperfectPack.Length);
		stream.Write(data, 0, data.Length);
		stream.Seek(0, SeekOrigin.Begin);
		BinaryReader reader = new BinaryReader(stream);
		//作个分包判断.
		if ( stream.Length >= 7 ) {
			// Only the size is needed to cut the packet. The header is read and then rewound, so
			// the queued bytes start at the tag.
			reader.ReadBytes(3);
            reader.ReadByte();
            var subType = reader.ReadByte();
            var size = reader.ReadInt16();
            //回到包头位置
            stream.Seek(-7, SeekOrigin.Current);
            // A zero or negative Int16 size, which includes any stored value of 32768 or more read
            // back as negative, drops the buffer.
            if (size <= 0) {
                D.LogWarning("NetManager Invalid Pack Size.");
                carImperfectPack = new byte[0];
                return;
            }
            // Each complete packet goes into queBytePack under lock, and FixedUpdate later checks
            // its checksum and passes it on.
            while (size > 0 && stream.Length - stream.Position >= size) {
                var carData = new byte[size];
                reader.Read(carData, 0, size);
                lock (queBytePack) {
                    queBytePack.Enqueue(carData);
                }
                // A tail shorter than a header cannot be sized, so it is left at the current
                // position and kept as the leftover.
                if (stream.Length - stream.Position < 7) {
                    break;                
                }
                reader.ReadBytes(3);
                reader.ReadByte();
                subType = reader.ReadByte();
                size = reader.ReadInt16();
                //回到包头位置
                stream.Seek(-7, SeekOrigin.Current);
            }
		}
		// Bytes from the current position to the end carry over into the next CarRead call.
		carImperfectPack = new byte[stream.Length - stream.Position];
		reader.Read(carImperfectPack, 0, carImperfectPack.Length);
	}
	
    /// <summary>
    /// Race-socket twin of CarRead. It fills raceQueBytePack and keeps its tail in
    /// raceCarImperfectPack.
    /// </summary>
    private void RaceCarRead( byte[] data ){
        if( CommonNetManager.PrintReceive )
        {
            D.Log( "CarRead data >> " + BitConverter.ToString( data ) );
        }
		MemoryStream stream = new MemoryStream(raceCarImperfectPack.Length + data.Length);
		stream.Write(raceCarImperfectPack, 0, raceCarImperfectPack.Length);
		stream.Write(data, 0, data.Length);
		stream.Seek(0, SeekOrigin.Begin);
		BinaryReader reader = new BinaryReader(stream);
		//作个分包判断.
		if ( stream.Length >= 7 ) {
			reader.ReadBytes(3);
            reader.ReadByte();
            var subType = reader.ReadByte();
            var size = reader.ReadInt16();
            //回到包头位置
            stream.Seek(-7, SeekOrigin.Current);
            if (size <= 0) {
                D.LogWarning("NetManager Invalid Pack Size.");
                raceCarImperfectPack = new byte[0];
                return;
            }
            while (size > 0 && stream.Length - stream.Position >= size) {
                var carData = new byte[size];
                reader.Read(carData, 0, size);
                if (size == 0) {
                    D.Log(string.Format("CarRead subType >> {0} , len >> {1} , raceImperfectPack.Length >>{2} , data.Length >>{3} , ms.Length >>{4} , ms.Position >>{5} , data >>{6}",
                        subType, size , carImperfectPack.Length , data.Length , stream.Length , stream.Position , BitConverter.ToString(data)));
                }
                lock (raceQueBytePack) {
                    raceQueBytePack.Enqueue(carData);
                }
                if (stream.Length - stream.Position < 7) {
                    break;                
                }
                reader.ReadBytes(3);
                reader.ReadByte();
                subType = reader.ReadByte();
                size = reader.ReadInt16();
                //回到包头位置
                stream.Seek(-7, SeekOrigin.Current);
            }
		}
		raceCarImperfectPack = new byte[stream.Length - stream.Position];
		reader.Read(raceCarImperfectPack, 0, raceCarImperfectPack.Length);
	}
    /// <summary>
    /// Returns false unless head is exactly 3 bytes long. Otherwise it compares head against every
    /// byte of the second argument, which is one of the 3-byte tag constants.
    /// </summary>
    private static bool EqualsBytes(byte[] head, byte[] bytes) {
        if (head.Length != 3) {
            return false;
        }
        for (var i = 0; i < bytes.Length; i++) {
            if (head[i] != bytes[i]) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// The reply is matched on sendMain together with receiveSub, so the server is expected to
    /// answer with the same main id but its own sub id. The callback is registered before the
    /// packet is sent, so a fast reply is never missed.
    /// </summary>
    public void Request(NetPacket pack, int sendMain, int sendSub, int receiveSub, 
		Func<NetPacket, bool> callback, Action timeoutCallback = null)
    {
		Loading.ShowSimple();
        // 对协议的返回回调
        var responseCallback = ResponseCallback.Create(sendMain, receiveSub, delegate (NetPacket pkg)
		{
			// The simple loading view opened at the start of Request is closed on the reply and on
			// timeout alike.
			Loading.DismissSimple();
			
			// 结果码为 0 代表响应成功，如果存在赋值的 result 或 rtCode 字段并且不为 0 的话，就记录为失败
			int resultCode = 0;
            if (pkg.HasField("result", "DEFAULT")) {
                resultCode = pkg.GetField<int>("result");
            }
            // When both fields are present, rtCode is read last and overrides result.
            if (pkg.HasField("rtCode", "DEFAULT")) {
                resultCode = pkg.GetField<int>("rtCode");
            }
            // A failure code is only logged. The caller's callback still receives the packet, and
            // its return value decides whether the entry is removed.
            if (resultCode != 0) {
                D.LogError("NetManager Receive >> 操作失败! main: {0} sub: {1}", sendMain, receiveSub);
            }
            return callback(pkg);
        }, delegate {
			Toast.MakeKeyText("网络超时~!");
			Loading.DismissSimple();
            if (timeoutCallback != null) {
                timeoutCallback();
            }
        });
        responseCallbacks.Add(responseCallback);
        // A null pack is replaced with an empty NetPacket, so only the protocol ids and sequence
        // number get sent.
        Send(pack ?? new NetPacket(), sendMain, sendSub, LINK_TYPE.GATEWAY);
    }
    
    public void GSendUnsave(byte[] data) {
        SendUnsave(data, LINK_TYPE.GATEWAY);
    }
    /// <summary>
    /// Sends without any connection check or error reporting of its own. If the chosen socket is
    /// missing or closed, the data is dropped without a word. The P2P key is the player id as a
    /// string.
    /// </summary>
    public void SendUnsave(byte[] data, LINK_TYPE LType, int playerId = -1) {
        if (data == null || data.Length == 0) {
            return;
        }

        AbsSocket _socket = GateWaySocket;
        if (LType == LINK_TYPE.RACE) {
            // RACE goes to the gateway socket while bDoubleSocket is false.
            _socket = (bDoubleSocket) ? RaceSocket : GateWaySocket;
        }
        else if (LType == LINK_TYPE.P2P && m_dicSocket.ContainsKey(playerId.ToString())){ 
            _socket = m_dicSocket[playerId.ToString()];
        }
        
        if (_socket != null && _socket.IsConnected) {
            _socket.SendUnsave( data );
            SendBytes += data.Length;
        }
    }
    
	/// <summary>
	/// Picks the final socket: a null socket means the gateway socket, and a RACE send whose race
	/// link is down is rerouted to the gateway socket. When nothing connected is left, OnError
	/// runs, which also clears all pending response callbacks.
	/// </summary>
	public void Send(byte[] data, AbsSocket socket, LINK_TYPE LType ) {
        if (data == null || data.Length == 0) {
            return;
        }
        
		if ( socket == null )
		{
			if ( GateWaySocket == null )
			{
				OnError("NetWork Disconnected." );
				return;
			}
			socket = GateWaySocket;
		}
		
        if (LType == LINK_TYPE.RACE && !IsRaceConnected())
        {
            socket = GateWaySocket;
        }
        
        // At this point socket may be null, since GateWaySocket is not checked again after the
        // RACE reroute.
        if ( !socket.IsConnected )
        {
            D.LogWarning("CommonNetManager socket is not connected." ) ;
            OnError("NetWork Disconnected." );
            return;
        }
        
		socket.Send( data );

        SendBytes += data.Length;
        if( CommonNetManager.PrintBytes )
        {
            D.Log("CommonNetManager Send (bytes) :" + BitConverter.ToString(data)  );
        }
    }
	
    /// <summary>
    /// A one-shot handler: it unsubscribes itself before sending the stored packet, so a later
    /// reconnect does not send it again.
    /// </summary>
    private void GTrySendCallBack()
    {
        OnConnectSuccess -= GTrySendCallBack;
        GSend( lastPack ,  lastMain,  lastSub);
    }

    private NetPacket lastPack = null;
    private int lastMain = -1;
    private int lastSub = -1;
	
    /// <summary>
    /// If the gateway is down, the packet is kept in the last* fields and GConnect is started. Only
    /// one pending packet is held, so a second call before the connection comes up replaces the
    /// first.
    /// </summary>
    public void GTrySend(NetPacket pack, int main, int sub )
    {
        if (GateWaySocket != null && GateWaySocket.IsConnected )
        {
            GSend(pack, main, sub);
        }
        else
        {
            lastPack = pack;
            lastMain = main;
            lastSub = sub;
            // Removing before adding keeps at most one subscription, whatever the number of calls.
            OnConnectSuccess -= GTrySendCallBack;
            OnConnectSuccess += GTrySendCallBack;
            GConnect();
        }
    }
	/// <summary>
	/// Pre-increment, so the first packet sent carries 1 and each later packet carries one more. It
	/// is shared by every link.
	/// </summary>
	private int _seqId = 0;
    private int SeqId {
        get {
            return ++_seqId;
        }
    }
    public void GSend( byte[] data ) {
        Send(data, GateWaySocket, LINK_TYPE.GATEWAY);
    }

    public void GSend(NetPacket pack, int main, int sub) {
        Send(pack, main, sub, LINK_TYPE.GATEWAY);
    }

    /// <summary>
    /// While bDoubleSocket is false, this is exactly GSend.
    /// </summary>
    public void RSend(byte[] data) {
        if (!bDoubleSocket) {
            GSend(data);
            return;
        }
		Send(data, RaceSocket, LINK_TYPE.RACE);
    }

    public void RSend(NetPacket pack, int main, int sub) {
        if (!bDoubleSocket) {
            GSend(pack, main, sub);
            return;
        }
        Send(pack, main, sub, LINK_TYPE.RACE);
    }
    /// <summary>
    /// Chooses the socket: RaceSocket for RACE if it exists, the player's socket for P2P if it is
    /// registered, and otherwise the gateway socket. The low-level Send may then still reroute or
    /// fail.
    /// </summary>
    public void Send(NetPacket pack, int main, int sub, LINK_TYPE LType, int playerId = -1)
    {
        AbsSocket _sock = GateWaySocket;
        AbsSocket _P2Psock = null;
        
        if (LType == LINK_TYPE.RACE && RaceSocket != null) 
        {
            _sock = RaceSocket;
        }
        _P2Psock = getP2PSocket(playerId.ToString());
        
        if (LType == LINK_TYPE.P2P && _P2Psock != null) 
        {
            _sock = _P2Psock;
        }
 
        pack.protocolMain = main;
        pack.protocolSub = sub;
        // Writes the sequence number into the packet under the field name "_" before it is
        // serialized.
        pack["_"] = SeqId;

        byte[] data = pack.ToByteArr();

        Send(data, _sock, LType);

        if(CommonNetManager.PrintSend)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder( 512 );
            builder.Append( "CommonNetManager Send >> " ).Append(LType).Append(" main: " ).Append( main ).Append( " sub: " ).Append( sub ).AppendLine().Append( " len : " ).AppendLine( data.Length.ToString() );
            pack.ToString( builder , 0 );
			D.LogImportant( builder.ToString() );
		}
        // Protocol-timeout tracking starts after the send and is ended by ResponseWaitMarkBack
        // when the reply is drained.
        MarkSend(main, sub);
    }

    /// <summary>
    /// Tracking happens only when main is not 80 and sub is not 4 as well. Tracing the condition:
    /// (80,4) is skipped, and so are (80,1) and (10,4), while (10,1) is tracked.
    /// </summary>
    public void MarkSend(int main, int sub) {
        if (main != 80 && sub != 4) {
            Singleton<ProtocolTimeout>.Instance.MarkSend(main, sub);
        }
    }
    
	/// <summary>
	/// The heartbeat packet is reused for every beat. GConnect sets its ids and SendHeart
	/// overwrites its Time field each time.
	/// </summary>
	private NetPacket heartPack = new NetPacket();
	
	/// <summary>
	/// Clears GlobalManager's back-wait state before connecting, then replaces any existing gateway
	/// socket.
	/// </summary>
	public void GConnect() {
        heartPack.protocolMain = 80;
        heartPack.protocolSub = 4;
        Singleton<GlobalManager>.Instance.ClearBackWait();
        Connect(GateWayUrl, GateWayPort, LINK_TYPE.GATEWAY);
    }
	
    public void GDisConnect() {
        Disconnect(LINK_TYPE.GATEWAY);
    }

    /// <summary>
    /// Besides closing the race link, this sets OnDisconnect, OnProcess and OnConnectSuccess to
    /// null for every link. Handlers added earlier, including GTrySend's, are lost.
    /// </summary>
    public void RaceDisConnect()
    {
        Disconnect(LINK_TYPE.RACE);
        OnDisconnect = null;
        OnProcess = null;
        OnConnectSuccess = null;
    }
    
    /// <summary>
    /// Every branch disconnects and unregisters any socket already held for that slot before it
    /// creates, connects and registers a new one, so each key holds one live socket.
    /// </summary>
    public void Connect(string url, int port, LINK_TYPE LType, bool bUDPSocket = false, int playerId = -1 ) {
        // Without double-socket mode, race traffic goes over the gateway link, so no socket is
        // created here.
        if (LType == LINK_TYPE.RACE && !bDoubleSocket) {
            RaceAttach();
            return;
        } 
		if ( LType == LINK_TYPE.RACE ) {
            if (RaceSocket != null)
            {
                RaceSocket.Disconnect();
                if(m_dicSocket.ContainsKey(SOCKET_RACE))
                {
                    m_dicSocket.Remove(SOCKET_RACE);
                }
			}
			RaceSocket = CreateSocket( LType, bUDPSocket );
            RaceAttach();
            RaceSocket.Connect( url, port );
            m_dicSocket.Add(SOCKET_RACE , RaceSocket);
		}
        else if (LType == LINK_TYPE.P2P) 
        {
            // P2P needs a real player id, because the id string is the dictionary key.
            if(playerId == -1) { return; } 
            
            AbsSocket _poolSocket = null;
            
            if(m_dicSocket.ContainsKey(playerId.ToString()))
            {
                _poolSocket = m_dicSocket[playerId.ToString()];
            }

            if (_poolSocket != null)
            {
                _poolSocket.Disconnect();
                if(m_dicSocket.ContainsKey(playerId.ToString()))
                {
                    m_dicSocket.Remove(playerId.ToString());
                }
            }
            _poolSocket =CreateSocket( LType, bUDPSocket );
            _poolSocket.Connect( url, port );
            m_dicSocket.Add(playerId.ToString() , _poolSocket);
        }
        else {
            if (GateWaySocket != null) 
            {
                GateWaySocket.Disconnect();
                if(m_dicSocket.ContainsKey(SOCKET_GATEWAY))
                {
                    m_dicSocket.Remove(SOCKET_GATEWAY);
                }
			}
            GateWaySocket = CreateSocket( LType, bUDPSocket );
            GateWaySocket.Connect(url, port);
            m_dicSocket.Add(SOCKET_GATEWAY , GateWaySocket);
        }
    }

    /// <summary>
    /// Both race checks and race sends fall back to the gateway link in single-socket mode, so a
    /// caller can treat the race link as up whenever the gateway is up.
    /// </summary>
    public bool IsRaceConnected() {
        if (!bDoubleSocket) {
            return IsConnected(LINK_TYPE.GATEWAY);
        }
        return IsConnected(LINK_TYPE.RACE);
    }

    public bool IsGConnected() {
        return IsConnected(LINK_TYPE.GATEWAY);
    }

    /// <summary>
    /// Without a player id, P2P is checked against the gateway socket. A missing socket counts as
    /// not connected.
    /// </summary>
    public bool IsConnected(LINK_TYPE LType, int playerId = -1) {
        AbsSocket _socket = GateWaySocket;

        if (LType == LINK_TYPE.RACE) {
            _socket = (bDoubleSocket) ? RaceSocket : GateWaySocket;
        }
        else if(LType == LINK_TYPE.P2P && playerId > -1)
        {
            _socket = getP2PSocket(playerId.ToString());
        }
        
        if (_socket == null) {
            return false;
        }

        return _socket.IsConnected;
    }
    
    /// <summary>
    /// Closes the socket for the given link and unregisters it. A gateway disconnect also disposes
    /// heartPkgTimer. In single-socket mode a RACE disconnect returns at once, leaving the shared
    /// gateway link up.
    /// </summary>
    public void Disconnect(LINK_TYPE LType, int playerId = -1) {
        AbsSocket _socket = GateWaySocket;

        if (LType == LINK_TYPE.RACE) {
            if(!bDoubleSocket)
            {
                return;
            }
            else
            {
                _socket = RaceSocket;
            }
        }
        else if(LType == LINK_TYPE.P2P && playerId> -1 && m_dicSocket.ContainsKey(playerId.ToString()))
        {
            _socket = m_dicSocket[playerId.ToString()];
        }
        
        if (_socket != null)
        {
            // All four leftover buffers are cleared, whichever link is closing, so no stale
            // partial frame survives into the next connection.
            ResetImperfectPack();
            _socket.Disconnect();
        }
		
        if (LType == LINK_TYPE.RACE) {
            
            if (m_dicSocket.ContainsKey(SOCKET_RACE)) {
                m_dicSocket.Remove(SOCKET_RACE);
            }
            RaceSocket = null;
        }
        else if (LType == LINK_TYPE.GATEWAY) {
            if (heartPkgTimer != null) {
                heartPkgTimer.Dispose();
            }
            if (m_dicSocket.ContainsKey(SOCKET_GATEWAY)) {
                m_dicSocket.Remove(SOCKET_GATEWAY);
            }

            GateWaySocket = null;
            heartPkgTimer = null;
        }else
        if ( LType == LINK_TYPE.P2P && m_dicSocket.ContainsKey(playerId.ToString()))
        {
            m_dicSocket.Remove(playerId.ToString());
        }
    }
	
	/// <summary>
	/// These dictionary keys for the two fixed links share m_dicSocket with P2P entries keyed by
	/// player id.
	/// </summary>
	private string SOCKET_GATEWAY = "GateWay";
	private string SOCKET_RACE = "Race";

    /// <summary>
    /// Replaces any non-empty leftover buffer with an empty array. Empty buffers are left alone.
    /// </summary>
    public void ResetImperfectPack() {
        if (imperfectPack.Length != 0) {
            imperfectPack = new byte[0];
        }

        if (carImperfectPack.Length != 0) {
            carImperfectPack = new byte[0];
        }

        if (raceImperfectPack.Length != 0) {
            raceImperfectPack = new byte[0];
        }
        if (raceCarImperfectPack.Length != 0) {
            raceCarImperfectPack = new byte[0];
        }
    }
    
    /// <summary>
    /// Returns null when no socket is registered for the id string, including the id "-1" that Send
    /// passes by default.
    /// </summary>
    public AbsSocket getP2PSocket(string playerid) {
        if(m_dicSocket.ContainsKey(playerid)) {
            return m_dicSocket[playerid];
        }
        return null;
    }

    // 通过byte流处理网络数据包
    private void Process(byte[] data) {     // 处理car
        // Handles one whole CAR packet from the byte queues. ReceiveBytes counts it before
        // validation, and only a packet whose RacePack.CalCKS result is zero reaches OnProcess.
        ReceiveBytes += data.Length;
        if (CommonNetManager.PrintReceive) {
            D.Log("Process data >> "+BitConverter.ToString(data));
        }
        if (RacePack.CalCKS(data) != 0) {

            D.Log("Process data >> "+BitConverter.ToString(data));
            D.Log("Process data.Length >> "+data.Length);
            // Bytes 8 and 9 are zeroed before RacePack.CalCKS runs a second time, so the value
            // logged after "should be" is computed over the packet with those two bytes cleared.
            data [ 8 ] = 0;
            data [ 9 ] = 0;

            D.LogError(" ???????????? Race Check Sum Error ??????????????? should be "+RacePack.CalCKS(data));
            Singleton<GlobalManager>.Instance.OnNetError("当你看到这条消息时，说明服务器君又抽风了-_-||");
            return;
        }
        if (OnProcess != null) {
            OnProcess(data);
        }
    }
    
    // 通过 Netpacket 包来处理消息
    private void Process(NetPacket pack) { //处理 gateway
		
		// Each gateway packet is counted, then dispatched to ModuleReceiveManager. Both steps
		// catch their own exceptions, so one bad packet or handler does not stop the Update drain.
		ReceiveBytes += pack.ReceiveLen;
		
        try {
            // A missing field gives 0, because GetField returning null is replaced by 0 before the
            // cast.
            pack.protocolMain = (int)(pack.GetField("maintype") ?? 0);
            pack.protocolSub = (int)(pack.GetField("subtype") ?? 0);
        } catch (Exception e) {
            D.LogWarning("NetManager Process Error!! " + e);
        }

        try {
            // 抛出的消息
            Singleton<ModuleReceiveManager>.Instance.Process(pack);
        } catch (Exception e) {
            D.LogWarning(e + "\nMainType: " + pack.protocolMain + " subType:" + pack.protocolSub
                         + "\n" + e.StackTrace);
        }
    }

    /// <summary>
    /// Runs on the physics step, so car packets are handed to OnProcess at fixed-step rate. The
    /// gateway queue is drained before the race queue.
    /// </summary>
    public override void FixedUpdate() {
        while (queBytePack.Count > 0) {
			byte[] data;
			lock (queBytePack) {
				data = queBytePack.Dequeue();
			}
            Process(data);
        }
        while (raceQueBytePack.Count > 0) {
			byte[] data;
			lock (raceQueBytePack) {
				data = raceQueBytePack.Dequeue();
			}
			Process(data);
        }
        base.FixedUpdate();
    }

    /// <summary>
    /// For each queued packet the order is: module dispatch, then request callbacks, then marking
    /// the reply in ProtocolTimeout.
    /// </summary>
    public override void Update() {
        while (quePack.Count > 0) {
			NetPacket pack;
			lock (quePack) {
				pack = quePack.Dequeue();
			}
			Process(pack);
            InvockCallbacks(pack);
            ResponseWaitMarkBack(pack);
        }

        while (raceQuePack.Count > 0) {
			NetPacket pack;
			lock (raceQuePack) {
				pack = raceQuePack.Dequeue();
			}
			Process(pack);
            InvockCallbacks(pack);
            ResponseWaitMarkBack(pack);
        }

        // Heartbeat and addiction checks are sent only while the gateway is connected and
        // GlobalManager reports BaseTimeStatus.Hold.
        if (GateWaySocket != null && GateWaySocket.IsConnected && Singleton<GlobalManager>.Instance.GetBaseTimeStatus() == BaseTimeStatus.Hold)
        {
            SendHeartUpdate();
            SendCheckAddictionUpdate();
        }
        
        SendPingTest();
         
        base.Update();
        
        // OnError only sets this flag, so RaceCarLogic.RaceManager.OnNetError runs here, after
        // this frame's queues have been drained, and runs once for each time the flag is set.
        if (_netError)
        {
            CarRaceLogic.RaceManager.OnNetError();
            _netError = false;
        }
    }

    /// <summary>
    /// Minimum number of seconds, by realtimeSinceStartup, between two pings.
    /// </summary>
    public float SendPingInterval = 1f;

    /// <summary>
    /// When GlobalConfig.IsSendPingTest is on, sends a RacePing carrying the player id and the
    /// current millisecond of the second. For example, with the last ping at 10.0 s and the time
    /// now 10.6 s, only 0.6 of the 1 s interval has passed, so nothing is sent.
    /// </summary>
    public void SendPingTest()
    {
        if (GlobalConfig.IsSendPingTest)
        {
            var _timeSinceLastSent = Time.realtimeSinceStartup - SendPingtTime;
            if (SendPingtTime <= 0f || _timeSinceLastSent >= SendPingInterval)
            {
                var _ping = new RacePing( (uint) Singleton<GlobalData>.Instance.PlayerInfo.PlayerId , (ulong) DateTimeOffset.Now.Millisecond );
                if (IsRaceConnected())
                {
                    RSend(_ping.ToArray());
                }
                else
                {
                    GSend(_ping.ToArray());
                }
                SendPingtTime = Time.realtimeSinceStartup;
            }
        }
    }
    
    /// <summary>
    /// The first beat, when SendHeartTime is still 0, also calls GlobalManager.StartHeartRev. After
    /// that a beat is sent once HeartInterval seconds have passed; with an interval of 10, a last
    /// send at 100 and a time now of 109.5, nothing is sent.
    /// </summary>
    public void SendHeartUpdate()
    {
        var _timeSinceLastSent = Time.realtimeSinceStartup - SendHeartTime;
        if (SendHeartTime <= 0f || _timeSinceLastSent >= HeartInterval)
        {
            if (SendHeartTime <= 0f)
            {
                Singleton<GlobalManager>.Instance.StartHeartRev();
            }
            SendHeart();
        }
    }

    /// <summary>
    /// Time of the last addiction check, by realtimeSinceStartup. A value of 0 sends the first
    /// check at once, and later checks follow every 120 seconds.
    /// </summary>
    private float _sendCheckAddictionTime = 0f;

    public void SendCheckAddictionUpdate()
    {
        if (_sendCheckAddictionTime <= 0f || (Time.realtimeSinceStartup - _sendCheckAddictionTime) >= 120f)
        {
            _sendCheckAddictionTime = Time.realtimeSinceStartup;
            AccountSend.SendCheckAddiction();
        }
    }

    /// <summary>
    /// Stamps the packet with the server time span from GlobalManager and sends it on the gateway
    /// link. MarkSend skips the heartbeat's own ids.
    /// </summary>
    public void SendHeart() {
        var currTime = Singleton<GlobalManager>.Instance.CurrServerTimeSpan;
        heartPack.SetField("Time", currTime);
        Send(heartPack, heartPack.protocolMain, heartPack.protocolSub, LINK_TYPE.GATEWAY);
        SendHeartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Matches the packet against every pending callback by its "main_sub" text. A non-matching
    /// entry uses this pass to check its own timeout, so timeouts are only noticed while packets
    /// keep arriving.
    /// </summary>
    private void InvockCallbacks(NetPacket pack) {
        if (pack == null) {
            return;
        }
        try {
			string protocol = string.Format("{0}_{1}", pack.protocolMain, pack.protocolSub);
			if (responseCallbacks.Count > 0) {
				for(int i = 0; i < responseCallbacks.Count; i ++) {
					ResponseCallback callback = responseCallbacks[i];
					if ( callback.Protocol.Equals(protocol) ) {
						callback.InvokeCallback(pack);
					}
					else {
						callback.TestTimeout();
					}
				}
				// Finished entries are removed in a second pass that walks backwards, so removal
				// never shifts entries the loop has yet to visit.
				for(int i = responseCallbacks.Count - 1; i >= 0; i --) {
					ResponseCallback callback = responseCallbacks[i];
					if (callback.IsDone) {
						responseCallbacks.Remove(callback);
					}
				}
			}
        } catch (Exception e) {
            D.LogError(e.StackTrace);
        }
    }

    public void PrintResponses() {
    }
    
    /// <summary>
    /// One pending reply: the expected main/sub pair, when it was registered, a handler and a
    /// timeout action. IsDone marks the entry for removal.
    /// </summary>
    public class ResponseCallback {
        public bool IsDone = false;
        // request packet
        private int Main;
        private int Sub;

        private float SendTime;

        // callback delegate
        private Func<NetPacket, bool> Callback;

        private Action TimeoutCallback;

        /// <summary>
        /// Timeout in seconds of Time.time, which follows the game's time scale. OnTimeout
        /// overrides the default.
        /// </summary>
        public int Timeout = 15;
        
        public string Protocol {
            get {
                return string.Format("{0}_{1}", Main, Sub);
            }
        }

        public static ResponseCallback Create(int main, int sub, Func<NetPacket, bool> callback, Action timeout) {
            ResponseCallback r = new ResponseCallback();
            r.Main = main;
            r.Sub = sub;
            // Registration time in Time.time, which TestTimeout compares against Timeout.
            r.SendTime = Time.time;
            r.Callback = callback;
            r.TimeoutCallback = timeout;
            return r;
        }

        /// <summary>
        /// IsDone is set to true before the handler runs, so an entry whose handler throws is still
        /// removed. A handler that returns false keeps the entry waiting for another matching
        /// packet.
        /// </summary>
        public void InvokeCallback(NetPacket pack) {
            IsDone = true;
            if (Callback != null) {
                try {
                    IsDone = Callback(pack);
                } catch (Exception e) {
                    D.LogError(e.Message + "\nMainType: " + pack.protocolMain + " subType:" + pack.protocolSub
                               + "\n" + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Once more than Timeout seconds have passed since registration, the entry is finished, a
        /// debug toast names the player and the protocol, and the timeout action runs with any
        /// exception logged.
        /// </summary>
        public void TestTimeout() {
            if ((Time.time - SendTime) > Timeout) {
                IsDone = true;
                int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
                string str = string.Format("玩家ID: {0}, 服务器{1}秒内没有返回协议: {2} {3}", playerId, Timeout, Main, Sub);

                Toast.Debug(str);
                // 通过 Request() 发出的协议，如果超时没有返回最后会走开发者自定义的 timeoutCallback，
                // 来完成一次请求超时的处理和逻辑判定
                if (TimeoutCallback != null) {
                    try {
                        TimeoutCallback();
                    } catch (Exception e) {
                        D.LogError(e.Message + "\nMainType: " + Main + " subType:" + Sub
                                   + "\n" + e.StackTrace);
                    }
                }
            }
        }

        public override string ToString() {
            return string.Format("Time = {0} Protocl = {1} ", SendTime, Protocol);
        }
    }

    #region member for test
	
    /// <summary>
    /// Chooses the socket slot: the gateway, the race link, or a per-player P2P socket keyed by
    /// player id.
    /// </summary>
    public enum LINK_TYPE {
		GATEWAY,
		RACE,
        P2P,
	}
	public enum SOCKET_TYPE
    {
        TCPSocket,
        UDPSocket,
    }
    #endregion


    /// <summary>
    /// The two 3-byte frame tags that Read and RaceRead compare against each header through
    /// EqualsBytes.
    /// </summary>
    private static readonly byte[] HEAD_NAME_BYTES = System.Text.Encoding.GetEncoding("UTF-8").GetBytes("WYD");
    private static readonly byte[] HEAD_CAR_BYTES = System.Text.Encoding.GetEncoding("UTF-8").GetBytes("CAR");
	
	/// <summary>
	/// Set to DateTime.Now.Ticks when the race socket connects.
	/// </summary>
	public static long StartTime = 0;
	public static long SendBytes = 0;
	public static long ReceiveBytes = 0;
	public static long RaceReceiveBytes = 0;
    private static CommonNetManager _Instance = null;
    /// <summary>
    /// Set by OnError and cleared in Update after RaceManager.OnNetError runs.
    /// </summary>
    private bool _netError = false;
}
