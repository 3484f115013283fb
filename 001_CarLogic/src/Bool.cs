/// <summary>
/// 内存加密bool, like Int
/// </summary>
public struct Bool
{
    Int value;

    public Bool(bool v)
    {
        // Stores true as 1 and false as 0 in an Int. The bool conversion reads any nonzero value
        // as true.
        value = v ? 1 : 0;
    }

    public static implicit operator bool(Bool v)
    {
        return (int)v.value != 0;
    }

    public static implicit operator Bool(bool v)
    {
        return new Bool(v);
    }

    public override string ToString()
    {
        return ((bool)this).ToString();
    }
}
