/*
 * Holds one row of per-car animation settings: lists of animation names for reset, switching
 * between person and car, idles, big and small gas opening, idle and closing, and race start and
 * end, plus the idle interval parameters. Rows come either from TableReader's reflection loader,
 * which Get reaches through GetInfo keyed by carId, or from ParseDataInfo, which
 * TableReader.GetInfos calls instead because this class has that public method. PersonRandoms and
 * CarRandoms turn their '|'-separated groups into comma-split name arrays on first read and cache
 * them. CanToPerson and the interval helpers only read fields that are already loaded.
 */
using System;
using System.Collections.Generic;

[TableFile(PK = "carId")]
public class CarAnimationCfgVo : DUniqueInfo
{
    [TableColumn(Name = "carId")]
    public int carId;

    [TableColumn(Name = "canToPerson")]
    protected int canToPerson;

    [TableColumn(Name = "resetAnim", Sp = ",")]
    public string[] resetAnim;

    [TableColumn(Name = "toPerson", Sp = ",")]
    public string[] toPerson;

    [TableColumn(Name = "personIdle", Sp = ",")]
    public string[] personIdle;

    [TableColumn(Name = "personRandoms", Sp = "|")]
    protected string[] personRandoms;
    protected string[][] _personRandoms;
    /// <summary>
    /// Groups of random person animations, one inner array per group, built lazily from
    /// personRandoms.
    /// </summary>
    public string[][] PersonRandoms
    {
        get
        {
            // Once built, the array is cached and returned as is. A null or empty raw array
            // returns a fresh empty array on each call and caches nothing.
            if(this._personRandoms != null)
            {
                return this._personRandoms;
            }

            if(this.personRandoms == null)
            {
                return new string[0][];
            }

            if(this.personRandoms.Length == 0)
            {
                return new string[0][];
            }

            this._personRandoms = new string[this.personRandoms.Length][];
            for(int i = 0, length = this.personRandoms.Length; i < length; i++)
            {
                // When ParseDataInfo splits the raw cell "run,jump|spin" on '|', personRandoms is
                // ["run,jump","spin"], and this step turns it into [["run","jump"],["spin"]].
                this._personRandoms[i] = this.personRandoms[i].Split(',');
            }
            return this._personRandoms;
        }
    }

    [TableColumn(Name = "toCar", Sp = ",")]
    public string[] toCar;

    [TableColumn(Name = "carIdle", Sp = ",")]
    public string[] carIdle;

    [TableColumn(Name = "carRandoms", Sp = "|")]
    public string[] carRandoms;
    protected string[][] _carRandoms;
    /// <summary>
    /// Same lazy split-and-cache pattern as PersonRandoms, applied to the carRandoms groups.
    /// </summary>
    public string[][] CarRandoms
    {
        get
        {
            if (this._carRandoms != null)
            {
                return this._carRandoms;
            }

            if (this.carRandoms == null)
            {
                return new string[0][];
            }

            if (this.carRandoms.Length == 0)
            {
                return new string[0][];
            }

            this._carRandoms = new string[this.carRandoms.Length][];
            for (int i = 0, length = this.carRandoms.Length; i < length; i++)
            {
                this._carRandoms[i] = this.carRandoms[i].Split(',');
            }
            return this._carRandoms;
        }
    }


    [TableColumn(Name = "openBigGas", Sp = ",")]
    public string[] openBigGas;

    [TableColumn(Name = "openSmallGas", Sp = ",")]
    public string[] openSmallGas;
    
    [TableColumn(Name = "bigGasIdle", Sp = ",")]
    public string[] bigGasIdle;

    [TableColumn(Name = "smallGasIdle", Sp = ",")]
    public string[] smallGasIdle;

    [TableColumn(Name = "closeBigGas", Sp = ",")]
    public string[] closeBigGas;

    [TableColumn(Name = "closeSmallGas", Sp = ",")]
    public string[] closeSmallGas;


    [TableColumn(Name = "raceStart", Sp = ",")]
    public string[] raceStart;

    [TableColumn(Name = "raceEnd", Sp = ",")]
    public string[] raceEnd;

