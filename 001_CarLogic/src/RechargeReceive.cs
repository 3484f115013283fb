/*
 * Turns RECHARGE module replies into ProductData objects and plain values, then passes them to the
 * delegates held by the RechargeAction singleton. Process returns true for every packet and
 * switches on the sub-protocol: diamond product lists, purchase results, gold and goods lists, the
 * month card and the first-charge offer. Most delegates are invoked only when set. ClearAllAction
 * resets them through RechargeAction.ClearActions.
 */
using System.Collections.Generic;
public class RechargeReceive : IModuleReceive
{
    public RechargeReceive()
    {
    }

    public bool Process(NetModule.NetPacket pack)
    {
        int module = pack.protocolMain;
        int prot = pack.protocolSub;
        // Packets from other modules return true here without being read.
        if (pack.protocolMain != (int)ModuleId.RECHARGE)
        {
            return true;
        }

        switch (prot)
        {
            case (int)Recharge_Protocal.RECHARGE_PRODUCT_LIST_S2C:
                // Products arrive as parallel lists: element i of each list describes product i,
                // so every list must hold at least count entries.
                int count = (int)pack.GetField("count");
                List<int> productTypes = (List<int>)pack.GetField("product_type");
                List<int> productIds = (List<int>)pack.GetField("product_id");
                List<string> appstorePids = (List<string>)pack.GetField("appstore_pid");
                List<int> diamondNums = (List<int>)pack.GetField("diamond_num");
                List<double> realPrices = (List<double>)pack.GetField("real_price");
                List<int> disCounts = (List<int>)pack.GetField("discount");
                List<int> chargeCounts = (List<int>)pack.GetField("charge_count");
                List<string> currencychargeCounts = (List<string>)pack.GetField("currency");
                List<ProductData> productList = new List<ProductData>();
                // The flag is reset before the loop and set if any product of type 1 or 3 has a
                // charge count above zero. For example, types [1, 2] with counts [0, 4] leave it
                // false, while type [3] with count [1] sets it true.
                SceneRecharge.NeedShowRechargeTipe = false;
                for (int i = 0; i < count; i++)
                {
                    ProductData data = new ProductData();
                    data.productType = productTypes[i];
                    data.productId = productIds[i];
                    data.appStroeId = appstorePids[i];
                    data.topValue = diamondNums[i];
                    data.buttonValue = realPrices[i];
                    data.discount = disCounts[i];
                    data.currencyType = currencychargeCounts[i];
                    D.Log("data.currencyType:" + data.currencyType);
                    //NeedShowRechargeTipe
                    if (chargeCounts != null)
                    {
                        // When charge_count is absent, every product's time is 0 and the flag
                        // stays false.
                        data.time = chargeCounts[i];
                        if (data.productType == 1 || data.productType == 3)//CONVERTGOOD
                        {
                            if (data.time > 0)
                            {
                                SceneRecharge.NeedShowRechargeTipe = true;
                            }
                        }
                    }
                    else
                    {
                        data.time = 0;
                    }
                    productList.Add(data);
                }

                // The delegate is called once, with the whole list.
                if (Singleton<RechargeAction>.Instance.requestDiamondList != null)
                {
                    Singleton<RechargeAction>.Instance.requestDiamondList(productList);
                }
                break;
            case (int)Recharge_Protocal.RECHARGE_PURCHASE_RESULT_S2C:
                int code = (int)pack.GetField("code");
                int productId = (int)pack.GetField("product_id");
                int boxId = (int)pack.GetField("box_id");
                // The code, product id and box id are passed on unchanged.
                Singleton<RechargeAction>.Instance.purchaseDiamondSuccess(code, productId, boxId);
                break;
            // Nothing is read from the validation reply.
            case (int)Recharge_Protocal.RECHARGE_VALIDATION_S2C:
                break;
            case (int)Recharge_Protocal.RECHARGE_GETGOOD_S2C:
                // Here count is the number of goods entries; item_id below is only logged.
                int goldCount = (int)pack.GetField("count");
                D.LogWarning("goldCount : " + goldCount);
                int itemId = (int)pack.GetField("item_id");
                D.LogWarning("itemId : " + itemId);
                List<int> goldProductIds = (List<int>)pack.GetField("product_id");
                List<int> costDiamond = (List<int>)pack.GetField("cost_diamond");
                List<int> itemNums = (List<int>)pack.GetField("item_num");
                List<int> goldDisCounts = (List<int>)pack.GetField("discount");
                List<ProductData> goldProductList = new List<ProductData>();
                for (int i = 0; i < goldCount; i++)
                {
                    ProductData data = new ProductData();
                    data.productId = goldProductIds[i];
                    // The fixed string "goldProduct" stands in the store id slot for these
                    // entries. topValue holds the item count and buttonValue the diamond cost.
                    data.appStroeId = "goldProduct";
                    data.topValue = itemNums[i];
                    data.buttonValue = costDiamond[i];
                    data.discount = goldDisCounts[i];
                    goldProductList.Add(data);
                }

                if (Singleton<RechargeAction>.Instance.requestGoldList != null)
                {
                    Singleton<RechargeAction>.Instance.requestGoldList(goldProductList);
                }
                break;
            case (int)Recharge_Protocal.RECHARGE_JIN_GOOD_RESULT_S2C:
                int result = (int)pack.GetField("result");
                if (Singleton<RechargeAction>.Instance.purchaseGoldResult != null)
                {
                    Singleton<RechargeAction>.Instance.purchaseGoldResult(result);
                }
                break;
            case (int)Recharge_Protocal.RECHARGE_GET_MONTHLY_CARD_S2C:
                // A product_id of 0 means there is no month card: the remaining days are set to 0
                // and the delegate receives null.
                if ((int)pack.GetField("product_id") != 0)
                {
                    ProductData data = new ProductData();
                    data.productId = (int)pack.GetField("product_id");
                    data.appStroeId = (string)pack.GetField("appstore_pid");
                    data.topValue = (int)pack.GetField("diamond_num");
                    string financingStandardRate = (string)pack.GetField("real_price");
                    // real_price arrives as a string in this reply. An empty string becomes "0"
                    // and parses to 0.0, while "30" gives 30.0.
                    financingStandardRate = financingStandardRate != string.Empty ? financingStandardRate : "0";
                    data.buttonValue = double.Parse(financingStandardRate);
                    data.discount = (int)pack.GetField("discount");
                    data.time = (int)pack.GetField("charge_count");
                    data.currencyType = (string)pack.GetField("currency");
                    data.isMonth = true;
                    // The remaining days are stored on PlayerInfo before the delegate runs, so the
                    // delegate already sees the new value.
                    Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.MonthCardRestDay = (int)pack.GetField("remain_day"); 
                    if (Singleton<RechargeAction>.Instance.requestMonthCard != null)
                    {
                        Singleton<RechargeAction>.Instance.requestMonthCard(data);
                    }
                }
                else
                {
                    Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.MonthCardRestDay = 0;
                    if (Singleton<RechargeAction>.Instance.requestMonthCard != null)
                    {
                        Singleton<RechargeAction>.Instance.requestMonthCard(null);
                    }
                }
                break;
            case (int)Recharge_Protocal.RECHARGE_SET_FIRST_CHARGE_S2C:
                int firstId = (int)pack.GetField("product_id");
                // In this reply real_price is unboxed as an int, whereas the product list reads it
                // as doubles and the month card reads it as a string.
                int firstPrice = (int)pack.GetField("real_price");
                int firstBuy = (int)pack.GetField("diamond_num");
                int firstDiscount = (int)pack.GetField("discount");
               Singleton<RechargeAction>.Instance.requestFirstCharge(firstId,firstPrice,firstBuy, firstDiscount);
                break;
            default:
                break;
        }
        return true;
    }

    public void ClearAllAction()
    {
        // The delegates live on RechargeAction, so clearing is handed off to it.
        Singleton<RechargeAction>.Instance.ClearActions();
    }
}
