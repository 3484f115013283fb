/*
 * Defines one race item per ItemID: its type text and name, how long the item itself lives, how
 * long it affects a car, and a '|'-separated list of effect parameters. The Couple fields repeat
 * those three values from their own columns, so they can differ from the single values.
 */
using System;

[TableFile(PK = "ItemID")]
public class RaceItemParametersCfg : DUniqueInfo
{
    //道具ID
    [TableColumn(Name = "ItemID")] 
    public int ItemID;
    //道具类型
    [TableColumn(Name = "ItemType")] 
    public string Type;
    //道具名字
    [TableColumn(Name = "ItemName")] 
    public string ItemName;
    //道具本体的存在时间
    [TableColumn(Name = "LifeTime")] 
    public float LifeTime;
    //道具对一辆车的影响时间
    [TableColumn(Name = "AffectedTime")] 
    public float AffectedTime;
    //道具影响的参数,通过一个string[]定义
    [TableColumn(Name = "Params", Sp = "|")] 
    public string[] Params;
    //道具本体的存在时间
    [TableColumn(Name = "CoupleLifeTime")] 
    public float CoupleLifeTime;
    //道具对一辆车的影响时间
    [TableColumn(Name = "CoupleAffectedTime")] 
    public float CoupleAffectedTime;
    //道具影响的参数,通过一个string[]定义
    [TableColumn(Name = "CoupleParams", Sp = "|")] 
    public string[] CoupleParams;
}
