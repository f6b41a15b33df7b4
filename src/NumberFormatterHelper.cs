using System.Globalization;

public static class NumberFormatterHelper
{
    /// <summary>
    /// Whole number with thousands separators, the same in every language: 12345 gives "12,345".
    /// </summary>
    public static string Format(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }
}
