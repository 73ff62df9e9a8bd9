using System;

/// <summary>
/// An int kept in memory XOR-ed with a per-instance random mask, so the plain value is not
/// found by scanning memory. Converts to and from int.
/// </summary>
public class SafeInteger
{
    private static Random s_Random = new Random();

    private int m_Mask;
    private int m_Value;

    public SafeInteger()
    {
        m_Mask = s_Random.Next();
        m_Value = m_Mask;
    }

    public int Get()
    {
        return m_Value ^ m_Mask;
    }

    public void Set(int value)
    {
        m_Mask = s_Random.Next();
        m_Value = value ^ m_Mask;
    }

    public static implicit operator int(SafeInteger value)
    {
        return value.Get();
    }

    public static implicit operator SafeInteger(int value)
    {
        SafeInteger result = new SafeInteger();
        result.Set(value);
        return result;
    }

    public override string ToString()
    {
        return Get().ToString();
    }
}
