/*
 * Network load test that listens on Url:Port from a background thread and accepts one TCP client.
 * It then floods that client from the main thread: each frame sends 10 to 49 rounds, each either a
 * NetPacket alone or a RaceReachEnd packet followed by a NetPacket. The on-screen number counts
 * packet writes.
 */
using UnityEngine;
using NetModule;
using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;

class NetworkTest : MonoBehaviour
{
    TcpClient client;
    int count = 0;

    void Start()
    {
        Thread t = new Thread(new ThreadStart(startWait));
        // A background thread does not keep the process alive, and AcceptTcpClient blocks it until
        // a client connects.
        t.IsBackground = true;
        t.Start();
    }

    void OnGUI()
    {
        GUILayout.Box(count.ToString());
        if (GUILayout.Button("SendPkg"))
        {
            sendMyPkg();
        }

        if (GUILayout.Button("SendRacePack"))
        {
            sendRacePack();
        }
    }

    void sendRacePack()
    {
        CarLogic.RaceReachEnd pack = new CarLogic.RaceReachEnd(9, 0);
        if (client != null && client.Connected)
        {
            NetworkStream stream = client.GetStream();
            byte[] arr = pack.ToArray();
            stream.Write(arr, 0, arr.Length);
            count += 1;
            stream.Write(arr, 0, arr.Length);
            count += 1;
        }
    }

    void sendMyPkg(int c = 0)
    {
        NetPacket pkg = new NetPacket();
        pkg.SetField("Total", count);
        pkg.SetField("Time", (int)(Time.time * 100));
        pkg.SetField("aaaa",c);
        pkg.SetField("string", "GGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGO");
        if (client != null && client.Connected)
        {
            NetworkStream stream = client.GetStream();
            byte[] arr = pkg.ToByteArr();
            stream.Write(arr, 0, arr.Length);
            count += 1;
        }
    }

    void Update()
    {
        if (null == client || !client.Connected)
        {
            return;
        }

        // This local count shadows the field, so the field still counts only packet writes.
        int count = UnityEngine.Random.Range(10, 50);
        for (int i = 0; i < count; ++i)
        {
            if (UnityEngine.Random.Range(0, 10) < 5)
            {
                sendMyPkg(i);
            }
            else
            {
                sendRacePack();
                sendMyPkg(-1);
            }
        }
    }

    void startWait()
    {
        TcpListener listener = null;
        try
        {
            IPAddress ip = IPAddress.Parse(Url);
            listener = new TcpListener(ip, Port);
            listener.Start();
            // client is assigned on this thread and read by Update, which sends nothing until it
            // is set and connected; a parse or listen failure is swallowed and leaves it null.
            client = listener.AcceptTcpClient();
            D.LogWarning("Accept client connect.");
        }
        catch (Exception)
        {
        }
    }

    public string Url = "127.0.0.1";

    public int Port = 2222;

    void OnDestroy()
    {
        if (client != null && client.Connected)
        {
            client.GetStream().Close();
            client.Close();
        }
    }
}
