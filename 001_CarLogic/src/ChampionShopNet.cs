/*
 * Two store requests that hand their replies to the listeners set on the public Action fields.
 * RequestShopList sends a shop type, turns each packet in the reply into a good, and groups the
 * goods by shop type. BuyGuildShopItem sends the shop type and item id and passes back the reply's
 * code. Listeners must be assigned before a request is sent, because the reply reaches them only
 * through these fields. Init does nothing.
 */
using System;
using System.Collections.Generic;
using NetModule;

/// <summary>
/// Champion shop requests on the store codes (61/13-16). The list reply holds one packet per good
/// ("items", with the good's field names and its "shopType"); the buy reply gives "rtCode".
/// </summary>
public class ChampionShopNet : Singleton<ChampionShopNet>, IInit
{
    /// <summary>
    /// Called with the goods keyed by shop type. Several shops can arrive in one reply.
    /// </summary>
    public Action<Dictionary<int, List<ChampionShop.ChampionShopItem>>> ShopListResult;
    /// <summary>
    /// Receives the buy reply's rtCode unchanged, so the caller decides what each code means.
    /// </summary>
    public Action<int> BuyResult;

    public void Init()
    {
    }

    public void RequestShopList(int shopType)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("shopType", shopType);
        NetManager.GateWay.Request(pack, Protocol.SStoreMainCmd, Protocol.SStoreReqInitCmd, Protocol.SStoreRepInitCmd, recv =>
        {
            // Goods are grouped by the shopType each packet carries, not by the requested type.
            // For example, items of types 1, 1 and 2 give key 1 with two goods and key 2 with one.
            // A reply without "items" yields an empty dictionary.
            Dictionary<int, List<ChampionShop.ChampionShopItem>> shops = new Dictionary<int, List<ChampionShop.ChampionShopItem>>();
            foreach (NetPacket one in recv.GetField<List<NetPacket>>("items") ?? new List<NetPacket>())
            {
                int type = one.GetField<int>("shopType");
                // The first good of a type creates that type's list. Later goods append in reply
                // order.
                if (!shops.ContainsKey(type))
                {
                    shops[type] = new List<ChampionShop.ChampionShopItem>();
                }
                shops[type].Add(new ChampionShop.ChampionShopItem
                {
                    ItemId = one.GetField<int>("itemId"),
                    TemplateId = one.GetField<int>("templateId"),
                    Count = one.GetField<int>("count"),
                    Time = one.GetField<int>("time"),
                    price = one.GetField<int>("price"),
                    discount = one.GetField<int>("discount"),
                    priceType = one.GetField<int>("priceType"),
                    leftCount = one.GetField<int>("leftCount"),
                    ownLimit = one.GetField<int>("ownLimit"),
                    ownBuy = one.GetField<int>("ownBuy"),
                    totalLeft = one.GetField<int>("totalLeft"),
                    resetTime = one.GetField<int>("resetTime"),
                    unlockLevel = one.GetField<int>("unlockLevel"),
                });
            }
            // With no listener the parsed goods are dropped.
            if (ShopListResult != null)
            {
                ShopListResult(shops);
            }
            return true;
        });
    }

    public void BuyGuildShopItem(int shopType, int itemId)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("shopType", shopType);
        pack.SetField("itemId", itemId);
        NetManager.GateWay.Request(pack, Protocol.SStoreMainCmd, Protocol.SStoreReqBuyCmd, Protocol.SStoreRepBuyCmd, recv =>
        {
            if (BuyResult != null)
            {
                BuyResult(recv.GetField<int>("rtCode"));
            }
            return true;
        });
    }
}
