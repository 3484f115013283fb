using System.Collections.Generic;

/// <summary>
/// Champion shop data: a shop's goods and the seconds left until it refreshes.
/// </summary>
public class ChampionShop
{
    public class ChampionShopTable
    {
        public List<ChampionShopItem> ListItems = new List<ChampionShopItem>();
        public int RefreshSecondsRemain;
    }

    /// <summary>
    /// One good: an item template sold Count at a time (or for Time), at price times discount
    /// tenths in currency priceType; leftCount can still be bought, out of the player's own limit
    /// (ownLimit, ownBuy bought) or a shared stock (totalLeft, -1 for none). unlockLevel is the
    /// player level that unlocks it.
    /// </summary>
    public class ChampionShopItem
    {
        public int ItemId;
        public int TemplateId;
        public int Count;
        public int Time;
        public int price;
        public int discount;
        public int priceType;
        public int leftCount;
        public int ownLimit;
        public int ownBuy;
        public int totalLeft;
        public int resetTime;
        public int unlockLevel;

        public string Name
        {
            get { return ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(TemplateId).m_itemName; }
        }

        public bool CheckUnLock()
        {
            return PlayerData.Data.Level >= unlockLevel;
        }

        public string GetUnLockStr()
        {
            return UIText.Str("{0}级解锁", unlockLevel);
        }
    }
}
