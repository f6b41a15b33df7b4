public static class StringExtensions
{
    /// <summary>
    /// Replaces only the first occurrence of search; the text comes back unchanged when search is
    /// not found or empty.
    /// </summary>
    public static string ReplaceFirst(this string text, string search, string replace)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(search))
        {
            return text;
        }

        var index = text.IndexOf(search, System.StringComparison.Ordinal);
        if (index < 0)
        {
            return text;
        }

        return text.Substring(0, index) + replace + text.Substring(index + search.Length);
    }
}
