/*
 * Describes one roulette as shown in the UI: its id, type, display index, name, artwork and award
 * slots. indexOfHadGotItem lists the positions in awards that are already taken. Both constructors
 * fill itemIds with the same fixed list and start awards empty. The parameterised constructor also
 * sets the remaining fields from server values, while the parameterless one keeps the field
 * defaults.
 */
using System.Collections.Generic;
using CarRaceGlobal;

public class RouletteItem
{
    public int id = -1;
    /// <summary>
    /// The display order key; RouletteDefine sorts received roulettes by this value in ascending
    /// order.
    /// </summary>
    public int index = 1;
    public string name;
    public string iconStr = "zhuanpanico01";
    public string bgStr = "zhuanpanguanggao01";
    /// <summary>
    /// Holds zero-based positions within awards, filled from the packet's isLocks entries that
    /// equal 1.
    /// </summary>
    public List<int> indexOfHadGotItem = new List<int>();
    public RouletteType type;
    public List<int> itemIds;
    public List<RouletteAwardItem> awards;
    public RouletteItem()
    {
        List<int> ids = new List<int>();
        ids.Add(-1);
        ids.Add(-2);
        ids.Add(-3);
        ids.Add(-4);
        ids.Add(-5);
        ids.Add(-6);
        ids.Add(-7);
        ids.Add(-8);
        ids.Add(-9);
        ids.Add(-10);
        ids.Add(100);
        ids.Add(144);
        ids.Add(160);
        ids.Add(295);
        ids.Add(1000);
        ids.Add(1505);
        ids.Add(1506);
        ids.Add(2306);
        ids.Add(27000);
        ids.Add(27500);
        ids.Add(40001);
        itemIds = ids;
        awards = new List<RouletteAwardItem>();
    } 
    /// <summary>
    /// _type is cast to RouletteType without range checks. _index becomes the display order key.
    /// </summary>
    public RouletteItem(int _id, int _type, int _index, string _name, string icon, string bg)
    {
        List<int> ids = new List<int>();
        ids.Add(-1);
        ids.Add(-2);
        ids.Add(-3);
        ids.Add(-4);
        ids.Add(-5);
        ids.Add(-6);
        ids.Add(-7);
        ids.Add(-8);
        ids.Add(-9);
        ids.Add(-10);
        ids.Add(100);
        ids.Add(144);
        ids.Add(160);
        ids.Add(295);
        ids.Add(1000);
        ids.Add(1505);
        ids.Add(1506);
        ids.Add(2306);
        ids.Add(27000);
        ids.Add(27500);
        ids.Add(40001);
        itemIds = ids;
        awards = new List<RouletteAwardItem>();
        id = _id;
        type = (RouletteType)_type;
        index = _index;
        name = _name;
        iconStr = icon;
        bgStr = bg;
    }
}
