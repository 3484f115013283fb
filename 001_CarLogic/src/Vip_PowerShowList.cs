/*
 * Turns a VIP level's description text into display lines. makePower returns null for a null
 * input, loads the VIP config on first use, and then builds one Vip_PowerShowItem per line for
 * that level. A level with no description entry throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System;

public class Vip_PowerShowItem
{
    public string vipItemDes;
}

class Vip_PowerShowList
{
    public List<Vip_PowerShowItem> powerList;

    public static Vip_PowerShowList makePower(Vip_SuperPowerVo superPowerVo)
    {
        if (superPowerVo == null)
		{
            return null;
		}

		if(VipCommon.dicVipDesData == null)
			VipCommon.ParseDesConfig();

        int level = superPowerVo.Vip_Level;
        Vip_PowerShowList result = new Vip_PowerShowList();
        result.powerList = new List<Vip_PowerShowItem>();
        List<Vip_PowerShowItem> list = result.powerList;
        Vip_PowerShowItem item = null;

        string strTest = VipCommon.dicVipDesData[level];
        // Splits on the two-character sequence backslash-n, not on a real newline. The text "a\nb"
        // gives "a" and "b", and empty segments are kept.
        string[] vipDes = strTest.Split(new String[] { "\\n" }, System.StringSplitOptions.None);
        for (int i = 0; i < vipDes.Length; i++)
        {
            item = new Vip_PowerShowItem();
            item.vipItemDes = vipDes[i];
            list.Add(item);
        }

        return result;
    }
}
