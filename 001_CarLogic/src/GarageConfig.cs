/*
 * Defines row types for device upgrades, star upgrades, car-to-car upgrades and score factors,
 * plus a singleton GarageConfig that indexes those rows into dictionaries for lookup.
 * NewTableDataToOldDataStruct empties every dictionary and refills it from TableReader.GetInfos
 * rows, building each key from row fields. BuildConfig instead passes all of the dictionaries
 * except factorGrade by reference to XmlOperation loaders. The Get methods rebuild the same keys
 * from their arguments and return null, -1 or 0f when nothing matches. CarDeviceInfoVo,
 * StarUpgradeInfoVo and CarUpgradeInfoVo also have ParseDataInfo methods that turn a TableData
 * into a list of rows, one column at a time.
 */
using System.Collections.Generic;
using AdditionalMethod;

/// <summary>
/// One row of the device upgrade table. The array columns hold ';'-separated cells, and classLevel
/// is filled only through the private _carLevelClass setter, which maps letter grades to enum
/// values.
/// </summary>
[TableFile]
public class CarDeviceInfoVo : DBaseInfo
{
    [TableColumn(Name = "strengthenType")]
    public DeviceType deviceType;
    public CarLevelClass classLevel;
    [TableColumn(Name = "currencyType")]
    public MoneyType priceType = MoneyType.GOLD;
    [TableColumn(Name = "componentId", Sp = ";")]
    public int[] componentIds;
    [TableColumn(Name = "componentNum", Sp = ";")]
    public int[] componentNums;
    [TableColumn(Name = "currencyNeeded")]
    public int priceValue = -1;
    [TableColumn(Name = "strengthenLevel")]
    public int deviceLevel = -1;
    [TableColumn(Name = "addValue1")]
    public string curve1 = string.Empty;
    [TableColumn(Name = "addValue2")]
    public string curve2 = string.Empty;
    [TableColumn(Name = "addValue3")]
    public string curve3 = string.Empty;
    [TableColumn(Name = "successRate", Sp = ";")]
    public float[] successRates;
    [TableColumn(Name = "rateAdd", Sp = ";")]
    public float[] successAdds;
    [TableColumn(Name = "fakeRate", Sp = ";")]
    public float[] fakeRates;
    [TableColumn(Name = "fakeAdd", Sp = ";")]
    public float[] fakeAdds;

    /// <summary>
    /// Null means Bonus has not been computed yet. After the first read it holds the cached value,
    /// so later edits to the curve strings or to deviceType are not reflected.
    /// </summary>
    private float? _bonus;
    private string _id = string.Empty;
    public CarDeviceInfoVo() { }

    public string Id_Key
    {
        get
        {
            // The key is built on first read and then cached. An empty _id means it has not been
            // built yet, so fields changed after the first read do not change the key.
            if (string.IsNullOrEmpty(_id))
            {
                // The key is the enum names followed by the level, for example R3 + JetPower + 2
                // gives "R3JetPower2". GarageConfig.GetDeviceUpgradeInfo builds its lookup key the
                // same way, so the two formats must stay identical.
                this._id = this.classLevel.ToString() + this.deviceType + this.deviceLevel;
            }
            return _id;
        }
    }

    /// <summary>
    /// 车辆能力的量纲（从曲线中计算）
    /// </summary>
    public float Bonus
    {
        get
        {
            if (_bonus == null)
            {
                // Each device type reads a fixed keyframe index from one of the curves. The chosen
                // curve string must therefore parse to enough keyframes for that index: at least 3
                // for JetPower, 1 for AccPower and 8 for LineSpeed.
                if (deviceType == DeviceType.JetPower)
                {
                    var keyFrames = curve1.ToKeyframes();
                    _bonus = keyFrames[2].value;
                }
                else if (deviceType == DeviceType.AccPower)
                {
                    var keyFrames = curve3.ToKeyframes();
                    _bonus = keyFrames[0].value;
                }
                else if (deviceType == DeviceType.LineSpeed)
                {
                    var keyFrames = curve3.ToKeyframes();
                    _bonus = keyFrames[7].value;
                }
                else
                {
                    // Any other device type treats curve1 as a single plain number rather than a
                    // curve, so float.Parse throws if curve1 is not numeric.
                    _bonus = float.Parse(curve1.ToString());
                }
            }

            return _bonus.Value;
        }
    }

