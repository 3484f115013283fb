/*
 * Wraps a udp_adapter as an AbsSocket. Connect creates the adapter, then starts a background Read
 * thread that pulls packets and hands them to onRead. While isMutiThreading is set, it also starts
 * a second thread that runs the adapter's proc. Disconnect closes the adapter, which ends the Read
 * loop. Send and SendUnsave differ only in the mode passed to the adapter, and the two time
 * methods forward to udp_time.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using CarLogic;
using System.Threading;
using UnityEngine;
using UdpAdapterClient;


public class ReliableUDPSocket : AbsSocket
{
    public const int READ_BUFFER_SIZE = 64;
    public const int PROCESS_INTERVAL = 30;

    Thread threadRead;
	Thread threadReceive;

    int targetPort;

    protected udp_adapter udpClient;

    /// <summary>
    /// The same flag is passed to recv in Read, so the receive call and the proc thread are
    /// switched together.
    /// </summary>
    bool isMutiThreading = true;

    public ReliableUDPSocket()
    {
	} 

	public override bool IsConnected
    {
		get
        {
            return udpClient != null && udpClient.isConnect();
        }
    }

	public override void Connect(string adr, int port)
    {
        if(IsConnected)
        {
			// Closes the previous adapter and stops its read thread before replacing it so its
			// port and threads are released.
			Disconnect();
			if (threadRead != null)
				threadRead.Join();
        }
		D.Log( "UDP Connect to Server IP:" + adr + " Port:" + port );
		udpClient = new udp_adapter();
        udpClient.connect(adr, port);

        threadRead = new Thread(Read);
        threadRead.IsBackground = true;
        threadRead.Start();

        if( isMutiThreading )
		{
	       threadReceive = new Thread(Receive);
		   threadReceive.IsBackground = true;
           threadReceive.Start();
		}

        // onConnectSuccess fires as soon as connect returns and the threads start; no reply from
        // the server is awaited here.
        if (onConnectSuccess != null)
            onConnectSuccess();

		

    }

    public void Receive()
    {
        try
        {
            // Runs once on its own thread; if proc throws, the exception is caught here and the
            // thread simply ends, with no restart.
            udpClient.proc();
        }
        catch (System.Exception e)
        {
            D.LogError(e.Message);
        }
    }
    //----------------Thread------------
    public void Read()
    {
        while( IsConnected )
        {
            byte[] recv_data = null;
            try
            {
                // A null result means nothing was ready and the loop polls again. Exceptions are
                // caught on each pass, so one bad packet does not stop reading.
                recv_data = udpClient.recv(isMutiThreading);
                if( recv_data != null )
				{
					ProcessNetMsg(recv_data);
				}
            }catch( NullReferenceException e)
            {
                D.LogWarning( "NullReferenceException at ReliableUDPSocket.Read\n "+e);
            }
            catch (System.Threading.ThreadAbortException e)
            {
                D.LogWarning("ThreadAbortException  at ReliableUDPSocket.Read\n "+e);
            }
            catch (System.Exception e)
            {
                // The error text carries the raw bytes both as hex and as UTF-8 text, so the
                // packet that failed can be inspected.
                if (onError != null)
                    onError("ReliableUDPSocket read->" + e + '\n'+"Byte:"+(recv_data != null ? BitConverter.ToString(recv_data) : "null")+'\n'+"String:"+(recv_data != null ? System.Text.Encoding.UTF8.GetString(recv_data) : "null")  );
            }
        }

    }
  
    void ProcessNetMsg(byte[] buf)
    {
        if (onRead != null)
            onRead(buf);

    }

    public override void Disconnect()
    {
        // Closing the adapter ends the read loop, which runs while IsConnected.
        if (udpClient != null)
        {
            udpClient.close();
        } 
    }

    public override void Send(byte[] data)
    {
        if (IsConnected)
        {
            try
            {
                // Failures go to onError instead of being thrown; while not connected, the data is
                // dropped silently.
                udpClient.send(data, (int)udp_adapter.save);
            }
            catch (System.Exception e)
            {
                if (onError != null)
                    onError("ReliableUDPSocket.Send->" + e);
            }
        }
    }
    public override void SendUnsave(byte[] data)
    {
        if (IsConnected)
        {
            try
            {
                udpClient.send(data, (int)udp_adapter.unsave);
            }
            catch (System.Exception e)
            {
                if (onError != null)
                    onError("ReliableUDPSocket.Send->" + e);
            }
        }
    }
	public override void InitStartTime(){
		udp_time.InitStartTime();
	}
	
	public override void UpdateTime(){
        udp_time.update();
	}
}
