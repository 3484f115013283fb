/*
 * Attribute giving a field or property a column name and an array separator.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class TableColumn : Attribute
{
    // 属性名
    public string Name;
    // 数组分隔符
    public string Sp;
}
