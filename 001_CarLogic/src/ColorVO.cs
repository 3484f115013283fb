/*
 * Colour record whose Clone builds a new ColorVO with every field copied; all the fields are value
 * types, so editing the copy never changes the original.
 */
using System;

public class ColorVO : ICloneable
{
    public int id;
    public int colorRGB;
    public int date;
    public int money;
    public int endTime;
    public bool isBuy;
    public bool isGold;
    public bool isDiamond;
    public bool isForever;
    public bool isDefault;

    public object Clone()
    {
        return new ColorVO
        {
            id = id,
            colorRGB = colorRGB,
            date = date,
            money = money,
            endTime = endTime,
            isBuy = isBuy,
            isGold = isGold,
            isDiamond = isDiamond,
            isForever = isForever,
            isDefault = isDefault
        };
    }
}
