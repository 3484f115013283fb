/*
 * Holds per-car visual effect resource paths read from a table keyed by CarId, and looks them up
 * by car id. CarEffectConfigInfo turns each table row into one record, while
 * CarEffectConfigManager's static getters fetch the record for an id through TableReader. When no
 * record exists, a built-in default path is used. The gas effects add a "_low" suffix when low
 * effects are requested, but the wing effect does not.
 */
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using UnityEngine;

[TableFile(PK = "CarId")]
public class CarEffectConfigInfo : DUniqueInfo
{
		//汽车Id
		public int CarId;
		//身后汽车尾气特效
		public string GasEffect;
		//身前汽车尾气特效
		public string SmallGasEffect;
		//后备箱翅膀特效
		public string WingEffect;
		//是否开启特定配装
	    public bool suitIsOpen;
        //开启指定部位（部位在UIRaceCar的ShowSuitType(xx)）
		public string suitOpenPart;
	    //对应开启的配装Id
	    public string suitIds;
	    public CarEffectConfigInfo() { }
		
	    /// <summary>
	    /// Builds one record per table row in row order, reading each column by name; suitIsOpen is
	    /// read as text and passed through StringToBool.
	    /// </summary>
	    public List<CarEffectConfigInfo> ParseDataInfo(TableData tableData)
		{
			List<CarEffectConfigInfo> infos = new List<CarEffectConfigInfo>();
			for (int i = 0; i < tableData.RowCount; i++)
			{	
				CarEffectConfigInfo info = new CarEffectConfigInfo();
				info.CarId =  tableData.GetValue<int>(i, "CarId");
				info.GasEffect =  tableData.GetValue(i,"GasEffect");
				info.SmallGasEffect =  tableData.GetValue(i,"SmallGasEffect");
				info.WingEffect =  tableData.GetValue(i,"WingEffect");
			    info.suitIsOpen =  StringToBool(tableData.GetValue(i, "suitIsOpen"));
			    info.suitOpenPart = tableData.GetValue(i, "suitOpenPart");
			    info.suitIds = tableData.GetValue(i, "suitIds");
			    infos.Add(info);
			}
			return infos;
		}

        /// <summary>
        /// Only text that converts to 1 gives true, so "1" is true while "0" or "2" are false.
        /// </summary>
        public bool StringToBool(string num)
        {
            return num.ToInt32() == 1;
        }
}



public class CarEffectConfigManager
{
    private static string _defaultGasEffect = "RaceEffects/Scene/dapen_C";

    private static string _defaultSmallGasEffect = "RaceEffects/Scene/tuowei00_C";

    private static string _defaultWingEffect = string.Empty;

    public CarEffectConfigManager() { }

    public static void Init()
    {
        TableReader.GetInfos<CarEffectConfigInfo>();
    }

    public static string GetGasEffectByCarId(int id, bool isLowEffect)
    {
        var config = TableReader.GetInfo<CarEffectConfigInfo>(id);
        // An id with no table row falls back to the default path rather than returning null.
        var result = config != null ? config.GasEffect : _defaultGasEffect;
        if (isLowEffect)
        {
            // For example, the default "RaceEffects/Scene/dapen_C" becomes
            // "RaceEffects/Scene/dapen_C_low".
            result += "_low";
        }
        return result;
    }

    public static string GetSmallGasEffectByCarId(int id, bool isLowEffect)
    {
        var config = TableReader.GetInfo<CarEffectConfigInfo>(id);
        var result = config != null ? config.SmallGasEffect : _defaultSmallGasEffect;
        if (isLowEffect)
        {
            result += "_low";
        }
        return result;
    }

    public static string GetWingEffectByCarId(int id, bool isLowEffect)
    {
        var config = TableReader.GetInfo<CarEffectConfigInfo>(id);
        var result = config != null ? config.WingEffect : _defaultWingEffect;
        // isLowEffect has no effect here, so the configured path or the empty default is returned
        // unchanged.
        if (isLowEffect)
        {
            // 车尾翼由于配置资源不全，暂时不支持低配
        }
        return result;
    }
}
