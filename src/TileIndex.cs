using System;

/// <summary>
/// A tile of the city grid. Compared by value, so it works as a key in sets and dictionaries.
/// </summary>
public struct TileIndex : IEquatable<TileIndex>
{
    private readonly int x;
    private readonly int y;

    public TileIndex(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int X
    {
        get { return this.x; }
    }

    public int Y
    {
        get { return this.y; }
    }

    public bool Equals(TileIndex other)
    {
        return this.x == other.x && this.y == other.y;
    }

    public override bool Equals(object obj)
    {
        return obj is TileIndex && this.Equals((TileIndex)obj);
    }

    public override int GetHashCode()
    {
        return (this.x * 397) ^ this.y;
    }

    public override string ToString()
    {
        return "(" + this.x + ", " + this.y + ")";
    }
}
