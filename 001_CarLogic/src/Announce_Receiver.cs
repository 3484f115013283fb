
/**
 * 接收解析模块
 * 
 * **/
public class Announce_Receiver : IModuleReceive
{

    public Announce_Receiver()
    {
       
    }

    /// <summary>
    /// Routes announcement packets by protocol pair. For main 11, sub 2 (full list), 3 (new
    /// broadcast), 5 (edit) and 7 (delete) go to Announce_ReceiveData, and the method returns true
    /// even when the sub id is unknown.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        int _main = pack.protocolMain;
        int _sub = pack.protocolSub;

        switch (_main)
        {
            case 11:
                switch (_sub)
                {
                    case 2:
                        Announce_ReceiveData.Instance.ResponseAnnounceList(pack);
                        break;
                    case 3:
                        Announce_ReceiveData.Instance.ResponseBrocastSingle(pack);
                        break;
                    case 5:
                        Announce_ReceiveData.Instance.UpdateBrocastSingle(pack);
                        break;
                    case 7:
                        Announce_ReceiveData.Instance.DeleteBrocastSingle(pack);
                        break;
                    default:
                        break;
                }
                break;
           
            // For main 100, sub 100 closes the simple loading indicator, but the method still
            // returns false, as it does for every other main id.
            case 100:
                switch (_sub)
                {
                    case 100:
                        Loading.DismissSimple();
                        break;
                    default:
                        break;
                }
                return false;
            default:
                return false;
        }
        return true;
    }


    /// <summary>
    /// Clears the announcement view callbacks through Announce_ReceiveData.
    /// </summary>
    public void ClearAllAction()
    {
        Announce_ReceiveData.Instance.ClearActions();
    }
}