    /// <summary>
    /// Write-only property bound to the "class" column. Only the first character is used, after
    /// upper-casing, so "b" and "Boss" both give R4. An empty value throws
    /// IndexOutOfRangeException.
    /// </summary>
    [TableColumn(Name = "class")]
    private string _carLevelClass
    {
        set
        {
            char classQuality = value.ToString().ToUpper()[0];
            switch (classQuality)
            {
                case 'E': classLevel = CarLevelClass.R1; break;
                case 'D': classLevel = CarLevelClass.R2; break;
                case 'C': classLevel = CarLevelClass.R3; break;
                case 'B': classLevel = CarLevelClass.R4; break;
                case 'A': classLevel = CarLevelClass.R5; break;
                case 'S': classLevel = CarLevelClass.R6; break;
                // A character other than the six letter grades is converted as a one-character
                // string through Utils.ChangeType into CarLevelClass.
                default: classLevel = (CarLevelClass)Utils.ChangeType(classQuality.ToString().Trim(), typeof(CarLevelClass)); break;
            }
        }
    }

    /// <summary>
    /// Builds one new CarDeviceInfoVo per row by reading each column by name. The instance this is
    /// called on is used only as an entry point and is not filled.
    /// </summary>
    public List<CarDeviceInfoVo> ParseDataInfo(TableData tableData)
    {
        List<CarDeviceInfoVo> list = new List<CarDeviceInfoVo>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            CarDeviceInfoVo curNode = new CarDeviceInfoVo();
            curNode._carLevelClass = tableData.GetValue(i, "class");
            // Enum.ToObject accepts any int, so a number that matches no member still produces a
            // DeviceType value, with no error.
            curNode.deviceType = (DeviceType)System.Enum.ToObject(typeof(DeviceType), tableData.GetValue<int>(i, "strengthenType"));
            curNode.deviceLevel = tableData.GetValue<int>(i, "strengthenLevel");
            curNode.priceValue = tableData.GetValue<int>(i, "currencyNeeded");
            curNode.priceType = (MoneyType)System.Enum.ToObject(typeof(MoneyType), tableData.GetValue<int>(i, "currencyType"));
            curNode.curve1 = tableData.GetValue(i, "addValue1");
            curNode.curve2 = tableData.GetValue(i, "addValue2");
            curNode.curve3 = tableData.GetValue(i, "addValue3");
            // Array cells are split on ';' before conversion. An empty cell still splits into one
            // empty element, which is then passed to ToInt32 or ToFloat.
            curNode.componentIds = ArrayStringToArrayInt(tableData.GetValue(i, "componentId").Split(';'));
            curNode.componentNums = ArrayStringToArrayInt(tableData.GetValue(i, "componentNum").Split(';'));
            curNode.successRates = ArrayStringToArrayfloat(tableData.GetValue(i, "successRate").Split(';'));
            curNode.successAdds = ArrayStringToArrayfloat(tableData.GetValue(i, "rateAdd").Split(';'));
            curNode.fakeRates = ArrayStringToArrayfloat(tableData.GetValue(i, "fakeRate").Split(';'));
            curNode.fakeAdds = ArrayStringToArrayfloat(tableData.GetValue(i, "fakeAdd").Split(';'));
            list.Add(curNode);
        }
        return list;
    }

    /// <summary>
    /// Converts each string with the ToInt32 extension, keeping the order and length of the input
    /// array.
    /// </summary>
    public int[] ArrayStringToArrayInt(string[] str)
    {
        int[] re = new int[str.Length];
        for (int i = 0; i < str.Length; i++) { re[i] = str[i].ToInt32(); }
        return re;
    }
    /// <summary>
    /// Each element is converted with ToFloat, so fractional rates like "0.5" keep their fraction.
    /// </summary>
    public float[] ArrayStringToArrayfloat(string[] str)
    {
        float[] re = new float[str.Length];
        for (int i = 0; i < str.Length; i++) { re[i] = str[i].ToFloat(); }
        return re;
    }
}

