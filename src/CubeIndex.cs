using System;

/// <summary>
/// Position of a hex tile in cube coordinates, where x + y + z is 0.
/// </summary>
[Serializable]
public struct CubeIndex : IEquatable<CubeIndex>
{
    public int x;
    public int y;
    public int z;

    public CubeIndex(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public bool Equals(CubeIndex other)
    {
        return x == other.x && y == other.y && z == other.z;
    }

    public override bool Equals(object obj)
    {
        return obj is CubeIndex && Equals((CubeIndex)obj);
    }

    public override int GetHashCode()
    {
        return x * 73856093 ^ y * 19349663 ^ z * 83492791;
    }

    public override string ToString()
    {
        return "[" + x + "," + y + "," + z + "]";
    }
}
