/*
 * Console harness that connects a udp_adapter and starts a background thread that calls recv
 * forever and discards the data. It then sends 10,000 counter values and sleeps forever to keep
 * the process alive.
 */
using System;
using System.Threading;
using System.Text;

namespace UdpAdapterClient
{
    class Program
    {
		public static udp_adapter adapter = new udp_adapter();
		
        static void Main(string[] args)
        {
            try
            {
                adapter.connect(args.Length > 0 ? args[0] : "192.168.1.101", 5678); // the first argument overrides the address

				Thread recv_thread = new Thread(new ThreadStart(recv_loop));
				recv_thread.IsBackground = true;
				recv_thread.Start();

				for (long i = 0; i < 10000; ++i)
				{
					// Every fifth counter (0, 5, 10, ...) goes in the save mode and the rest in
					// the unsave mode; each payload is the 8 bytes BitConverter produces for the
					// long.
					if ((i % 5) == 0)
					{
				        adapter.send(BitConverter.GetBytes(i), (int)udp_adapter.save);
					}
					else
					{
				        adapter.send(BitConverter.GetBytes(i), (int)udp_adapter.unsave);
					}
				}

				while (true)
				{
					Thread.Sleep(1);
				}

            }
            catch (Exception e)
            {
                udp_define.printf("{0}\n", e.ToString());
            }
        }

        static void recv_loop()
        {
			while (true)
			{
                byte[] recv_data = adapter.recv(false);
			}
        }
    }
}
