// Stand-in for the UDP adapter's server end: acks saved datagrams, keeps each once, counts what came.
// Datagram: [u8 kind][u32 seq][data]; kind 0 plain, 1 saved (acked with kind 2 and the same seq).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class UdpPeer
{
    public int Plain, Saved, Repeats, Dropped;
    public bool DropFirst;
    public readonly List<byte[]> SavedData = new List<byte[]>();
    readonly HashSet<uint> seen = new HashSet<uint>();
    readonly HashSet<uint> dropped = new HashSet<uint>();
    readonly UdpClient udp;

    public UdpPeer(int port)
    {
        udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
    }

    public int Port { get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; } }

    public void Run(CancellationToken stop)
    {
        while (!stop.IsCancellationRequested)
        {
            if (!udp.Client.Poll(100000, SelectMode.SelectRead))
                continue;
            IPEndPoint from = null;
            byte[] d = udp.Receive(ref from);
            if (d.Length < 5)
                continue;
            uint seq = BitConverter.ToUInt32(d, 1);
            lock (this)
            {
                if (d[0] == 0)
                    Plain++;
                else if (d[0] == 1)
                {
                    if (DropFirst && dropped.Add(seq)) { Dropped++; continue; }
                    if (seen.Add(seq)) { Saved++; SavedData.Add(d[5..]); }
                    else Repeats++;
                    byte[] ack = new byte[5];
                    BitConverter.GetBytes(seq).CopyTo(ack, 1);
                    ack[0] = 2;
                    udp.Send(ack, ack.Length, from);
                }
            }
        }
        udp.Close();
    }

    public override string ToString()
    {
        lock (this)
            return string.Format("plain {0}, saved {1} (repeats ignored {2}, first copies dropped {3})", Plain, Saved, Repeats, Dropped);
    }

    // UdpPeer [port] [--drop-first] [seconds]: prints the counts every second.
    static void Main(string[] args)
    {
        int port = args.Length > 0 && int.TryParse(args[0], out int p) ? p : 5678;
        int seconds = args.Length > 0 && int.TryParse(args[args.Length - 1], out int s) && args.Length > 1 ? s : 0;
        var peer = new UdpPeer(port) { DropFirst = Array.IndexOf(args, "--drop-first") >= 0 };
        var stop = new CancellationTokenSource();
        new Thread(() => peer.Run(stop.Token)) { IsBackground = true }.Start();
        Console.WriteLine("UDP peer on 127.0.0.1:" + peer.Port);
        for (int i = 0; seconds == 0 || i < seconds; i++)
        {
            Thread.Sleep(1000);
            Console.WriteLine(peer);
        }
        stop.Cancel();
    }
}
