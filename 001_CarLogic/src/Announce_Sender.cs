/// <summary>
/// Sends an empty protocol 11/1 packet to request announcements, only when NetManager exists.
/// </summary>
public class Announce_Sender
{
		public Announce_Sender ()
		{
		}
		
		public static void RequestAnnounceList(){
				NetModule.NetPacket pack = new NetModule.NetPacket();
		        if (NetManager.Instance != null)
		        {
		            NetManager.Instance.GSend(pack, 11, 1);
		        }
		}

}
