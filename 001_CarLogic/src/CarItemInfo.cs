/*
 * Holds one car's configuration row (physics coefficients, acceleration and steering curves, four
 * chip slots, scoring and unlock data) and keeps the loaded rows in a singleton dictionary keyed
 * by car id. The TableColumn and TableCovert attributes name each field's source column and the
 * string converters. ParseDataInfo reads a TableData by hand, using the same column names.
 * CarItemConfig.InitXML is the only place m_Defines is assigned, so it must run before any lookup.
 * After that, cars can be found by id, by unlock cost, or by category through the separate
 * CarCategoryInfo table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tmpid column is declared as the key. It fills m_tmp_id, which is also the id that the
/// CarItemConfig scans compare against.
/// </summary>
[TableFile(PK = "tmpid")]
public class CarItemInfo : DUniqueInfo
{
    [TableColumn(Name = "tmpid")]
    public int m_tmp_id;
    //车辆的中文CC
    [TableColumn(Name = "name")]
    public string m_name;
    // 物品的描述
    [TableColumn(Name = "desc")]
    public string m_desc;

    [TableColumn(Name = "carlevel")]
    public CarLevelClass m_carLevel;        //车辆等级,表示HP--高价位 MP--中价位 LP--低价位

    [TableColumn(Name = "resoucename")]
    public string m_carResourceName;		//车辆资源名称

    //车辆基本物理参数
    [TableColumn(Name = "carLabels")]
    public Float m_carLabels;               //车辆标签

    [TableColumn(Name = "carwheel")]
    public Float m_carWheel;                //轮子磨损系数

    [TableColumn(Name = "cartail")]
    public Float m_carTail;                 //尾气磨损系数

    [TableColumn(Name = "carseat")]
    public Float m_carSeat;                 //坐垫磨损系数

    [TableColumn(Name = "carsteer")]
    public Float m_carSteer;                //方向盘磨损

    [TableColumn(Name = "frontdefend")]
    public Float m_carFrontDefend;          //前置护板防御，防止被NOS攻击侧面攻击

    [TableColumn(Name = "middefend")]
    public Float m_carMidDefend;          //中置护板防御，防止被NOS攻击侧面攻击

    [TableColumn(Name = "backdefend")]
    public Float m_carBackDefend;           //后置护板防御，防止被NOS攻击后面攻击

    [TableColumn(Name = "weight")]
    public Float m_weight;                  //车辆质量

    [TableColumn(Name = "power")]
    public Float m_power;                   //原力马力输出--这个0.4

    [TableColumn(Name = "sjetpwr")]
    public Float m_sjet_power;              //前向喷射器马力输出

    [TableColumn(Name = "bjetpwr")]
    public Float m_bjet_power;              //后向喷射期马力输出--0.3,一般会>0.1

    [TableColumn(Name = "floorcof")]
    public Float m_floor_cof;				//地面摩擦系数

    [TableColumn(Name = "airdrag")]
    public Float m_air_drag;				//空气阻力系数

	[TableColumn(Name = "rollcof")]
	public Float m_roll_cof;				//滚动阻力系数

	[TableColumn(Name = "maxturnpwr")]
	public Float m_max_turn_power;		    //偏移力矩最大值

    /// <summary>
    /// Read-only alias with no TableColumn of its own. It returns m_sjet_power, so it can never
    /// differ from that field.
    /// </summary>
    public Float m_sjet_power2
    {
        get
        {
            return m_sjet_power;
        }
    }

    [TableColumn(Name = "gasclt")]
    public Float m_gas_collection;		    //燃气内蕴

    [TableColumn(Name = "acctime")]
    public Float m_accelerate_time;         //加速时间

    /// <summary>
    /// Compares only the first two keys of m_engine_curve; any later key is ignored, even a higher
    /// one. Example: key values 0.6 and 1.1 give 1.1, while a missing curve or a curve with a
    /// single key gives 0.
    /// </summary>
    public Float m_acc_curve_peak
    {
        get
        {
            Float peak = 0;
            if (null != m_engine_curve && m_engine_curve.keys.Length > 1)
            {
                peak = m_engine_curve.keys[0].value > m_engine_curve.keys[1].value ? m_engine_curve.keys[0].value : m_engine_curve.keys[1].value;
            }
            return peak;
        }
    }

    [TableColumn(Name = "smallGasTime1")]
    public Float m_smallgas_time1;              //小燃气加速时间

    [TableColumn(Name = "smallGasTime2")]
    public Float m_smallgas_time2;              //小燃气加速时间

    [TableColumn(Name = "minturnpwr")]
    public Float m_min_turn_power;		    //最小转向推力

    [TableColumn(Name = "minturnspd")]
    public Float m_min_turn_speed;		    //最小转向速度

    [TableColumn(Name = "mindriftspd")]
    public Float m_min_drift_speed;		    //最小漂移速度

    [TableColumn(Name = "drifturnmmt")]
    public Float m_drift_turn_moment;		//漂移转矩力

    [TableColumn(Name = "driftcental")]
    public Float m_drift_centrifugal;		//漂移离心力

    [TableColumn(Name = "centrifulgal_force")]
    public float m_centrifulgal_force;      //车辆的离心力

    [TableColumn(Name = "elastic")]
    public Float m_elastic_coefficient;	    //弹性系数

	[TableColumn(Name = "backoff")]
    public Float m_backoff_power_factor;	//反向速度力减小

    [TableColumn(Name = "gravity")]
    public Float m_center_gravity;		    //中心重力

    [TableColumn(Name = "smallGasCurve")]
    public AnimationCurve m_small_gas_curve;	    // 加速曲线

    [TableColumn(Name = "smallGasCurve2")]
    public AnimationCurve m_small_gas_curve2;	    // 加速曲线

    [TableColumn(Name = "gasCurve")]
    public AnimationCurve m_gas_curve;	    // 加速曲线

    [TableColumn(Name = "engineCurve")]
    public AnimationCurve m_engine_curve;	// 引擎加速曲线

    [TableColumn(Name = "steerCurve")]
    public AnimationCurve m_steer_curve;	    // 转向推力加速曲线

    [TableColumn(Name = "gasDfsCurve")]
    public AnimationCurve m_gasFactorDfsCurve;//小燃气减速曲线 

    [TableColumn(Name = "gasDmvCurve")]
    public AnimationCurve m_gasFactorDmvCurve;//引擎减速曲线

    //车辆芯片
    [TableColumn(Name = "chip1,chip2,chip3,chip4")]
    public int[] m_chip_ids = new int[4];

    /// <summary>
    /// Each four-name column list maps slot by slot onto a four-element array, with the column
    /// ending in 1 at index 0. The arrays are created here with length 4, and ParseDataInfo writes
    /// indexes 0 to 3 into them directly.
    /// </summary>
    [TableColumn(Name = "open1,open2,open3,open4")]
    public int[] m_chip_open = new int[4];

    public int m_gem1_type;

    public bool m_gem1_open;

    public int m_gem1_price;

    public int m_gem2_type;

    public bool m_gem2_open;

    public int m_gem2_price;

    public int m_gem3_type;

    public bool m_gem3_open;

    public int m_gem3_price;

    public int m_gem4_type;

    public bool m_gem4_open;

    public int m_gem4_price;

    [TableColumn(Name = "chipprice1,chipprice2,chipprice3,chipprice4")]
    public int[] m_chip_price = new int[4];

    [TableColumn(Name = "chipLevel1,chipLevel2,chipLevel3,chipLevel4")]
    public int[] m_chip_level = new int[4];

    // 车辆评估
    [TableColumn(Name = "score")]
    public float m_base_score;		        //基础评分

    [TableColumn(Name = "scoreRate")]
    public float m_score_rate;

    [TableColumn(Name = "rank")]
    public CarQualityClass m_carQuality; 		//车辆的品质 碎星者，超光速 ，星际

    [TableColumn(Name = "minDriftRadius")]
    public float m_min_drift_radius;        //最小漂移半径

    [TableColumn(Name = "perfectDriftTime")]
    public float m_perfect_drift_time;      //完美漂移必须时间

    [TableColumn(Name = "pieceneed")]
    public int m_pieceNeed;                 //解锁所需的碎片数量

    [TableColumn(Name = "is_car_graphic")]
    public int m_showState;					//是否显示车库中，0表示不显示 1表示正常显示

    [TableColumn(Name = "car_state")]
    public int m_carState;				 	//0代表正常，1代表新解锁的，2代表游戏中不出现

    [TableColumn(Name = "is_keep")]
    public int m_isKeep;

    //0代表不能升级，1代表可以升级的
    [TableColumn(Name = "is_upgrade")]
    public int m_upgrade;

    // 标准值调整系数
    [TableColumn(Name = "dfsAdjusted")]
    public float DfsAdjusted;
    [TableColumn(Name = "dmvAdjusted")]
    public float DmvAdjusted;


    /// <summary>
    /// Looks the car up in the CarCategoryInfo table by m_tmp_id on every read; nothing is cached.
    /// A car with no category row returns 0, which cannot be told apart from a real category 0.
    /// </summary>
    public int Caregory
    {
        get
        {
            CarCategoryInfo cinfo = TableReader.GetInfo<CarCategoryInfo>(m_tmp_id);
            if (null != cinfo)
            {
                return cinfo.category;
            }
            return 0;
        }
    }

    /// <summary>
    /// Serves as the converter for AnimationCurve columns. ParseDataInfo also calls it directly for
    /// the seven curve columns. All parsing is delegated to the extension method.
    /// </summary>
    [TableCovert(Type = typeof(AnimationCurve))]
    private static AnimationCurve ToAnimationCurve(string value)
    {
        return AdditionalMethod.ExtensioMethods.ToAnimationCurve(value);
    }

    [TableCovert(Type = typeof(Float))]
    private static Float ToFloat(string value)
    {
        // float.Parse uses the invariant culture and throws on an empty or non-numeric cell, so a
        // blank physics column fails the load instead of giving zero.
        return (Float)float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }
    //克隆车辆配置信息
    public CarItemInfo Clone()
    {
        // MemberwiseClone is shallow. The chip arrays and every AnimationCurve stay shared with
        // the original, so writing m_chip_ids[0] on a clone also changes the configured car.
        return this.MemberwiseClone() as CarItemInfo;
    }

    //解析车辆配置信息
    public List<CarItemInfo> ParseDataInfo(TableData tableData)
    {
        // Builds new objects and never reads or writes this instance, so any throwaway CarItemInfo
        // can run it. The result keeps the table's row order, and a table with zero rows gives an
        // empty list.
        List<CarItemInfo> list = new List<CarItemInfo>();

        for (int row = 0; row < tableData.RowCount; row++)
        {
            // A fresh object per row matters because the chip arrays come from the field
            // initializers. Reusing one item would leave every row sharing the same four arrays.
            CarItemInfo item = new CarItemInfo();
            item.m_tmp_id = tableData.GetValue<int>(row, "tmpid");
            item.m_name = tableData.GetValue(row, "name");
            item.m_desc = tableData.GetValue(row, "desc");
			// Enum.Parse is case-sensitive here. It throws on a name that CarLevelClass does not
			// define, which ends the whole parse instead of skipping the row; the rank column
			// below behaves the same way.
			item.m_carLevel = (CarLevelClass)Enum.Parse(typeof(CarLevelClass), tableData.GetValue(row, "carlevel"));
            item.m_carResourceName = tableData.GetValue(row, "resoucename");

            //车辆基本物理参数
            item.m_carLabels = (Float)tableData.GetValue<float>(row, "carLabels");
            item.m_carWheel = (Float)tableData.GetValue<float>(row, "carwheel");
            item.m_carTail = (Float)tableData.GetValue<float>(row, "cartail");
            item.m_carSeat = (Float)tableData.GetValue<float>(row, "carseat");
            item.m_carSteer = (Float)tableData.GetValue<float>(row, "carsteer");
            item.m_carFrontDefend = (Float)tableData.GetValue<float>(row, "frontdefend");
            item.m_carMidDefend = (Float)tableData.GetValue<float>(row, "middefend");
            item.m_carBackDefend = (Float)tableData.GetValue<float>(row, "backdefend");
            item.m_weight = (Float)tableData.GetValue<float>(row, "weight");
            item.m_power = (Float)tableData.GetValue<float>(row, "power");
            item.m_sjet_power = (Float)tableData.GetValue<float>(row, "sjetpwr");
            item.m_bjet_power = (Float)tableData.GetValue<float>(row, "bjetpwr");
            item.m_floor_cof = (Float)tableData.GetValue<float>(row, "floorcof");
            item.m_air_drag = (Float)tableData.GetValue<float>(row, "airdrag");
			item.m_roll_cof = (Float)tableData.GetValue<float>(row, "rollcof");
			item.m_max_turn_power = (Float)tableData.GetValue<float>(row, "maxturnpwr");
			item.m_gas_collection = (Float)tableData.GetValue<float>(row, "gasclt");
			item.m_accelerate_time = (Float)tableData.GetValue<float>(row, "acctime");
			item.m_min_turn_power = (Float)tableData.GetValue<float>(row, "minturnpwr");
			item.m_min_turn_speed = (Float)tableData.GetValue<float>(row, "minturnspd");
			item.m_min_drift_speed = (Float)tableData.GetValue<float>(row, "mindriftspd");
			item.m_drift_turn_moment = (Float)tableData.GetValue<float>(row, "drifturnmmt");
			item.m_drift_centrifugal = (Float)tableData.GetValue<float>(row, "driftcental");
			item.m_elastic_coefficient = (Float)tableData.GetValue<float>(row, "elastic");
			item.m_backoff_power_factor = (Float)tableData.GetValue<float>(row, "backoff");
			item.m_center_gravity = (Float)tableData.GetValue<float>(row, "gravity");

            // Curve columns pass through the same converter the attributes register. An unparsable
            // curve string therefore behaves here exactly as it would in attribute-driven loading.
            item.m_small_gas_curve = ToAnimationCurve(tableData.GetValue(row, "smallGasCurve"));
            item.m_gas_curve = ToAnimationCurve(tableData.GetValue(row, "gasCurve"));
            item.m_engine_curve = ToAnimationCurve(tableData.GetValue(row, "engineCurve"));

            //车辆芯片
            item.m_chip_ids[0] = tableData.GetValue<int>(row, "chip1");
            item.m_chip_ids[1] = tableData.GetValue<int>(row, "chip2");
            item.m_chip_ids[2] = tableData.GetValue<int>(row, "chip3");
            item.m_chip_ids[3] = tableData.GetValue<int>(row, "chip4");

            item.m_chip_open[0] = tableData.GetValue<int>(row, "open1");
            item.m_chip_open[1] = tableData.GetValue<int>(row, "open2");
            item.m_chip_open[2] = tableData.GetValue<int>(row, "open3");
            item.m_chip_open[3] = tableData.GetValue<int>(row, "open4");

            item.m_chip_price[0] = tableData.GetValue<int>(row, "chipprice1");
            item.m_chip_price[1] = tableData.GetValue<int>(row, "chipprice2");
            item.m_chip_price[2] = tableData.GetValue<int>(row, "chipprice3");
            item.m_chip_price[3] = tableData.GetValue<int>(row, "chipprice4");

            item.m_chip_level[0] = tableData.GetValue<int>(row, "chipLevel1");
            item.m_chip_level[1] = tableData.GetValue<int>(row, "chipLevel2");
            item.m_chip_level[2] = tableData.GetValue<int>(row, "chipLevel3");
            item.m_chip_level[3] = tableData.GetValue<int>(row, "chipLevel4");
            // 车辆评估
            item.m_base_score = tableData.GetValue<float>(row, "score");
            item.m_score_rate = tableData.GetValue<float>(row, "scoreRate");

            item.m_pieceNeed = tableData.GetValue<int>(row, "pieceneed");
            // The rank column fills m_carQuality, not a numeric rank. Its text must be a
            // CarQualityClass member name.
            item.m_carQuality = (CarQualityClass)Enum.Parse(typeof(CarQualityClass), tableData.GetValue(row, "rank"));

            item.m_min_drift_radius = tableData.GetValue<float>(row, "minDriftRadius");
            item.m_perfect_drift_time = tableData.GetValue<float>(row, "perfectDriftTime");

            // These time and curve columns are read after the scoring fields. The read order only
            // decides which column error surfaces first, because each assignment goes to a
            // separate field.
            item.m_smallgas_time1 = (Float)tableData.GetValue<float>(row, "smallGasTime1");
            item.m_smallgas_time2 = (Float)tableData.GetValue<float>(row, "smallGasTime2");
            item.m_small_gas_curve2 = ToAnimationCurve(tableData.GetValue(row, "smallGasCurve2"));
            item.m_steer_curve = ToAnimationCurve(tableData.GetValue(row, "steerCurve"));


            item.m_showState = tableData.GetValue<int>(row, "is_car_graphic");
            item.m_carState = tableData.GetValue<int>(row, "car_state");

            item.m_gasFactorDfsCurve = ToAnimationCurve(tableData.GetValue(row, "gasDfsCurve"));
            item.m_gasFactorDmvCurve = ToAnimationCurve(tableData.GetValue(row, "gasDmvCurve"));

            item.DfsAdjusted = tableData.GetValue<float>(row, "dfsAdjusted");
            item.DmvAdjusted = tableData.GetValue<float>(row, "dmvAdjusted");

            item.m_isKeep = tableData.GetValue<int>(row, "is_keep");

            item.m_upgrade = tableData.GetValue<int>(row, "is_upgrade");

            item.m_centrifulgal_force = tableData.GetValue<float>(row, "centrifulgal_force");

			list.Add(item);
        }
        return list;
    }
}

public class CarItemConfig
{
    /// <summary>
    /// Created lazily on the first GetInstance call. m_Defines stays null until InitXML runs.
    /// </summary>
    private static CarItemConfig m_Instance = null;
    public Dictionary<int, CarItemInfo> m_Defines;

    public static CarItemConfig GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new CarItemConfig();
        }
        return m_Instance;
    }

    public void InitXML()
    {
        // Assigns a whole new dictionary. Calling it again replaces every entry rather than
        // merging into the old set.
        m_Defines = XmlOperation.Instance.LoadXMLCarItem();
    }

    /// <summary>
    /// Returns null in two cases, each logged differently: when InitXML has not run yet, and when
    /// the id is not a key in m_Defines. Callers must null-check either way.
    /// </summary>
    public CarItemInfo GetCarConfigInfoByCarId(int _carId)
    {
        CarItemInfo tempCar = null;
        if (m_Defines == null)
        {
            D.LogError("Null m_Defines in Mall_CarDefine of " + _carId);
            return null;
        }

        if (m_Defines.ContainsKey(_carId))
        {
            tempCar = m_Defines[_carId];
        }
        else
        {
            D.LogError("===== CarItemInfo is null,  carid = "+_carId);
        }

        return tempCar;
    }

    /// <summary>
    /// Needs InitXML first: enumerating a null m_Defines throws NullReferenceException instead of
    /// returning an empty list. A car counts as locked when it needs at least one piece. Ids come
    /// from m_tmp_id, in the dictionary's enumeration order.
    /// </summary>
    public List<int> GetAllLockCarIds()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<int, CarItemInfo> data in m_Defines)
        {
            if (data.Value.m_pieceNeed > 0)
            {
                list.Add(data.Value.m_tmp_id);
            }
        }
        return list;
    }

    /// <summary>
    /// Scans every entry and matches on m_tmp_id rather than indexing by key, so its cost grows
    /// with the number of cars. An unknown id yields a new array of four zeros, not null. Example:
    /// id 999 with no match gives {0,0,0,0}.
    /// </summary>
    public int[] GetCarSkillsByCarId(int _carId)
    {
        int[] skills = new int[4];
        foreach (KeyValuePair<int, CarItemInfo> data in m_Defines)
        {
            if (data.Value.m_tmp_id == _carId)
            {
                // Hands out the configuration's own array, not a copy. A caller writing into the
                // result changes the shared definition and any shallow clone made from it.
                skills = data.Value.m_chip_ids;
                break;
            }
        }
        return skills;
    }

    /// <summary>
    /// Same linear scan as the skills lookup. The float score is truncated toward zero, so 87.9
    /// becomes 87. An unknown id returns 0, which cannot be told apart from a real zero score.
    /// </summary>
    public int GetCarScoreByCarId(int _carId)
    {
        int tempScore = 0;
        foreach (KeyValuePair<int, CarItemInfo> data in m_Defines)
        {
            if (data.Value.m_tmp_id == _carId)
            {
                tempScore = (int)data.Value.m_base_score;
                break;
            }
        }
        return tempScore;
    }

    /// <summary>
	/// 通过车辆型号检索车辆
    /// </summary>
	/// <param name="category">车辆型号</param>
	/// <returns>车辆信息</returns>
	public List<CarItemInfo> GetCarInfoByCategory(int category)
	{
		// Filled only as a side effect of the predicate given to TableReader.GetInfos. The
		// predicate returns true only for category rows whose car was added. The result follows
		// the order in which GetInfos visits rows.
		List<CarItemInfo> results = new List<CarItemInfo>();
		TableReader.GetInfos<CarCategoryInfo>(
			info => 
			{
				if(info.category == category)
				{
					// The category table and m_Defines are checked against each other here. A
					// matching category row with no car definition is logged and skipped, so the
					// list can be shorter than the number of matching category rows, and empty if
					// none resolve.
					if(m_Defines.ContainsKey(info.IdInt))
					{
						results.Add(m_Defines[info.IdInt]);
						return true;
					}
					else
						D.LogError("[策划检查] ItemTemplate.xml 中没有找到车辆Id为{0}的配置!", info.IdInt);
				}

				return false;
			}
		);

		return results;
    }
}
