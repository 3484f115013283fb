/// <summary>
/// 内存加密int: kept xor-ed with a key and once more inverted, so a scanner does not find the value
/// and a change of one copy is seen.
/// </summary>
public struct Int
{
    int key;
    int value;
    int check;

    public Int(int v)
    {
        key = RaceMemModified.NewKey();
        value = v ^ key;
        check = ~v ^ key;
    }

    public static implicit operator int(Int v)
    {
        if (v.key == 0)
            return 0;
        int ret = v.value ^ v.key;
        RaceMemModified.Check((v.check ^ v.key) == ~ret);
        return ret;
    }

    public static implicit operator Int(int v)
    {
        return new Int(v);
    }

    public override string ToString()
    {
        return ((int)this).ToString();
    }
}