/// <summary>
/// One row of the star upgrade table. Each row gives the fragment item and count, plus the
/// currency, needed for one car at one star level.
/// </summary>
[TableFile(PK = "ID")]
public class StarUpgradeInfoVo : DBaseInfo
{
    [TableColumn(Name = "carId")]
    public int carId = -1;
    [TableColumn(Name = "starLevel")]
    public int starLevel = -1;
    [TableColumn(Name = "spallId")]
    public int spallId = -1;
    [TableColumn(Name = "spallNum")]
    public int spallNum = -1;
    [TableColumn(Name = "currencyType")]
    public MoneyType priceType = MoneyType.GOLD;
    [TableColumn(Name = "currencyNeeded")]
    public int priceValue = -1;

    /// <summary>
    /// Decimal strings are joined with no separator, for example carId 101 and starLevel 2 give
    /// "1012". GarageConfig uses the same format in GetStarUpgradeInfo.
    /// </summary>
    public string id_key { get { return carId.ToString() + starLevel.ToString(); } }

    public List<StarUpgradeInfoVo> ParseDataInfo(TableData tableData)
    {
        List<StarUpgradeInfoVo> list = new List<StarUpgradeInfoVo>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            StarUpgradeInfoVo curNode = new StarUpgradeInfoVo();
            curNode.carId = tableData.GetValue<int>(i, "carId");
            curNode.starLevel = tableData.GetValue<int>(i, "starLevel");
            curNode.spallId = tableData.GetValue<int>(i, "spallId");
            curNode.spallNum = tableData.GetValue<int>(i, "spallNum");
            // Unlike the other ParseDataInfo methods, currencyType is read here as a string and
            // passed to Enum.Parse. That call accepts either a member name or a numeric string and
            // throws on anything else.
            curNode.priceType = (MoneyType)System.Enum.Parse(typeof(MoneyType), tableData.GetValue(i, "currencyType"));
            curNode.priceValue = tableData.GetValue<int>(i, "currencyNeeded");
            list.Add(curNode);
        }
        return list;
    }
}

/*
 * 为了分段解锁、升级，采用以群换群的方式
 * **/
[TableFile(PK = "carId")]
public class CarUpgradeInfoVo : DUniqueInfo
{
    [TableColumn(Name = "carId")]
    public int fromCarId = -1;
    [TableColumn(Name = "newCarId")]
    public int toCarId = -1;
    [TableColumn(Name = "currencyType")]
    public MoneyType priceType = MoneyType.GOLD;
    [TableColumn(Name = "currencyNeeded")]
    public int priceValue = -1;
    [TableColumn(Name = "seriesId")]
    public int seriesId = -1;

    public void Print()
    {
        D.Log("fromCarId:\t" + fromCarId + "\ttoCarId:\t" + toCarId
            + "\tpriceType:\t" + priceType + "\tpriceValue:\t" + priceValue + "\tseriesId:\t" + seriesId);
    }
    /// <summary>
    /// Copies the five columns of each row into a new CarUpgradeInfoVo, in table order.
    /// </summary>
    public List<CarUpgradeInfoVo> ParseDataInfo(TableData tableData)
    {
        List<CarUpgradeInfoVo> list = new List<CarUpgradeInfoVo>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            CarUpgradeInfoVo curNode = new CarUpgradeInfoVo();
            curNode.fromCarId = tableData.GetValue<int>(i, "carId");
            curNode.seriesId = tableData.GetValue<int>(i, "seriesId");
            curNode.toCarId = tableData.GetValue<int>(i, "newCarId");
            curNode.priceType = (MoneyType)System.Enum.ToObject(typeof(MoneyType), tableData.GetValue<int>(i, "currencyType"));
            curNode.priceValue = tableData.GetValue<int>(i, "currencyNeeded");
            list.Add(curNode);
        }
        return list;
    }
}

[TableFile(PK = "carClass")]
public class CarBasicScore : DUniqueInfo
{
    public CarLevelClass carLevel;
    [TableColumn(Name = "starLevelScore")]
    public float starLevelScore = 0f;
    [TableColumn(Name = "strengthenScore")]
    public float strengthenScore = 0f;
    /// <summary>
    /// Here the "class" column is a number cast directly to CarLevelClass, not a letter grade as in
    /// CarDeviceInfoVo.
    /// </summary>
    [TableColumn(Name = "carClass")]
    private int _carLevel
    {
        set
        {
            carLevel = (CarLevelClass)value;
        }
    }
}

