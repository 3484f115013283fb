/*
 * Unity test component that connects a shared static udp_adapter on Start and sends one RacePing
 * packet in the save mode from Update. Background loops receive packets and, when
 * udp_define.isMultiThreading returns true, run the adapter's proc. OnDestroy interrupts both
 * threads and closes the adapter.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using CarLogic;
using System.Threading;
using UnityEngine;
using UdpAdapterClient;


public class UDPTest : MonoBehaviour
{
	/// <summary>
	/// Static, so every UDPTest instance and both loop threads share this one adapter.
	/// </summary>
	public static udp_adapter adapter = new udp_adapter();

	long nCounter = 0;
	int nNum = 0;

	bool bb = false;

	Thread send_tid;
	Thread recv_tid;

	LitJson.JsonData zoneHttpJson;

	// Use this for initialization
	void Start () {

		nCounter = 0;
		adapter.connect("192.168.1.101", 5678);

		if( udp_define.isMultiThreading() )
		{
    		send_tid = new Thread(new ThreadStart(UDPTest.proc_loop));
			send_tid.IsBackground = true;
			send_tid.Start();
		}

		udp_time.InitStartTime();

		recv_tid = new Thread(new ThreadStart(UDPTest.recv_loop));
		recv_tid.IsBackground = true;
		recv_tid.Start();

		udp_define.printf("UDPTest____start!!!!");
	}
	
	// Update is called once per frame
	void Update () {

		udp_time.update();
		// bb is set after the first send and never cleared, so only the first frame, with nCounter
		// 0, sends; later multiples of 5 are skipped.
		if ((nCounter % 5) == 0 && bb == false)
		{
            // The second value is only the millisecond component of the current time, 0 to 999,
            // not a full timestamp.
            RacePing testPack = new RacePing((uint)nCounter, (ulong)DateTimeOffset.Now.Millisecond);
			adapter.send (testPack.ToArray(), (int)udp_adapter.save);
			udp_define.printf("udp_test send_reliable_packet!!!");
			bb = true;
			nNum++;
		}
			

		++nCounter;
	}

	void OnDestroy()
	{
      if (send_tid != null)
			send_tid.Interrupt ();

		if (recv_tid != null)
			recv_tid.Interrupt ();

		if (adapter != null)
			adapter.close ();
	}

	public static void recv_loop()
	{
		while( adapter.isConnect() )
		{
			try
			{
			   byte[] recv_data = adapter.recv(false);
				if( recv_data != null )
				{
					udp_define.printf("test_recv_loop");
				}
			}catch( Exception e )
			{
                D.LogError("recv_loop Exception:"+e);
			}
		}
	}

	public static void proc_loop()
	{
		while( adapter.isConnect() )
		{
			try
			{
               adapter.proc();
			}catch( Exception e )
			{
                D.LogError("recv_loop Exception:"+e);
			}
		}
	}
}
