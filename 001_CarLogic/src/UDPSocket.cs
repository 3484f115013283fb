/*
 * Provides two AbsSocket transports. UDPSocket connects a UdpClient to one endpoint and runs a
 * background Read thread. That thread either hands each datagram straight to onRead or, when
 * isPack is set, queues it for a ProcessPack thread that delivers one queued packet per interval.
 * TCPSocket resolves a host name or address on a connect thread and tries each returned address
 * until one connects. Unless it was built with noReadThread, it then starts a Read thread that
 * joins all immediately available bytes into one buffer per onRead call. Both report problems
 * through onError instead of throwing.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Net;
using CarLogic;
using System.IO;
using System.Collections.Generic;
using System.Threading;

public class UDPSocket : AbsSocket
{
    public const int READ_BUFFER_SIZE = 64;
    public const int PROCESS_INTERVAL = 30;

	/// <summary>
	/// Shared by the Read thread, which fills it, and the ProcessPack thread, which drains it; both
	/// touch it only under a lock on the queue itself.
	/// </summary>
	Queue<byte[]> m_PackQueue = new Queue<byte[]> ();

	public UDPSocket()
	{
	} 

	/// <summary>
	/// With the default false, each datagram goes straight to onRead on the Read thread; true
	/// routes it through m_PackQueue and ProcessPack.
	/// </summary>
	bool isPack = false;
    Thread threadPack;
    Thread threadRead;

    IPAddress targetAddress;
    int targetPort;

    protected UdpClient udpClient;

    IPEndPoint targetIPE;

	public override bool IsConnected
    {
		get
        {
            // This only checks that Connect has run, since UDP has no connection state. It stays
            // true after Disconnect, because Disconnect closes the client without clearing either
            // field.
            return udpClient != null && targetIPE != null;
        }
    }

	public override void Connect(string adr, int port)
    {
        // IPAddress.Parse throws on a host name or malformed text, so adr must be a literal IP
        // address; such an exception leaves Connect before any thread starts.
        targetAddress = IPAddress.Parse(adr);
        targetPort = port;
		targetIPE = new IPEndPoint(targetAddress, targetPort);
        udpClient = new UdpClient();
        udpClient.EnableBroadcast = true;
        // Connecting a UdpClient only fixes the default remote endpoint, so Send can omit the
        // address. No packet is exchanged here, and onConnectSuccess below fires at once.
        udpClient.Connect(targetIPE);

        threadRead = new Thread(Read);
        threadRead.IsBackground = true;
        threadRead.Start();

        if (isPack)
        {
            threadPack = new Thread(ProcessPack); 
            threadPack.IsBackground = true;
            threadPack.Start();
        }

        if (onConnectSuccess != null)
            onConnectSuccess();

    }

    //----------------Thread------------
    public void Read()
    {
        // Receive overwrites this with the sender's endpoint on each call; the value is not read
        // afterwards.
        IPEndPoint ipep_1 = new IPEndPoint(IPAddress.Any, 0);
        // The loop has no exit of its own and ends only when Disconnect aborts the thread. While
        // not connected it sleeps PROCESS_INTERVAL milliseconds between checks instead of
        // spinning.
        while (true)
        {
            if (IsConnected)
            {
                try
                {
                    // Receive blocks until a datagram arrives; any exception goes to onError and
                    // the loop tries again.
                    Byte[] receiveBytes = udpClient.Receive(ref ipep_1);
                    if (isPack)
					{
						lock(m_PackQueue)
						{
							m_PackQueue.Enqueue(receiveBytes);
						}
					}
                    else
                    {
                        ProcessNetMsg(receiveBytes);
                    }
                } 
                catch (System.Exception e)
                {
                    if (onError != null)
                        onError("UDPSocket read->" + e);
                }
            }
            else
            {
                Thread.Sleep(PROCESS_INTERVAL);
            }
        }

    }
   
    void ProcessPack()
    {
        while(true)
        {
            // The pump exits once IsConnected is false, reporting through onError first.
            if (IsConnected == false)
            {
                if (onError != null)
                    onError("UDPSocket.ProcessPack->The connection was closed by the server.This error can be ignored.");
                break;
            }

			lock(m_PackQueue)
			{
	 	       // Delivers at most one packet per PROCESS_INTERVAL of 30 ms, about 33 packets a
	 	       // second, so the queue grows while datagrams arrive faster than that. onRead runs
	 	       // while the lock is held, so the Read thread waits to enqueue until the handler
	 	       // returns.
	 	       if (m_PackQueue.Count > 0 )
				{
					ProcessNetMsg(m_PackQueue.Dequeue());
		        }
			}

            Thread.Sleep(PROCESS_INTERVAL);
        }
	}

    void ProcessNetMsg(byte[] buf)
    {
        if (onRead != null)
            onRead(buf);

    }

    public override void Disconnect()
    {
        // The threads are aborted before the client is closed. udpClient must already exist, so
        // calling this before Connect throws.
        if (threadPack != null && threadPack.IsAlive)
            threadPack.Abort();
        if (threadRead != null && threadRead.IsAlive)
            threadRead.Abort();
        udpClient.Close();
    }

    public override void Send(byte[] data)
    {
        if (IsConnected)
        {
            try
            {
                // Uses the endpoint fixed by Connect, and the whole array goes out as one
                // datagram.
                udpClient.Send(data, data.Length); 
            }
            catch (System.Exception e)
            {
                if (onError != null)
                    onError("UDPSocket.Send->" + e);
            }
        }
    }
	public override void InitStartTime(){
	}
	
	public override void UpdateTime(){
	}


}

//=====================================

public class TCPSocket : AbsSocket
{
    /// <summary>
    /// Chunk size for each NetworkStream.Read; a longer burst is assembled from several chunks
    /// within one pass of the Read loop.
    /// </summary>
    private const int READ_BUFFER_SIZE = 1024;

    Thread threadRead;
    Thread threadConnect;

    /// <summary>
    /// Shared by the connect thread, the Read thread, Send and Disconnect; the Read loop continues
    /// only while it equals Connected.
    /// </summary>
    TCPSocketState state = TCPSocketState.Disconnected;
    IPAddress targetAddress;
    int targetPort;
    TcpClient tcpClient;
    NetworkStream networkStream;

    /// <summary>
    /// When true, no Read thread is started after connecting, so this class never delivers incoming
    /// data to onRead.
    /// </summary>
    bool noReadThread = false;

    /// <summary>
    /// Keeps the original host text, which CbConnectCommon resolves through DNS, so names are
    /// accepted as well as literal addresses.
    /// </summary>
    string ipOrDns = string.Empty;

    public TCPSocket(bool noReadThread = false)
    {
        this.noReadThread = noReadThread;
    }

    public override bool IsConnected
    {
        get
        {
            return tcpClient != null && tcpClient.Connected;
        }
    }

    /// <summary>
    /// Returns true only when the text splits on dots into exactly four parts and ToInt32 throws on
    /// none of them. For example, "1.2.3" fails on the count alone, and null or empty input returns
    /// false.
    /// </summary>
    bool IsIpV4Name(string adr)
    {
        if (string.IsNullOrEmpty(adr))
        {
            D.LogError("[IsDnsName] adress is empty or null");
            return false;
        }

        string[] ts = adr.Split('.');
        int len = ts.Length;
        bool result = true;
        for (int i = 0; i < len; i++)
        {
            try
            {
                int j = ts[i].ToInt32();
            } catch(Exception e)
            {
                result = false;
            }
        }

        if( len == 4 && result == true )
        {
            return true;
        }
        return false;
    }

    public override void Connect( string adr, int port )
    {
        // Disconnecting first means a reconnect closes the old client and waits for the old Read
        // thread before any field is replaced.
        Disconnect();
        ipOrDns = adr;
        targetPort = port;
        try
        {
            // Parse fails for host names; the error is only reported, and targetAddress keeps its
            // previous value. CbConnectCommon, which Connect starts, resolves ipOrDns itself and
            // does not read this field.
            targetAddress = IPAddress.Parse(adr);
        } catch( Exception e )
        {
            D.LogError( e.ToString() );
        }


		// A Thread can be started only once, so a new connect thread is created once the previous
		// one has been started.
		if( threadConnect == null || threadConnect.ThreadState != ThreadState.Unstarted )
		{
    		threadConnect = new Thread( CbConnectCommon );
    		threadConnect.IsBackground = true;
		}
        // Connect returns at once; the connect thread later reports success or failure through
        // onConnectSuccess or onError.
        threadConnect.Start();
    }

    public override void Disconnect()
    {
        // Closing is attempted only while connected or mid-connect. State is set to Disconnected
        // first, so the Read loop exits at its next check.
        if( IsConnected || state == TCPSocketState.Connecting )
        {
            try
            {
                state = TCPSocketState.Disconnected;
                tcpClient.Close();
                if( networkStream != null )
                {
                    networkStream.Flush();
                    networkStream.Close();
                }
            }catch( System.Exception )
            {
                D.LogWarning( "TCPSocket Disconnect error" );
            }
        }
		if( threadRead != null && threadRead.IsAlive )
		{
			// Join blocks until the Read thread returns; closing the client above makes its
			// blocking read fail, which ends that thread.
			threadRead.Join();
			D.Log( "threadRead.Abort" );
		}
        // Clearing tcpClient lets the next CbConnectCommon run, because that method only connects
        // when tcpClient is null.
        networkStream = null;
        tcpClient = null;
    }

    public override void Send(byte[] data)
    {
        if (IsConnected && tcpClient != null && tcpClient.Connected && tcpClient.Client != null)
        {
            {
                try
                {
                    // The stream is fetched again on every send. A write failure sets state to
                    // Disconnected, which stops the Read loop at its next check, and the error
                    // goes to onError instead of being thrown.
                    networkStream = tcpClient.GetStream();
                    if (networkStream != null && networkStream.CanWrite)
                    {
                        networkStream.Write(data, 0, data.Length);
                        networkStream.Flush();
                    }
                }
                catch (System.Exception e)
                {
                    if (onError != null)
                        onError("TCPSocket Send->\n" + e);
                    state = TCPSocketState.Disconnected;
                }
            }
        }

        
    }

    //----------------Thread------------

    void CbConnect()
    {

        // Connects to the single parsed targetAddress rather than resolving ipOrDns as
        // CbConnectCommon does; Connect starts CbConnectCommon, not this method.
        if (tcpClient == null)
        {
            tcpClient = new TcpClient();
        }

        state = TCPSocketState.Connecting;
        try
        {
            tcpClient.Connect(targetAddress, targetPort);
            networkStream = tcpClient.GetStream();
            
        }
        catch (Exception e)
        {
            if (onError != null)
            {
                onError("ConnectThread->Connect to Server fail.\n" + e);
                state = TCPSocketState.Disconnected;
            }
            return;
        }

		state = TCPSocketState.Connected;
        if (onConnectSuccess != null)
        {
            D.Log("Connect Success");
            onConnectSuccess();
        }

        if (noReadThread == false)
        {
            threadRead = new Thread(Read);
            threadRead.IsBackground = true;
            threadRead.Start();
        }

		
    }

    /// <summary>
    /// Skips everything when tcpClient already exists; Disconnect clears it so a later connect
    /// does the work again.
    /// </summary>
    void CbConnectCommon()
    {
        D.Log("CbConnectCommon");


        if (tcpClient == null)
        {
            IPAddress[] address;
            try
            {
                // Dns.GetHostAddresses accepts both names and literal IP text, so one path serves
                // both. A SocketException ends the attempt with state Disconnected.
                address = Dns.GetHostAddresses( ipOrDns );
            }
            catch (SocketException e)
            {
                if (onError != null)
                    onError("ConnectThread->Resolve host fail.\n" + e);
                state = TCPSocketState.Disconnected;
                return;
            }
            // With no addresses, the method returns without calling onError or onConnectSuccess.
            if (address.Length == 0)
            {
                D.LogError("[CbConenctCommon] GetHostAddressess retuan value the Length is Zero!");
                return;
            }

            bool CanConnect = false;
            for (int i = 0; i < address.Length; ++i)
            {
                state = TCPSocketState.Connecting;

#region
                try
                {
                    // Each try builds a fresh TcpClient for that address's family, so IPv4 and
                    // IPv6 results are tried in order and the first success ends the loop. For
                    // example, if a name resolves to an IPv6 and an IPv4 address and the IPv6
                    // attempt throws, the IPv4 one is used.
                    tcpClient = new TcpClient(address[i].AddressFamily);
                    tcpClient.Connect(address[i], targetPort);
                    networkStream = tcpClient.GetStream();
                }
                catch (Exception e)
                {
                    D.Log("ConnectThread->Connect Failed :" + address[i] + ":" + targetPort.ToString() + e.ToString());
                    continue;
                }
#endregion
                
                D.Log("CbConnectCommon Connect success!");
                CanConnect = true;
                break;
            }

            // Reached only when every address threw; onError is called once for the whole list.
            if (!CanConnect)
            {
                if (onError != null)
                    onError("ConnectThread->Connect to Server fail.\n");
                state = TCPSocketState.Disconnected;
                return;
            }


            state = TCPSocketState.Connected;
            if (onConnectSuccess != null)
            {
                onConnectSuccess();
            }
            // onConnectSuccess runs on the connect thread before reading starts, so data the
            // server sends right after connecting waits in the socket until Read begins.
            if (noReadThread == false)
            {
                threadRead = new Thread(Read);
                threadRead.IsBackground = true;
                threadRead.Start();
            }
        }
    }

    void Read()
    {
        MemoryStream ms;
        // Captures the stream once, so this thread does not see a stream that a later connect puts
        // in its place.
        NetworkStream myStream = this.networkStream;
        while (true)
        {
            ms = new MemoryStream(READ_BUFFER_SIZE);
            Byte[] inc = new Byte[READ_BUFFER_SIZE];

            // Checked once per message, before the next blocking read; Disconnect and a failed
            // Send both stop the loop here.
            if (state != TCPSocketState.Connected)
            {
                if (this.onError != null)
                    this.onError("TCPSocket Read-> socket Disconnected.");
                break;
            }

            if (myStream.CanRead)
            {
                try
                {
                    // The first Read blocks until data arrives, and further chunks are read only
                    // while DataAvailable reports buffered bytes, so everything already received
                    // is joined. For example, if 2500 bytes are waiting, they are read as 1024 +
                    // 1024 + 452 and passed to onRead as one 2500-byte array. Message boundaries
                    // are not kept: two messages may arrive together, or one may be split.
                    do
                    {
                        Int32 streamSize = 0;
                        try
                        {
                            streamSize = myStream.Read(inc, 0, READ_BUFFER_SIZE);
                            ms.Write(inc, 0, streamSize);
                        }
                        catch (IOException e)
                        {
                            // An IOException, as when the socket is closed during the blocking
                            // read, ends the thread without calling onError.
                            D.LogWarning("TCPSocket Read IO->" + e);
                            D.Log("DataAvailable: {0}", myStream.DataAvailable);
                            return;
                        }
                        catch (System.Threading.ThreadAbortException e)
                        {
                            D.LogWarning("TCPSocket Read Abort->" + e);
                            return;
                        }
                        catch (Exception e)
                        {
                            if (this.onError != null)
                                this.onError("TCPSocket Read->networkStream.Read.\n" + e);
                            D.LogError("TpSocket Read" + e.ToString());
                            return;
                        }

                    } while (myStream.DataAvailable);


                }
                catch (Exception e)
                {
                    D.Log("TcpSocket Read" + e.ToString());
                    break;
                }

                // onRead is invoked without a null check, so a handler must be set whenever the
                // Read thread runs.
                if (ms.Length > 0)
                {
                    onRead(ms.ToArray());
                    ms.Close();
                }
                else
                {
                    // A zero-byte read means the peer closed the connection; the client is closed
                    // and state set to Disconnected before onError is called.
                    D.LogWarning("TcpSocket : Empty data.");
                    state = TCPSocketState.Disconnected;
                    tcpClient.Close();
                    if (this.onError != null)
                        this.onError("TCPSocket Read-> connection closed by server.");
                    break;
                }


            }
            else
            {
                if (this.onError != null)
                    this.onError("TCPSocket Read->networkStream can not be read.");
                break;
            }


        }
    }

	public override void InitStartTime(){
	}

	public override void UpdateTime(){
	}
}
