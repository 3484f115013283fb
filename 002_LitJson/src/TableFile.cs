/*
 * Class attribute naming a table, its key, key format and piece flag.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class TableFile : Attribute
{
    // 主键
    public string PK;
    public string PKFormat;
    // 表名
    public string Name;
    // 是否分片
    public bool Piece;
}
