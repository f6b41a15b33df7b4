/*
 * Builds sets of tile indices for selection shapes: rectangles, rings around a rectangle,
 * axis-aligned lines, diamond brushes, filled circles and single tiles. It can also grow a set of
 * tiles and drop tiles outside the city. Most shapes come back as hash sets, so no tile repeats
 * but the order is not fixed, and only Validate checks the city bounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TileRegion
{
    /// <summary>
    /// Each tile is replaced by the square of side 2 × amount + 1 around it and the squares are
    /// merged, so amount 1 turns one tile into its 3x3 block of 9. Because this goes through
    /// SelectRectangle, an amount above 32 spans more than 64 and adds nothing.
    /// </summary>
    public static IEnumerable<TileIndex> Enlarge(this IEnumerable<TileIndex> indices, int amount = 1)
    {
        HashSet<TileIndex> results = new HashSet<TileIndex>();
        foreach(TileIndex index in indices)
        {
            foreach (TileIndex rectTile in TileRegion.SelectRectangle(new TileIndex(index.X - amount, index.Y - amount), new TileIndex(index.X + amount, index.Y + amount)))
            {
                results.Add(rectTile);
            }
        }
        return results;
    }

    public static IEnumerable<TileIndex> Validate(IEnumerable<TileIndex> indices, City city)
    {
        // The filter is lazy, so it checks against the city again each time the result is
        // enumerated.
        return indices.Where(index => !city.IsOutsideBounds(index));
    }
    /// <summary>
    /// Returns the one-tile ring just outside the rectangle; start = end = (5, 5) gives the 8
    /// surrounding tiles, or 4 with excludeDiagonals, which drops the ring's corners.
    /// </summary>
    public static IEnumerable<TileIndex> SelectAroundRectangle(TileIndex start, TileIndex end, bool excludeDiagonals = false)
    {
        HashSet<TileIndex> set = new HashSet<TileIndex>();

        int minX = Mathf.Min(start.X, end.X);
        int maxX = Mathf.Max(start.X, end.X);
        int minY = Mathf.Min(start.Y, end.Y);
        int maxY = Mathf.Max(start.Y, end.Y);
        minX--;
        maxX++;
        minY--;
        maxY++;

        // closed circle based on the rectangle casted by start and end coordinates
        for (int i = minX; i <= maxX; i++)
        {
            for (int j = minY; j <= maxY; j++)
            {
                if (excludeDiagonals)
                {
                    if (i == minX && j == minY)
                    {
                        continue;
                    }
                    if (i == minX && j == maxY)
                    {
                        continue;
                    }
                    if (i == maxX && j == minY)
                    {
                        continue;
                    }
                    if (i == maxX && j == maxY)
                    {
                        continue;
                    }
                }
                if (i == minX || i == maxX || j == minY || j == maxY)
                {
                    set.Add(new TileIndex(i, j));
                }
            }
        }
        return set;
    }

    /// <summary>
    /// A diamond of tiles whose Manhattan distance from the centre is below radius: radius 1 gives
    /// only the centre, radius 2 gives 5 tiles, and 0 or less gives none.
    /// </summary>
    public static IEnumerable<TileIndex> SelectBrush(TileIndex currentIndex, int radius)
    {
        HashSet<TileIndex> tiles = new HashSet<TileIndex>();
        int diff = radius;
        for (int i = currentIndex.X - diff; i <= currentIndex.X + diff; i++)
        {
            for (int j = currentIndex.Y - diff; j <= currentIndex.Y + diff; j++)
            {
                if (
                    Mathf.Abs(currentIndex.X - i) + Mathf.Abs(currentIndex.Y - j) < diff
                )
                {
                    tiles.Add(new TileIndex(i, j));
                }
            }
        }
        return tiles;
    }

    public static IEnumerable<TileIndex> SelectCircle(TileIndex currentIndex, int radius)
    {
        HashSet<TileIndex> tiles = new HashSet<TileIndex>();
        // algorithm not corresponding to mathematical correct radius, therefore always reduce by one
        radius--;
        if (radius <= 0)
        {
            // Any radius of 1 or less yields just the centre tile.
            return new TileIndex[] { currentIndex };
        }
        // Bresenham for circles
        int x = currentIndex.X, y = currentIndex.Y, xc = radius, yc = 0, p = 1 - (radius << 1);
        int a = 0, b = 0;
        while (xc >= yc)
        {
            for (int i = x - xc; i <= x + xc; i++)
            {
                tiles.Add(new TileIndex(i, y + yc));
                tiles.Add(new TileIndex(i, y - yc));
            }
            for (int i = x - yc; i <= x + yc; i++)
            {
                tiles.Add(new TileIndex(i, y + xc));
                tiles.Add(new TileIndex(i, y - xc));
            }
            yc++;
            b += a;
            a += 2;
            if (((b << 1) + p) > 0)
            {
                xc--;
                b += p;
                p += 2;
            }
        }

        return tiles;
    }

    public static IEnumerable<TileIndex> SelectLine(TileIndex start, TileIndex end)
    {
        HashSet<TileIndex> set = new HashSet<TileIndex>();

        // Only axis-aligned lines: the axis with the larger span wins, with ties going to X, and
        // the other coordinate stays at start's, so (0,0)–(5,2) gives the six tiles (0..5, 0).
        if (Mathf.Abs(start.X - end.X) >= Mathf.Abs(start.Y - end.Y))
        {
            int minX = Mathf.Min(start.X, end.X);
            int maxX = Mathf.Max(start.X, end.X);
            for (int i = minX; i <= maxX; i++)
            {
                set.Add(new TileIndex(i, start.Y));
            }
        }
        else
        {
            int minY = Mathf.Min(start.Y, end.Y);
            int maxY = Mathf.Max(start.Y, end.Y);
            for (int j = minY; j <= maxY; j++)
            {
                set.Add(new TileIndex(start.X, j));
            }
        }
        return set;
    }

    public static IEnumerable<TileIndex> SelectRectangle(TileIndex start, TileIndex end)
    {
        HashSet<TileIndex> set = new HashSet<TileIndex>();

        int minX = Mathf.Min(start.X, end.X);
        int maxX = Mathf.Max(start.X, end.X);
        int minY = Mathf.Min(start.Y, end.Y);
        int maxY = Mathf.Max(start.Y, end.Y);

        // don't select XXL rectangles
        if (maxX - minX > 64 || maxY - minY > 64)
        {
            // A span over 64 on either axis gives an empty set, not a clipped one; spans up to 64
            // allow 65 by 65 tiles.
            return set;
        }

        for (int i = minX; i <= maxX; i++)
        {
            for (int j = minY; j <= maxY; j++)
            {
                set.Add(new TileIndex(i, j));
            }
        }
        return set;
    }

    /// <summary>
    /// Same as SelectRectangle but with no size cap, so the set grows to width × height tiles.
    /// </summary>
    public static IEnumerable<TileIndex> SelectRectangleNoLimit(TileIndex start, TileIndex end)
    {
        HashSet<TileIndex> set = new HashSet<TileIndex>();

        int minX = Mathf.Min(start.X, end.X);
        int maxX = Mathf.Max(start.X, end.X);
        int minY = Mathf.Min(start.Y, end.Y);
        int maxY = Mathf.Max(start.Y, end.Y);

        for (int i = minX; i <= maxX; i++)
        {
            for (int j = minY; j <= maxY; j++)
            {
                set.Add(new TileIndex(i, j));
            }
        }
        return set;
    }

    public static IEnumerable<TileIndex> SelectTile(TileIndex index)
    {
        return new TileIndex[] { index };
    }
}
