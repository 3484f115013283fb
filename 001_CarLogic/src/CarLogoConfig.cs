/*
 * Builds two lookups over the car logo rows returned by TableReader: one keyed by itemId and one
 * grouping rows by logoLevel. Init must run before GetItemById or logoListByLevel are read, and
 * calling it again clears and rebuilds both.
 */
using System.Collections.Generic;

/// <summary>
/// The car logo table by id and by level.
/// </summary>
public class CarLogoConfig : Singleton<CarLogoConfig>, IInit
{
    private Dictionary<int, CarLogoItemInfo> _items = new Dictionary<int, CarLogoItemInfo>();
    public Dictionary<CarLogoLevel, List<CarLogoItemInfo>> logoListByLevel = new Dictionary<CarLogoLevel, List<CarLogoItemInfo>>();

    public void Init()
    {
        _items.Clear();
        logoListByLevel.Clear();
        foreach (CarLogoItemInfo info in TableReader.GetInfos<CarLogoItemInfo>(null))
        {
            info.Parse();
            // A later row with the same itemId replaces the earlier one here, but both rows stay
            // in the level list below.
            _items[info.itemId] = info;
            if (!logoListByLevel.ContainsKey(info.logoLevel))
            {
                logoListByLevel[info.logoLevel] = new List<CarLogoItemInfo>();
            }
            logoListByLevel[info.logoLevel].Add(info);
        }
    }

    public CarLogoItemInfo GetItemById(int id)
    {
        CarLogoItemInfo info;
        // An unknown id gives null rather than an exception.
        return _items.TryGetValue(id, out info) ? info : null;
    }
}
