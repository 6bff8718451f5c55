using System;

/// <summary>
/// A float kept in memory xor-ed with a per-value key, read and written as a plain float.
/// </summary>
[Serializable]
public struct XorFloat
{
    private int _key;
    private int _bits;

    public XorFloat(float value)
    {
        _key = XorInt.NextKey();
        _bits = BitConverter.SingleToInt32Bits(value) ^ _key;
    }

    public float value
    {
        get { return BitConverter.Int32BitsToSingle(_bits ^ _key); }
        set { this = new XorFloat(value); }
    }

    public static implicit operator XorFloat(float value) { return new XorFloat(value); }

    public static implicit operator float(XorFloat x) { return x.value; }

    public override string ToString() { return value.ToString(); }
}
