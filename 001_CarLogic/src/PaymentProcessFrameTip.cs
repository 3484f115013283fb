/*
 * Turns a not-enough-currency notice into a confirm dialog. Gold coin and diamond shortfalls each
 * show a localized message with the missing amount, and pressing OK opens the matching recharge
 * window.
 */
using UnityEngine;

public class PaymentProcessFrameTip
{
    public PaymentProcessFrameTip()
    {
    }

    private enum CurrencyType
    {
        glodCoin = -1,  //金币
        diamonds = -2   //钻石
    }

    public static void CurrencyTypeNetDeal(int currencyType, int currencyNeeded)
    {
        // Only -1 and -2 are handled; any other currency type falls through the switch and shows
        // nothing.
        switch ((CurrencyType)currencyType)
        {
            case CurrencyType.glodCoin:
                {
                    // The missing amount is formatted into the "GoldCoin" text and appended to the
                    // tip text.
                    string content = Singleton<UIText>.Instance.GetTextValue("NotGoldCoinFrameTip") + string.Format(Singleton<UIText>.Instance.GetTextValue("GoldCoin"), currencyNeeded);
                    MsgBox.Show(content, MsgBoxType.OK_CANCEL, (e) =>
                    {
                        if (e == MsgBoxEvent.OK)
                        {
                            SceneRecharge.CreateRechargeWindow(RechargeType.LuckyCat);
                        }
                    });
                    break;
                }
            case CurrencyType.diamonds:
                {
                    // When this check returns true, no dialog is shown for the diamond shortfall.
                    if (SceneRecharge.CheckRechargeNoOpenWithTips())
                    {
                        return;
                    }
                    string content = Singleton<UIText>.Instance.GetTextValue("NotDismondFrameTip") + string.Format(Singleton<UIText>.Instance.GetTextValue("Dismond"), currencyNeeded);
                    MsgBox.Show(content, MsgBoxType.OK_CANCEL, (e) =>
                    {
                        if (e == MsgBoxEvent.OK)
                        {
                            SceneRecharge.CreateRechargeWindow(RechargeType.Recharge);
                        }
                    });
                    break;
                }

        }
    }

}