/// <summary>
/// Holds a factor and a score for each of six abilities for one car type. ParseDeviceScore spreads
/// each row into six dictionary entries.
/// </summary>
[TableFile]
public class DeviceScoreInfo : DBaseInfo
{
    public float power = 0;
    public float powerScore = 0;
    public float acc = 0;
    public float accScore = 0;
    public float gc = 0;
    public float gcScore = 0;
    public float turning = 0;
    public float turningScore = 0;
    public float superTime = 0;
    public float superTimeScore = 0;
    public float drift = 0;
    public float driftScore = 0;
    /// <summary>
    /// This int is cast to CarType in ParseDeviceScore, so it must match a CarType member for the
    /// keys to line up with GetDeviceAddGrade and GetDeviceAddFactor lookups.
    /// </summary>
    public int carType = 1;

    public DeviceScoreInfo() { }
}

[TableFile(PK = "starLevel")]
public class StarScoreRate : DUniqueInfo
{
    [TableColumn(Name = "starLevel")]
    public int starLevel = 1;
    [TableColumn(Name = "scoreRate")]
    public float score = 0f;
}

/// <summary>
/// Lookups go through the singleton Instance. The dictionaries are empty until
/// NewTableDataToOldDataStruct or BuildConfig runs, and Init does not fill them.
/// </summary>
public class GarageConfig : Singleton<GarageConfig>, IInit
{
    //(key1+key2) classQuality+devicetype+masterLevel
    Dictionary<string, CarDeviceInfoVo> deviceUpgradeInfo = new Dictionary<string, CarDeviceInfoVo>();
    //(carId+starLevel)
    Dictionary<string, StarUpgradeInfoVo> starUpgradeInfo = new Dictionary<string, StarUpgradeInfoVo>();
    //carId - upgradeinfo
    Dictionary<int, CarUpgradeInfoVo> carUpgradeInfo = new Dictionary<int, CarUpgradeInfoVo>();
    /** 车辆升星时得分因子 **/
    Dictionary<int, float> factorGrade = new Dictionary<int, float>();
    /** 车辆改造时车辆得分增量 **/
    Dictionary<string, float> deviceAddGrade = new Dictionary<string, float>();
    /** 车辆改造时车辆得分因子 **/
    Dictionary<string, float> deviceAddFactor = new Dictionary<string, float>();
    /** 车辆基础分, 改星得分中随等级增加初始分 **/
    Dictionary<CarLevelClass, float> starBasicGrade = new Dictionary<CarLevelClass, float>();
    /** 车辆基础分, 改造得分中随等级增加初始分 **/
    Dictionary<CarLevelClass, float> deviceBasicGrade = new Dictionary<CarLevelClass, float>();
    public GarageConfig() { }
    public void Init() { }

    public void NewTableDataToOldDataStruct()
    {
        // The dictionaries are cleared first because the loaders use Dictionary.Add, which throws
        // ArgumentException on a key that already exists. Without clearing, a second call would
        // fail on its first row.
        deviceUpgradeInfo.Clear();
        starUpgradeInfo.Clear();
        carUpgradeInfo.Clear();
        factorGrade.Clear();
        deviceAddGrade.Clear();
        deviceAddFactor.Clear();
        starBasicGrade.Clear();
        deviceBasicGrade.Clear();

        // Each loader fills its own dictionaries and reads none of the others, so their order does
        // not matter. A duplicate key inside a single table still throws and leaves the remaining
        // loaders unrun.
        ParseDeviceUpgradeInfo();
        ParseStarUpgradeInfo();
        ParseCarUpgradeInfo();
        ParseCarBasicScore();
        ParseStarScoreFactor();
        ParseDeviceScore();
    }
    private void ParseDeviceUpgradeInfo()
    {
        List<CarDeviceInfoVo> list = TableReader.GetInfos<CarDeviceInfoVo>();
        for (int i = 0; i < list.Count; ++i)
        {
            CarDeviceInfoVo vo = list[i];
            // Keyed by Id_Key, that is class + device type + level. Two rows with the same three
            // values throw here.
            deviceUpgradeInfo.Add(vo.Id_Key, vo);
        }
    }
    private void ParseStarUpgradeInfo()
    {
        List<StarUpgradeInfoVo> list = TableReader.GetInfos<StarUpgradeInfoVo>();
        for (int i = 0; i < list.Count; ++i)
        {
            StarUpgradeInfoVo vo = list[i];
            starUpgradeInfo.Add(vo.id_key, vo);
        }
    }
    private void ParseCarUpgradeInfo()
    {
        List<CarUpgradeInfoVo> list = TableReader.GetInfos<CarUpgradeInfoVo>();
        for (int i = 0; i < list.Count; ++i)
        {
            CarUpgradeInfoVo vo = list[i];
            // Keyed by the source car, so each car has at most one upgrade target. That target is
            // what GetUpgradeInfo, GetUpgradeCarId and IsInSeries read.
            carUpgradeInfo.Add(vo.fromCarId, vo);
        }
    }
    private void ParseCarBasicScore()
    {
        List<CarBasicScore> li = TableReader.GetInfos<CarBasicScore>();
        for (int i = 0; i < li.Count; i++)
        {
            CarBasicScore node = li[i];
            // One row per class fills both basic-grade dictionaries at once. The star value goes
            // to starBasicGrade and the strengthen value goes to deviceBasicGrade.
            starBasicGrade.Add(node.carLevel, node.starLevelScore);
            deviceBasicGrade.Add(node.carLevel, node.strengthenScore);
        }
    }
    private void ParseStarScoreFactor()
    {
        List<StarScoreRate> li = TableReader.GetInfos<StarScoreRate>();
        for (int i = 0; i < li.Count; i++)
        {
            StarScoreRate node = li[i];
            factorGrade.Add(node.starLevel, node.score);
        }
    }

