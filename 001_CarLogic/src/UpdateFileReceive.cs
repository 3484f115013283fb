/*
 * Handles one network packet type. For main protocol 80 with sub-protocol 8, it reads the url
 * field and passes it to the update-file callback held by the UpdateFileAction singleton.
 */
using UnityEngine;

public class UpdateFileReceive : IModuleReceive
{
	
	public UpdateFileReceive()
	{
	}

	public bool Process(NetModule.NetPacket pack){
		int protocolMain = pack.protocolMain;
		int protocolVice = pack.protocolSub;
		if(protocolMain == 80)
		{
			if(protocolVice == 8)
			{
				D.LogWarning( "RegisterOK" );
				
				string url = null;		
				
				object urlObj = pack.GetField("url");
				if(urlObj == null)
				{
					D.LogWarning("urlObj is null");
					return false;
				}
				url = (string)urlObj;
				
				// When no callback is set, the method falls through to the end and still returns
				// true. Other protocols and a missing url return false.
				if( Singleton<UpdateFileAction>.Instance.updateFile != null )
				{
					Singleton<UpdateFileAction>.Instance.updateFile(url);
					return true;
				}
				
			}else{
				return false;
			}
		}else{
			return false;
		}
		return true;
	}
	
	public void ClearAllAction()
	{
		Singleton<UpdateFileAction>.Instance.ClearActions();
	}
}
