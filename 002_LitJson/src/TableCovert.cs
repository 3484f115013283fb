/*
 * Method attribute carrying a single Type value.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class TableCovert : Attribute
{
    public Type Type;
}