    /// <summary>
    /// Each row becomes six keys: the car type name followed by a DeviceType name. The pairs are
    /// power→LineSpeed, acc→AccPower, gc→GasRate, turning→JetPower, superTime→JetTime and
    /// drift→MaxSpeed. A second row with the same carType throws on its first Add.
    /// </summary>
    private void ParseDeviceScore()
    {
        List<DeviceScoreInfo> li = TableReader.GetInfos<DeviceScoreInfo>();
        for (int i = 0; i < li.Count; i++)
        {
            var v = li[i];
            CarType carType = (CarType)v.carType;
            float factor = 0f, score = 0;
            string key = string.Empty;

            factor = v.power;
            score = v.powerScore;
            key = carType.ToString() + DeviceType.LineSpeed.ToString();
            deviceAddFactor.Add(key, factor);
            deviceAddGrade.Add(key, score);

            factor = v.acc;
            score = v.accScore;
            key = carType.ToString() + DeviceType.AccPower.ToString();
            deviceAddFactor.Add(key, factor);
            deviceAddGrade.Add(key, score);

            factor = v.gc;
            score = v.gcScore;
            key = carType.ToString() + DeviceType.GasRate.ToString();
            deviceAddFactor.Add(key, factor);
            deviceAddGrade.Add(key, score);

            factor = v.turning;
            score = v.turningScore;
            key = carType.ToString() + DeviceType.JetPower.ToString();
            deviceAddFactor.Add(key, factor);
            deviceAddGrade.Add(key, score);

            factor = v.superTime;
            score = v.superTimeScore;
            key = carType.ToString() + DeviceType.JetTime.ToString();
            deviceAddFactor.Add(key, factor);
            deviceAddGrade.Add(key, score);

            factor = v.drift;
            score = v.driftScore;
            key = carType.ToString() + DeviceType.MaxSpeed.ToString();
            deviceAddFactor.Add(key, factor);
            deviceAddGrade.Add(key, score);
        }
    }

    /// <summary>
    /// Alternative to NewTableDataToOldDataStruct that fills the same dictionaries from XML
    /// loaders. It does not clear them first, and factorGrade is not loaded here.
    /// </summary>
    public void BuildConfig()
    {
        XmlOperation.Instance.LoadXMLDeviceUpgradeInfo(ref this.deviceUpgradeInfo);
        XmlOperation.Instance.LoadXMLStarUpgradeInfo(ref this.starUpgradeInfo);
        XmlOperation.Instance.loadXMlCarUpgradeInfo(ref this.carUpgradeInfo);
        XmlOperation.Instance.LoadXMLDeviceAdd(ref this.deviceAddGrade, ref this.deviceAddFactor);
        XmlOperation.Instance.LoadXMLBasicGrade(ref this.starBasicGrade, ref this.deviceBasicGrade);
    }
    public CarDeviceInfoVo GetDeviceUpgradeInfo(CarLevelClass carClass, DeviceType dt, int level)
    {
        // Must match CarDeviceInfoVo.Id_Key, so that class R3, JetPower and level 2 look up
        // "R3JetPower2". A missing key returns null.
        string key = carClass.ToString() + dt + level;
        CarDeviceInfoVo vo = null;
        if (deviceUpgradeInfo.ContainsKey(key))
        {
            vo = deviceUpgradeInfo[key];
        }

        return vo;
    }

