/*
 * Checks that a saved UDP send reaches the peer exactly once even when the peer drops its first
 * copy. The peer runs on its own thread until cancelled, and recv(false) pumps the adapter so it
 * can send its copy again.
 */
using System;
using System.Threading;
using UdpAdapterClient;
using Xunit;

namespace Tests
{
    public class UdpTests
    {
        [Fact]
        public void SavedPacketArrivesOnceWhenThePeerDropsItsFirstCopy()
        {
            var peer = new UdpPeer(0) { DropFirst = true };
            var stop = new CancellationTokenSource();
            var thread = new Thread(() => peer.Run(stop.Token)) { IsBackground = true };
            thread.Start();
            var adapter = new udp_adapter();
            adapter.connect("127.0.0.1", peer.Port);
            adapter.send(BitConverter.GetBytes(7L), (int)udp_adapter.save);
            // 512 sends a plain packet, which the peer counts apart from saved ones.
            adapter.send(BitConverter.GetBytes(8L), 512);
            // Pumping stops once the saved packet arrives, after at most 400 calls.
            for (int i = 0; i < 400 && peer.Saved == 0; i++)
                adapter.recv(false);
            // A hundred more pumps give a second copy the chance to show up, which the asserts
            // below rule out.
            for (int i = 0; i < 100; i++)
                adapter.recv(false);
            stop.Cancel();
            thread.Join();
            adapter.close();
            Assert.Equal(1, peer.Dropped);
            Assert.Equal(1, peer.Saved);
            Assert.Equal(7L, BitConverter.ToInt64(peer.SavedData[0], 0));
            Assert.Equal(1, peer.Plain);
        }
    }
}
