/*
 * Gives one UDP socket ordered, acknowledged delivery for messages sent with the save bit. Sending
 * wraps the data in a five-byte header and files each saved datagram in pending. Pump reads a
 * datagram, and Handle either clears an acked entry or queues data for delivery, acking saved
 * data. Resend repeats overdue datagrams and drops the link when one is too old. Either proc runs
 * this loop on its own thread while recv only waits, or recv pumps and resends itself. All shared
 * collections are guarded by sync.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UdpAdapterClient
{
    /// <summary>
    /// Reliable messages over one UDP socket. Each datagram is [u8 kind][u32 seq, little-endian][data].
    /// kind 0: plain data (unsave), delivered if it arrives, seq unused.
    /// kind 1: saved data: kept and resent every RESEND_MS until the peer acks its seq; the peer
    ///         delivers each seq once and in order (seqs start at 1 per connection).
    /// kind 2: ack of seq, no data.
    /// A saved message unacked for LOST_MS drops the link. There is no handshake: connect only
    /// fixes the peer address.
    /// </summary>
    public class udp_adapter
    {
        /// <summary>
        /// Only the save bit is tested in send, so any mode without 256 goes out as plain data.
        /// </summary>
        public const uint save = 256;
        public const uint unsave = 512;

        const int HEAD = 5, RESEND_MS = 200, LOST_MS = 10000;

        class Pending
        {
            public byte[] datagram;
            /// <summary>
            /// first is when the message was first sent and decides link loss; last is the latest
            /// send and decides the next resend.
            /// </summary>
            public long first, last;
        }

        readonly object sync = new object();
        UdpClient udp;
        volatile bool connected;
        uint sendSeq, recvSeq;
        readonly Dictionary<uint, Pending> pending = new Dictionary<uint, Pending>();
        /// <summary>
        /// Holds saved data that arrived ahead of recvSeq until the gap before it is filled.
        /// </summary>
        readonly Dictionary<uint, byte[]> early = new Dictionary<uint, byte[]>();
        readonly Queue<byte[]> received = new Queue<byte[]>();

        public void connect(string ip, int port)
        {
            udp = new UdpClient(ip, port);
            sendSeq = 0;
            // Outgoing seqs are pre-incremented from 0, so both sides start counting at 1.
            recvSeq = 1;
            connected = true;
        }

        public bool isConnect()
        {
            return connected;
        }

        public void close()
        {
            connected = false;
            if (udp != null)
                udp.Close();
            lock (sync)
                Monitor.PulseAll(sync);
        }

        public void send(byte[] data, int mode)
        {
            if (!connected)
                return;
            bool saved = (mode & (int)save) != 0;
            byte[] datagram;
            lock (sync)
            {
                // The seq is taken and the datagram filed under the lock, so concurrent senders
                // get distinct seqs and Resend sees the entry. The socket send happens outside the
                // lock.
                datagram = Pack(saved ? (byte)1 : (byte)0, saved ? ++sendSeq : 0, data);
                if (saved)
                    pending[sendSeq] = new Pending { datagram = datagram, first = udp_time.Now(), last = udp_time.Now() };
            }
            Send(datagram);
        }

        /// <summary>
        /// The next delivered message, or null after a short wait. Without multiThreading this call
        /// also does proc's work: reads the socket and resends.
        /// </summary>
        public byte[] recv(bool multiThreading)
        {
            if (!multiThreading && connected)
            {
                Pump(5);
                Resend();
            }
            lock (sync)
            {
                // With a pump thread, the caller sleeps up to 5 ms and is woken early by Handle or
                // close.
                if (received.Count == 0 && multiThreading && connected)
                    Monitor.Wait(sync, 5);
                return received.Count > 0 ? received.Dequeue() : null;
            }
        }

        /// <summary>
        /// Reads, acks and resends until the adapter is closed.
        /// </summary>
        public void proc()
        {
            while (connected)
            {
                Pump(10);
                Resend();
            }
        }

        static byte[] Pack(byte kind, uint seq, byte[] data)
        {
            var datagram = new byte[HEAD + (data == null ? 0 : data.Length)];
            datagram[0] = kind;
            // The seq fills bytes 1 to 4, so kind 1 with seq 3 and two data bytes makes a
            // seven-byte datagram.
            BitConverter.GetBytes(seq).CopyTo(datagram, 1);
            if (data != null)
                data.CopyTo(datagram, HEAD);
            return datagram;
        }

        void Send(byte[] datagram)
        {
            try
            {
                udp.Send(datagram, datagram.Length);
            }
            catch (Exception e)
            {
                // Errors are only printed while connected, so failures caused by close stay quiet.
                if (connected)
                    udp_define.printf("udp_adapter send: {0}\n", e.Message);
            }
        }

        void Pump(int waitMs)
        {
            try
            {
                // Poll takes microseconds, so 10 ms becomes 10000. Datagrams shorter than the
                // header are ignored.
                if (!udp.Client.Poll(waitMs * 1000, SelectMode.SelectRead))
                    return;
                IPEndPoint from = null;
                byte[] datagram = udp.Receive(ref from);
                if (datagram.Length >= HEAD)
                    Handle(datagram[0], BitConverter.ToUInt32(datagram, 1), datagram);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Handle(byte kind, uint seq, byte[] datagram)
        {
            byte[] data = new byte[datagram.Length - HEAD];
            Array.Copy(datagram, HEAD, data, 0, data.Length);
            lock (sync)
            {
                if (kind == 2)
                {
                    pending.Remove(seq);
                    return;
                }
                if (kind == 0)
                    received.Enqueue(data);
                else if (seq >= recvSeq && !early.ContainsKey(seq))
                    early[seq] = data;
                // With recvSeq 1, seq 3 waits in early. Seq 1 then delivers 1 and leaves recvSeq
                // at 2. Seq 2 delivers 2 and 3 and leaves recvSeq at 4. Repeats below recvSeq are
                // not stored again.
                while (early.TryGetValue(recvSeq, out data))
                {
                    early.Remove(recvSeq++);
                    received.Enqueue(data);
                }
                Monitor.PulseAll(sync);
            }
            // Every saved datagram is acked, repeats included, so a peer whose earlier ack was
            // lost stops resending.
            if (kind == 1)
                Send(Pack(2, seq, null));
        }

        void Resend()
        {
            var due = new List<byte[]>();
            long now = udp_time.Now();
            lock (sync)
            {
                foreach (var p in pending.Values)
                {
                    // A single entry older than LOST_MS ends the link at once, and nothing is
                    // resent in that pass.
                    if (now - p.first > LOST_MS)
                    {
                        udp_define.printf("udp_adapter: no ack for {0} ms, link lost\n", LOST_MS);
                        connected = false;
                        return;
                    }
                    if (now - p.last >= RESEND_MS)
                    {
                        p.last = now;
                        due.Add(p.datagram);
                    }
                }
            }
            // Datagrams are sent after the lock is released, so socket calls do not block Handle
            // or recv.
            foreach (var datagram in due)
                Send(datagram);
        }
    }

    public static class udp_define
    {
        public static bool isMultiThreading()
        {
            return true;
        }

        public static void printf(string format, params object[] args)
        {
            Console.Write(args.Length == 0 ? format : string.Format(format, args));
        }
    }

    /// <summary>
    /// The adapter's clock: milliseconds since InitStartTime, refreshed by update().
    /// </summary>
    public static class udp_time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static long start, time;

        public static void InitStartTime()
        {
            start = clock.ElapsedMilliseconds;
            time = 0;
        }

        public static void update()
        {
            time = clock.ElapsedMilliseconds - start;
        }

        public static long Now()
        {
            // Now refreshes before reading, so it is current without a separate update call.
            // Before InitStartTime it counts from the first use of the class.
            update();
            return time;
        }
    }
}
