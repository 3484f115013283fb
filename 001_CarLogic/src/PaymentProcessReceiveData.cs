/*
 * Handles incoming payment-process packets: sub-command 8 reads the currency shortfall, shows the
 * recharge prompt and dismisses the loading indicator.
 */
using UnityEngine;
using NetModule;

public class PaymentProcessReceiveData : IModuleReceive
{
    public PaymentProcessReceiveData()
    {
    }

    public bool Process(NetPacket pack)
    {
        int cmd = pack.protocolMain;
        int subCmd = pack.protocolSub;
        // Any CMD_PaymentProcess packet counts as handled and returns true, even for sub-commands
        // other than 8; every other main command returns false.
        switch (cmd)
        {
            case (int)ProtocolCmd.CMD_PaymentProcess:
                {
                    switch (subCmd)
                    {
                        case 8:     //不足货币提示
                            {
                                int shopItemId = (int)pack.GetField("shopItemId");
                                int currencyType = (int)pack.GetField("currencyType");    //货币类型(-1:金币，-2钻石，>0元)
                                int currencyNeeded = (int)pack.GetField("currencyNeeded"); //差额

                                PaymentProcessFrameTip.CurrencyTypeNetDeal(currencyType, currencyNeeded);
                                // The loading indicator is dismissed only after the prompt has
                                // been set up.
                                Loading.DismissSimple();
                            }
                            break;
                    }
                    break;
                }
            default:
                return false;
        }
        return true;
    }

    public void ClearAllAction()
    {

    }
}