    [TableColumn(Name = "parameters", Sp = "|")]
    public string[] parameters;//0最小间隔时间, 1最大间隔时间


    /// <summary>
    /// Goes through GetInfo, so rows come from the reflection loader and not from ParseDataInfo. An
    /// unknown id logs a warning and returns null.
    /// </summary>
    public static CarAnimationCfgVo Get(int id)
    {
        return TableReader.GetInfo<CarAnimationCfgVo>(id);
    }
    
    // 人车分离车辆是否可以回到人身上
    public static bool CanToPerson(int id)
    {
        var vo = Get(id);
        // A car with no configuration row counts as unable to return to the person.
        if (vo == null) return false;
        return vo.CanToPerson();
    }

    public bool CanToPerson()
    {
        // True only when the flag is exactly 1 and toPerson has at least one entry. A flag of 2,
        // or a null or empty toPerson, gives false.
        return this.canToPerson == 1 && this.toPerson != null && this.toPerson.Length > 0;
    }


    public int MiniRandomIdle()
    {
        // Index 0 is the minimum interval. A missing or empty entry gives 0, and a non-numeric one
        // makes int.Parse throw FormatException. With parameters "2|6" this returns 2.
        if (this.parameters != null && this.parameters.Length > 0 && !string.IsNullOrEmpty(this.parameters[0]))
        {
            return int.Parse(this.parameters[0]);
        }
        return 0;
    }

    public int MaxRandomIdle()
    {
        // Index 1 is the maximum. There is no empty-string check here, so the entry must be
        // numeric whenever it exists. With "2|6" this returns 6, and with the single entry "2" it
        // returns 0.
        if (this.parameters != null && this.parameters.Length > 1)
        {
            return int.Parse(this.parameters[1]);
        }
        return 0;
    }

    /// <summary>
    /// Builds every row by hand instead of by reflection. Comma columns are split on ',', and the
    /// random and parameters columns on '|', matching each field's Sp. TableReader.GetInfos calls
    /// this on a throwaway instance and returns the list without caching it. Each column value is
    /// split directly, so every column listed here must yield a string for every row.
    /// </summary>
    public List<CarAnimationCfgVo> ParseDataInfo(TableData tableData)
    {
        List<CarAnimationCfgVo> result = new List<CarAnimationCfgVo>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            CarAnimationCfgVo newData = new CarAnimationCfgVo();

            newData.carId = tableData.GetValue<int>(i, "carId");
            newData.canToPerson = tableData.GetValue<int>(i, "canToPerson");
            newData.resetAnim = tableData.GetValue(i, "resetAnim").Split(',');
            newData.toPerson = tableData.GetValue(i, "toPerson").Split(',');
            newData.personIdle = tableData.GetValue(i, "personIdle").Split(',');

            // Each element keeps its commas. PersonRandoms splits those later.
            newData.personRandoms = tableData.GetValue(i, "personRandoms").Split('|');
            
            newData.toCar = tableData.GetValue(i, "toCar").Split(',');
            newData.carIdle = tableData.GetValue(i, "carIdle").Split(',');
            newData.carRandoms = tableData.GetValue(i, "carRandoms").Split('|');
            
            newData.openBigGas = tableData.GetValue(i, "openBigGas").Split(',');
            newData.openSmallGas = tableData.GetValue(i, "openSmallGas").Split(',');
            newData.bigGasIdle = tableData.GetValue(i, "bigGasIdle").Split(',');
            newData.smallGasIdle = tableData.GetValue(i, "smallGasIdle").Split(',');
            newData.closeBigGas = tableData.GetValue(i, "closeBigGas").Split(',');
            newData.closeSmallGas = tableData.GetValue(i, "closeSmallGas").Split(',');
            
            newData.raceStart = tableData.GetValue(i, "raceStart").Split(',');
            newData.raceEnd = tableData.GetValue(i, "raceEnd").Split(',');
            
            newData.parameters = tableData.GetValue(i, "parameters").Split('|');

            result.Add(newData);
        }

        return result;
    }
}