    /// <summary>
    /// Returns 0f for a car type and device pair with no entry, so callers cannot tell a missing
    /// row from a configured zero.
    /// </summary>
    public float GetDeviceAddFactor(CarType ct, DeviceType dt)
    {
        string key = ct.ToString() + dt.ToString();
        if (!deviceAddFactor.ContainsKey(key))
            return 0f;
        return deviceAddFactor[key];
    }

    public int[] GetComponentId(CarLevelClass carClass, DeviceType dt)
    {
        // Component ids are always taken from the level-1 row of that class and device, whatever
        // level the device is currently at.
        CarDeviceInfoVo info = GetDeviceUpgradeInfo(carClass, dt, 1);
        if (info == null)
            return null;
        else return info.componentIds;
    }

    public CarUpgradeInfoVo GetUpgradeInfo(int carId)
    {
        if (carUpgradeInfo != null)
        {
            if (carUpgradeInfo.ContainsKey(carId))
                return carUpgradeInfo[carId];
        }
        return null;
    }

    public int GetUpgradeCarId(int carId)
    {
        if (carUpgradeInfo != null)
        {
            if (carUpgradeInfo.ContainsKey(carId))
                return carUpgradeInfo[carId].toCarId;
        }
        return -1;
    }

    /// <summary>
    /// Builds the same joined key as StarUpgradeInfoVo.id_key. A miss shows a debug message box and
    /// returns null.
    /// </summary>
    public StarUpgradeInfoVo GetStarUpgradeInfo(int carId, int starLevel)
    {
        string key = carId.ToString() + starLevel.ToString();
        if (!starUpgradeInfo.ContainsKey(key))
        {
            MsgBox.ShowDebug("GarageConfig.xml表中并无carId={0}, level={1} 配置项", carId, starLevel);
            return null;
        }
        return starUpgradeInfo[key];
    }
    public int GetCarSpallId(int carId)
    {
        // The fragment id is read from the star-level-1 row. If that row is missing, the result is
        // -1 and GetStarUpgradeInfo still shows its debug message.
        StarUpgradeInfoVo vo = GetStarUpgradeInfo(carId, 1);
        if (vo == null)
            return -1;
        return vo.spallId;
    }

    /// <summary>
    /// This getter and the three below return 0f when the key is absent rather than throwing.
    /// </summary>
    public float GetStarBasicGrade(CarLevelClass carClass)
    {
        if (!starBasicGrade.ContainsKey(carClass))
            return 0f;
        return starBasicGrade[carClass];
    }
    public float GetFactorGrade(int starLevel)
    {
        if (!factorGrade.ContainsKey(starLevel))
            return 0f;
        return factorGrade[starLevel];
    }
    public float GetDeviceBasicGrade(CarLevelClass carClass)
    {
        if (!deviceBasicGrade.ContainsKey(carClass))
            return 0f;
        return deviceBasicGrade[carClass];
    }
    public float GetDeviceAddGrade(CarType ct, DeviceType dt)
    {
        string key = ct.ToString() + dt.ToString();
        if (!deviceAddGrade.ContainsKey(key))
            return 0f;
        return deviceAddGrade[key];
    }

    /// <summary>
    /// 判断两辆车是否在一个系列中, 可以用来判断数值的变化是否增加
    /// </summary>
    public bool IsInSeries(int lhs, int rhs)
    {
        // Both cars must appear as a source car (fromCarId) in the upgrade table. A car that only
        // appears as a target gives false.
        if (!carUpgradeInfo.ContainsKey(lhs) || !carUpgradeInfo.ContainsKey(rhs))
            return false;
        CarUpgradeInfoVo lv = carUpgradeInfo[lhs];
        CarUpgradeInfoVo rv = carUpgradeInfo[rhs];

        return lv.seriesId == rv.seriesId;
    }
}
