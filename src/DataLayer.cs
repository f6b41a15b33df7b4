using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A value for every tile, kept between 0 and Max and saved with the city. OnChanged is raised
/// once after each call that changed a value.
/// </summary>
public class DataLayer : CityLayer
{
    [SerializeField]
    private int max = 100;

    private int[,] values;

    public Action OnChanged;

    public int Max
    {
        get { return this.max; }
    }

    public void ClearData(int value)
    {
        var changed = false;
        for (var x = 0; x < this.City.Size; x++)
        {
            for (var y = 0; y < this.City.Size; y++)
            {
                changed |= this.Write(x, y, value);
            }
        }
        this.RaiseChanged(changed);
    }

    /// <summary>
    /// Adds amount to each tile; tiles outside the city are skipped.
    /// </summary>
    public void DisplaceValues(IEnumerable<TileIndex> tiles, int amount)
    {
        var changed = false;
        foreach (var tile in tiles)
        {
            if (!this.City.IsOutsideBounds(tile))
            {
                changed |= this.Write(tile.X, tile.Y, this.values[tile.X, tile.Y] + amount);
            }
        }
        this.RaiseChanged(changed);
    }

    /// <summary>
    /// Adds max at the centre, falling linearly to min at the radius; tiles further than the
    /// radius get nothing. Example: radius 4, max 10, min 2 adds 6 two tiles away.
    /// </summary>
    public void DisplaceValueWithFallout(TileIndex center, int radius, int max, int min)
    {
        var changed = false;
        for (var x = center.X - radius; x <= center.X + radius; x++)
        {
            for (var y = center.Y - radius; y <= center.Y + radius; y++)
            {
                var tile = new TileIndex(x, y);
                var distance = Vector2.Distance(new Vector2(x, y), new Vector2(center.X, center.Y));
                if (this.City.IsOutsideBounds(tile) || distance > radius)
                {
                    continue;
                }

                var amount = radius == 0 ? max : Mathf.RoundToInt(Mathf.Lerp(max, min, distance / radius));
                changed |= this.Write(x, y, this.values[x, y] + amount);
            }
        }
        this.RaiseChanged(changed);
    }

    /// <summary>
    /// Mean over the tiles inside the city; 0 when there is none.
    /// </summary>
    public float GetAverage(IEnumerable<TileIndex> tiles)
    {
        var total = 0f;
        var count = 0;
        foreach (var tile in tiles)
        {
            if (!this.City.IsOutsideBounds(tile))
            {
                total += this.values[tile.X, tile.Y];
                count++;
            }
        }
        return count == 0 ? 0f : total / count;
    }

    /// <summary>
    /// Lowest value over the tiles inside the city; 0 when there is none.
    /// </summary>
    public int GetMin(IEnumerable<TileIndex> tiles)
    {
        var min = int.MaxValue;
        foreach (var tile in tiles)
        {
            if (!this.City.IsOutsideBounds(tile))
            {
                min = Mathf.Min(min, this.values[tile.X, tile.Y]);
            }
        }
        return min == int.MaxValue ? 0 : min;
    }

    public int GetValueRaw(TileIndex tile)
    {
        return this.values[tile.X, tile.Y];
    }

    /// <summary>
    /// The value as a share of Max, from 0 to 1.
    /// </summary>
    public float GetValueRelative(TileIndex tile)
    {
        return this.max == 0 ? 0f : (float)this.values[tile.X, tile.Y] / this.max;
    }

    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);
        this.values = new int[city.Size, city.Size];
        if (data == null)
        {
            return;
        }

        try
        {
            var saved = SerializationHelper.DeserializeIntMatrix(SerializationHelper.GetString(data, "Values", string.Empty));
            for (var x = 0; x < Mathf.Min(city.Size, saved.GetLength(0)); x++)
            {
                for (var y = 0; y < Mathf.Min(city.Size, saved.GetLength(1)); y++)
                {
                    this.Write(x, y, saved[x, y]);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
    }

    public override Dictionary<string, object> SaveLayer()
    {
        var data = new Dictionary<string, object>();
        data["Values"] = SerializationHelper.SerializeIntMatrix(this.values);
        return data;
    }

    public void SetValue(TileIndex tile, int value)
    {
        this.RaiseChanged(this.Write(tile.X, tile.Y, value));
    }

    private void RaiseChanged(bool changed)
    {
        if (changed && this.OnChanged != null)
        {
            this.OnChanged();
        }
    }

    private bool Write(int x, int y, int value)
    {
        value = Mathf.Clamp(value, 0, this.max);
        if (this.values[x, y] == value)
        {
            return false;
        }
        this.values[x, y] = value;
        return true;
    }
}
