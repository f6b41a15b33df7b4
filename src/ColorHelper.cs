using UnityEngine;

public static class ColorHelper
{
    /// <summary>
    /// The colours are evenly spaced stops from value 0 to value 1, blended linearly between
    /// neighbours; value is clamped to 0..1. No colours give transparent black.
    /// </summary>
    public static Color GetColorFromGradient(Color[] colors, float value)
    {
        if (colors == null || colors.Length == 0)
        {
            return new Color(0f, 0f, 0f, 0f);
        }

        if (colors.Length == 1)
        {
            return colors[0];
        }

        var position = Mathf.Clamp01(value) * (colors.Length - 1);
        var index = Mathf.Min(Mathf.FloorToInt(position), colors.Length - 2);
        return Color.Lerp(colors[index], colors[index + 1], position - index);
    }
}
