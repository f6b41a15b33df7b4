using UnityEngine;

/// <summary>
/// Makes new terrain: heights in whole steps, and a colour for every tile.
/// </summary>
public class TerrainGenerator : MonoSingleton<TerrainGenerator>
{
    private static readonly Color DryGrass = new Color(0.62f, 0.66f, 0.3f);
    private static readonly Color LushGrass = new Color(0.3f, 0.55f, 0.22f);
    private static readonly Color Rock = new Color(0.55f, 0.52f, 0.48f);
    private static readonly Color Sand = new Color(0.76f, 0.7f, 0.5f);

    /// <summary>
    /// Humidity runs from 1 at the water line to 0 six steps up; the colour goes from sand under
    /// water through lush and dry grass to rock on the highest ground.
    /// </summary>
    public void GenerateColors(int[,] heights, float[,] humidity, Color[,] colors)
    {
        for (var x = 0; x < colors.GetLength(0); x++)
        {
            for (var y = 0; y < colors.GetLength(1); y++)
            {
                this.UpdateTileColor(new TileIndex(x, y), heights, humidity, colors);
            }
        }
    }

    /// <summary>
    /// Smooth random hills and valleys: a few random bumps added together, lowered so that about a
    /// tenth of the ground lies below the water line (height 0), rounded to whole steps and kept
    /// to at most one step between neighbouring corners, so there is flat ground to build on.
    /// </summary>
    public void GenerateHeights(int[,] heights)
    {
        var width = heights.GetLength(0);
        var depth = heights.GetLength(1);
        var field = new float[width, depth];
        var size = Mathf.Max(width, depth);
        var bumps = 3 + (size / 16);
        for (var i = 0; i < bumps; i++)
        {
            var centerX = Random.Range(0f, width);
            var centerY = Random.Range(0f, depth);
            var spread = Random.Range(Mathf.Max(4f, size / 8f), Mathf.Max(6f, size / 4f));
            var amplitude = Random.Range(1f, spread) * (Random.value < 0.25f ? -1f : 1f);
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < depth; y++)
                {
                    var dx = x - centerX;
                    var dy = y - centerY;
                    field[x, y] += amplitude * Mathf.Exp(-(dx * dx + dy * dy) / (2f * spread * spread));
                }
            }
        }

        var sorted = new float[width * depth];
        for (var x = 0; x < width; x++)
        {
            for (var y = 0; y < depth; y++)
            {
                sorted[x * depth + y] = field[x, y];
            }
        }
        System.Array.Sort(sorted);
        var waterLine = sorted[sorted.Length / 10];

        for (var x = 0; x < width; x++)
        {
            for (var y = 0; y < depth; y++)
            {
                heights[x, y] = Mathf.Clamp(Mathf.RoundToInt(field[x, y] - waterLine - 0.6f), -4, 12);
            }
        }

        this.LimitSlopes(heights);
    }

    public void UpdateTileColor(TileIndex tile, int[,] heights, float[,] humidity, Color[,] colors)
    {
        if (tile.X < 0 || tile.Y < 0 || tile.X >= colors.GetLength(0) || tile.Y >= colors.GetLength(1))
        {
            return;
        }

        var h1 = heights[tile.X, tile.Y];
        var h2 = heights[tile.X + 1, tile.Y];
        var h3 = heights[tile.X, tile.Y + 1];
        var h4 = heights[tile.X + 1, tile.Y + 1];
        var average = (h1 + h2 + h3 + h4) / 4f;
        humidity[tile.X, tile.Y] = Mathf.Clamp01(1f - (average / 6f));

        Color color;
        if (Mathf.Min(h1, h2, h3, h4) < 0)
        {
            color = Sand;
        }
        else
        {
            color = Color.Lerp(DryGrass, LushGrass, humidity[tile.X, tile.Y]);
            if (average > 6f)
            {
                color = Color.Lerp(color, Rock, Mathf.Clamp01((average - 6f) / 4f));
            }
        }
        colors[tile.X, tile.Y] = color;
    }

    /// <summary>
    /// Lowers any corner more than one step above a side neighbour until none is left.
    /// </summary>
    private void LimitSlopes(int[,] heights)
    {
        var width = heights.GetLength(0);
        var depth = heights.GetLength(1);
        var changed = true;
        while (changed)
        {
            changed = false;
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < depth; y++)
                {
                    var lowest = heights[x, y];
                    if (x > 0) lowest = Mathf.Min(lowest, heights[x - 1, y]);
                    if (y > 0) lowest = Mathf.Min(lowest, heights[x, y - 1]);
                    if (x < width - 1) lowest = Mathf.Min(lowest, heights[x + 1, y]);
                    if (y < depth - 1) lowest = Mathf.Min(lowest, heights[x, y + 1]);
                    if (heights[x, y] > lowest + 1)
                    {
                        heights[x, y] = lowest + 1;
                        changed = true;
                    }
                }
            }
        }
    }
}
