/*
 * Routes each incoming packet by its protocol main and sub codes: achievement list, status and
 * award replies go to the matching Achive_ReceiveData handler, and a title-update reply fires
 * Achive_Action's onUpdateTittle callback. Any other main code makes Process return false, and a
 * generic error packet also dismisses the simple loading indicator.
 */
using UnityEngine;

/// <summary>
/// Achive_Receiver 接收模块.
/// </summary>
public class Achive_Receiver : IModuleReceive
{

    public Achive_Receiver()
    {

    }

    public bool Process(NetModule.NetPacket pack)
    {
        int main;
        int sub;

        main = pack.protocolMain;
        sub = pack.protocolSub;

        // True is returned for every packet under the achievement main code, even when its sub
        // code matches none of the branches below.
        if (main == (int)SC_PT_MAIN.SC_PT_MAIN_ACHIVEMENT)
        {
            if (sub == (int)SC_PT_SUB_ACHIVEMENT.SC_PT_SUB_GET_ACHI_LIST_OK)
            {
                D.Log("REQUEST_GetAchiListOK");
                Achive_ReceiveData.Instance.ResponseAchiveList(pack);
            }

            if (sub == (int)SC_PT_SUB_ACHIVEMENT.SC_PT_SUB_GET_ACHI_STATUS_OK)
            {
                D.Log("REQUEST_GetAchiStatusOk");
                Achive_ReceiveData.Instance.ResponseAchiveStatus(pack);
            }

            if (sub == (int)SC_PT_SUB_ACHIVEMENT.SC_PT_SUB_GET_ACHI_AWARD_OK)
            {
                D.Log("---REQUEST_GetAchiAwardOK..");
                Achive_ReceiveData.Instance.ResponseAchiveAward(pack);
            }

            if (sub == (int)SC_PT_SUB_ACHIVEMENT.SC_PT_SUB_UPDATE_TITLE_OK)
            {
				D.Log("Update ok");
                // The callback is optional, so it is only invoked when a listener has been
                // attached.
                if (Achive_Action.Instance.onUpdateTittle != null)
                {
                    Achive_Action.Instance.onUpdateTittle();
                }
            }
        }
        else
        {
            // An error packet is not consumed here: the loading indicator is closed but the method
            // still returns false.
            if (main == (int)SC_MAIN_ERROR.SC_MAIN_ERROR && sub == (int)SC_SUB_ERROR.SC_SUB_ERROR)
            {
                Loading.DismissSimple();
            }
            return false;
        }

        return true;
    }

    public void ClearAllAction()
    {
        Achive_ReceiveData.Instance.ClearActions();
    }
}
