/*
 * Keeps one TCP connection to a data server and forwards packets to it through the static Send.
 * Packets sent before the socket is connected are queued in buf and flushed in order by the
 * connect-success listener. A connect error schedules this component's destruction through the
 * global view.
 */
using System.Collections.Generic;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;


public class DataNetManager : MonoBehaviour
{
    private TCPSocket socket;
    static DataNetManager instance;
    public string Url = "203.0.113.10";
    public int port = 515;
    /// <summary>
    /// Packets waiting for a connection. The list is locked both when a packet is queued and when
    /// the queue is flushed, so a new packet cannot be added between sending the queue and clearing
    /// it.
    /// </summary>
    private LinkedList<NetModule.NetPacket> buf = new LinkedList<NetModule.NetPacket>();

    public void Awake()
    {
        // The instance is registered only while playing, so the static Send returns without doing
        // anything in edit mode.
        if (UnityEngine.Application.isPlaying)
            instance = this;
    }

    public void Start()
    {
        connect();
    }

    public void OnDestroy()
    {
        if (socket != null && socket.IsConnected)
        {
            socket.Disconnect();
        }
        socket = null;
    }

    void connect()
    {
        socket = new TCPSocket(Singleton<GlobalDelegate>.Instance.View);
        socket.addListener(() =>
        {
            D.LogWarning("Data Server connect success");
            if (buf.First != null)
            {
                lock (buf)
                {
                    foreach (var pack in buf)
                    {
                        socket.Send(pack.ToByteArr());
                    }
                    buf.Clear();
                }
            }
        }, SocketEvent.CONNECT_SUCCESS);

        socket.addListener((string info) =>
        {
            Singleton<GlobalDelegate>.Instance.View.Attach(() =>
            {
                Destroy(this);
            });
        }, SocketEvent.CONNECT_ERROR);

        socket.Connect(Url, port);
    }

    void send(NetModule.NetPacket pack)
    {
        if (socket == null || !socket.IsConnected)
        {
            lock (buf)
            {
                buf.AddLast(pack);
            }
        }
        else
        {
            socket.Send(pack.ToByteArr());
        }
    }

    public static void Send(NetModule.NetPacket pack)
    {
        if (instance == null || pack == null)
            return;

        instance.send(pack);
    }
}
