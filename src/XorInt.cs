using System;

/// <summary>
/// An int kept in memory xor-ed with a per-value key, read and written as a plain int.
/// </summary>
[Serializable]
public struct XorInt
{
    private static readonly Random _keys = new Random();

    private int _key;
    private int _bits;

    public XorInt(int value)
    {
        _key = NextKey();
        _bits = value ^ _key;
    }

    internal static int NextKey()
    {
        lock (_keys) return _keys.Next();
    }

    public int value
    {
        get { return _bits ^ _key; }
        set { this = new XorInt(value); }
    }

    public static implicit operator XorInt(int value) { return new XorInt(value); }

    public static implicit operator int(XorInt x) { return x.value; }

    public override string ToString() { return value.ToString(); }
}
