/// <summary>
/// Routes packets with protocol main 92 to LoversViewModel by sub id. Even subs 2 to 14 match
/// requests sent by LoversSender with the sub one lower; for example, courtship request 3 is
/// answered by 4. Subs 30 to 38 are server pushes for courtship, ring gift, breakup, new lover and
/// refusal. It returns true for every main-92 packet, even when the sub is not matched, and false
/// for any other main id.
/// </summary>
public class LoversReceiver : IModuleReceive
{
    public bool Process(NetModule.NetPacket pack)
    {
        int main = pack.protocolMain;
        int sub = pack.protocolSub;

        if (main == 92)
        {
            switch (sub)
            {
                case 2:
                    Singleton<LoversViewModel>.Instance.ResponseSpaceInfo(pack);
                    break;
                case 4:
                    Singleton<LoversViewModel>.Instance.ResponseCourtship(pack);
                    break;
                case 6:
                    Singleton<LoversViewModel>.Instance.ResponseBreakUp(pack);
                    break;
                case 8:
                    Singleton<LoversViewModel>.Instance.ResponseGiveRing(pack);
                    break;
                //----------------被动Push
                case 30:
                    Singleton<LoversViewModel>.Instance.ReceiveCourtShip(pack);
                    break;
                case 32:
                    Singleton<LoversViewModel>.Instance.ReceiveRingGift(pack);
                    break;
                case 34:
                    Singleton<LoversViewModel>.Instance.ReceiveBreakUp(pack);
                    break;
                case 36:
                    Singleton<LoversViewModel>.Instance.ReceiveOwnLover(pack);
                    break;
                case 38:
                    Singleton<LoversViewModel>.Instance.ReceiveLoverRefuse(pack);
                    break;
                case 10:
                    Singleton<LoversViewModel>.Instance.ResponseRingList(pack);
                    break;
                case 12:
                    Singleton<LoversViewModel>.Instance.ResponseRecordList(pack);
                    break;
                case 14:
                    Singleton<LoversViewModel>.Instance.ResponseFriendList(pack);
                    break;
            }

            return true;
        }

        return false;
    }

    public void ClearAllAction()
    {
    }
}
