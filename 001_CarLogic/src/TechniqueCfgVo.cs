/*
 * Technique row keyed by Id, giving main and sub ids, a type, name, points, difficulty, a time
 * interval and '|'-separated parameters. Type exposes the stored int as TechniqueType, and Get
 * looks a row up through TableReader.GetInfo.
 */
using System;

[TableFile(PK = "Id")]
public class TechniqueCfgVo : DUniqueInfo
{
    [TableColumn(Name = "main_Id")]
    public int mainId;

    [TableColumn(Name = "sub_Id")]
    public int subId;

    [TableColumn(Name = "type")]
    protected int type;

    [TableColumn(Name = "name")]
    public string name;

    [TableColumn(Name = "addPoint")]
    public int addPoint;

    [TableColumn(Name = "difficulty")]
    public int difficulty;

    [TableColumn(Name = "time")]
    public int timeInterval;

    [TableColumn(Name = "parameters", Sp = "|")]
    public string[] parameters;

    /// <summary>
    /// The initializer runs before loading. If the table has no enable column, the loader logs the
    /// missing column but leaves this at 1, so Enable stays true.
    /// </summary>
    [TableColumn(Name = "enable")]
    protected int enable = 1;

    /// <summary>
    /// Because this property has a setter, the reflection loader also considers it, and fills it
    /// only if the table has a column named Type.
    /// </summary>
    public TechniqueType Type
    {
        get { return (TechniqueType)this.type; }
        set { this.type = (int)value; }
    }
    public bool Enable
    {
        // Any value other than exactly 1, including 0 or 2, disables the technique.
        get { return this.enable == 1; }
    }

    public static TechniqueCfgVo Get(int id)
    {
        return TableReader.GetInfo<TechniqueCfgVo>(id);
    }
}
