/// <summary>
/// Which tiles of a size x size grid are filled, and the network piece each filled tile needs.
/// </summary>
public class AutoTiler
{
    public const int North = 1;
    public const int East = 2;
    public const int South = 4;
    public const int West = 8;

    private readonly bool[,] filled;
    private readonly int size;

    public AutoTiler(int size)
    {
        this.size = size;
        this.filled = new bool[size, size];
    }

    public void Clear()
    {
        for (var x = 0; x < this.size; x++)
        {
            for (var y = 0; y < this.size; y++)
            {
                this.filled[x, y] = false;
            }
        }
    }

    public void Fill(int x, int y)
    {
        if (this.IsInside(x, y))
        {
            this.filled[x, y] = true;
        }
    }

    /// <summary>
    /// -1 for an empty tile; otherwise the piece index 0..15, the sum of North (y + 1), East
    /// (x + 1), South (y - 1) and West (x - 1) for each filled neighbour. Example: a straight
    /// piece along x is East + West = 10.
    /// </summary>
    public int GetValue(int x, int y)
    {
        if (!this.IsFilled(x, y))
        {
            return -1;
        }

        var value = 0;
        if (this.IsFilled(x, y + 1))
        {
            value += North;
        }
        if (this.IsFilled(x + 1, y))
        {
            value += East;
        }
        if (this.IsFilled(x, y - 1))
        {
            value += South;
        }
        if (this.IsFilled(x - 1, y))
        {
            value += West;
        }
        return value;
    }

    public void Unfill(int x, int y)
    {
        if (this.IsInside(x, y))
        {
            this.filled[x, y] = false;
        }
    }

    private bool IsFilled(int x, int y)
    {
        return this.IsInside(x, y) && this.filled[x, y];
    }

    private bool IsInside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < this.size && y < this.size;
    }
}
