using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads values back from MiniJSON dictionaries (whole numbers arrive as long) and writes grids as
/// compact strings: "width;height;" then the cells column by column (x outer, y inner), separated
/// by commas. Colours are written as RRGGBBAA hex.
/// </summary>
public static class SerializationHelper
{
    public static int[,] DeserializeIntMatrix(string data)
    {
        var parts = data.Split(';');
        var width = int.Parse(parts[0], CultureInfo.InvariantCulture);
        var height = int.Parse(parts[1], CultureInfo.InvariantCulture);
        var matrix = new int[width, height];
        var cells = parts[2].Split(',');
        var i = 0;
        for (var x = 0; x < width; x++)
        {
            for (var y = 0; y < height; y++)
            {
                matrix[x, y] = int.Parse(cells[i++], CultureInfo.InvariantCulture);
            }
        }
        return matrix;
    }

    /// <summary>
    /// A missing key gives an empty array; each element is converted to T.
    /// </summary>
    public static T[] GetArray<T>(Dictionary<string, object> data, string key)
    {
        object value;
        if (data == null || !data.TryGetValue(key, out value) || !(value is IEnumerable) || value is string)
        {
            return new T[0];
        }

        var result = new List<T>();
        foreach (var item in (IEnumerable)value)
        {
            result.Add(item is T ? (T)item : (T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture));
        }
        return result.ToArray();
    }

    /// <summary>
    /// A missing key gives 0.
    /// </summary>
    public static int GetInt(Dictionary<string, object> data, string key)
    {
        return GetInt(data, key, 0);
    }

    public static int GetInt(Dictionary<string, object> data, string key, int defaultValue)
    {
        object value;
        if (data == null || !data.TryGetValue(key, out value) || value == null)
        {
            return defaultValue;
        }
        return Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Any value other than null is given as text, so numbers read as strings too.
    /// </summary>
    public static string GetString(Dictionary<string, object> data, string key, string defaultValue)
    {
        object value;
        if (data == null || !data.TryGetValue(key, out value) || value == null)
        {
            return defaultValue;
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static string SerializeColorMatrix(Color[,] matrix)
    {
        return SerializeMatrix(matrix, color => ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2")
            + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2"));
    }

    public static string SerializeIntMatrix(int[,] matrix)
    {
        return SerializeMatrix(matrix, value => value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// "width;height;" then the cells, column by column, separated by commas.
    /// </summary>
    private static string SerializeMatrix<T>(T[,] matrix, Func<T, string> format)
    {
        var builder = new StringBuilder();
        builder.Append(matrix.GetLength(0).ToString(CultureInfo.InvariantCulture));
        builder.Append(';');
        builder.Append(matrix.GetLength(1).ToString(CultureInfo.InvariantCulture));
        builder.Append(';');
        for (var x = 0; x < matrix.GetLength(0); x++)
        {
            for (var y = 0; y < matrix.GetLength(1); y++)
            {
                if (x > 0 || y > 0)
                {
                    builder.Append(',');
                }
                builder.Append(format(matrix[x, y]));
            }
        }
        return builder.ToString();
    }

    private static int ToByte(float value)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
    }
}
