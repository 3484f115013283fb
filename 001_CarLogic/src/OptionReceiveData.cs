/*
 * Claims network packets whose main protocol is the option module and turns away all others.
 */
using UnityEngine;
using NetModule;


public class OptionReceiveData:IModuleReceive
{
    public bool Process(NetPacket pack)
    {
        int iProtocolMain = pack.protocolMain;
        int iProtocolSub = pack.protocolSub;

        switch (iProtocolMain)
        {
            // Option Module
            case (int)defineProtoMain.OPTION:
                {
                   
                }
                break;

            default:
                // False tells the caller this handler did not take the packet; OPTION packets
                // reach true whatever their sub-protocol.
                return false;
        }

        return true;
    }
    public void ClearAllAction()
    {

    }
}
