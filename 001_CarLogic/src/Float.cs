/*
 * Keeps a float's bit pattern XORed with a key from RaceMemModified, plus its complement under the
 * same key, and rebuilds the float on conversion.
 */
using System;

/// <summary>
/// 内存加密float, like Int over the float's bits
/// </summary>
public struct Float
{
    int key;
    int value;
    int check;

    public Float(float v)
    {
        int bits = BitConverter.SingleToInt32Bits(v);
        key = RaceMemModified.NewKey();
        value = bits ^ key;
        // Storing the complement lets a read compare both copies.
        check = ~bits ^ key;
    }

    public static implicit operator float(Float v)
    {
        // A default Float, never assigned, reads as 0 without any check.
        if (v.key == 0)
            return 0;
        int bits = v.value ^ v.key;
        RaceMemModified.Check((v.check ^ v.key) == ~bits);
        return BitConverter.Int32BitsToSingle(bits);
    }

    public static implicit operator Float(float v)
    {
        return new Float(v);
    }

    public override string ToString()
    {
        return ((float)this).ToString();
    }

    public string ToString(string format)
    {
        return ((float)this).ToString(format);
    }
}
