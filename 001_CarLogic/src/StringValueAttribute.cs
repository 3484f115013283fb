/*
 * Lets an enum field carry a string that can be read back through reflection. AttributeUsage
 * allows it only on fields, and Value is fixed by the constructor.
 */
using System;

/// <summary>
/// 枚举项的字符串值
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class StringValueAttribute : Attribute
{
    public string Value { get; private set; }

    public StringValueAttribute(string value)
    {
        Value = value;
    }
}
