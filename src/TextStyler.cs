/*
 * Converts a light markup in UI text into rich-text tags. `Process` runs fixed passes in order: ">
 * " title lines, "- " list lines, bracketed sprite names, then bracketed positive, negative and
 * plain numbers. Each pass rewrites the whole string and hands it to the next. The indent and
 * line-height arguments are pasted verbatim into the generated tags.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class TextStyler
{
    private static Dictionary<string, int> sprites = new Dictionary<string, int>() {
        { "lmb", 1 },
        { "rmb", 9 },
        { "rarrow", 5 },
        { "larrow", 3 },
        { "highenergy", 12 },
        { "mediumenergy", 14 },
        { "lowenergy", 13 },
        { "money", 18 },
        { "road", 26 },
        { "population", 25 },
        { "star", 10 },
        { "airpollution", 22 },
        { "groundpollution", 23 },
        { "waterpollution", 24 },
        { "wind", 30 },
        { "phone", 19 },
        { "internet", 17 },
        { "redcircle", 8 },
        { "greencircle", 7 },
        { "bluecircle", 6 },
        { "output", 4 },
        { "input", 2 },
        { "bus", 11 },
        { "happiness", 31 },
    };

    /// <summary>
    /// Null or empty input is returned unchanged.
    /// </summary>
    public static string Process(string input, string indent = "20", string lineh = "25")
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        input = ProcessTitles(input, lineh);
        input = ProcessList(input, indent, lineh);
        input = ProcessSprites(input);
        input = ProcessPositiveNumbers(input);
        input = ProcessNegativeNumbers(input);
        input = ProcessNeutralNumbers(input);

        return input;
    }

    private static string ProcessList(string input, string indent = "20", string lineh = "25")
    {
        // `Multiline` makes ^ and $ match at each line. For example, "- Build" becomes a bullet
        // sprite, "<indent=20>Build</indent>" and a 25 line-height break, and the line's own
        // newline stays after it.
        string pattern = "^- (.*)$";
        string replacement = "<color=white><sprite=0></color>" + "<indent=" + indent + ">$1</indent>" + "<line-height=" + lineh + ">\n</line-height>";
        return Regex.Replace(input, pattern, replacement, RegexOptions.Multiline);
    }

    private static string ProcessNegativeNumbers(string input)
    {
        // For example, "[-12]" becomes a bold "12" in a fixed colour, dropping the minus sign.
        string pattern = @"\[\-([0-9]+)\]";

        string replacement = "<color=#CC4545><b>$1</b></color>";

        return Regex.Replace(input, pattern, replacement, RegexOptions.Multiline);
    }

    private static string ProcessNeutralNumbers(string input)
    {
        // Matches numbers followed by an optional % enclosing it in brackets
        string pattern = @"\[([0-9]+)([%]?)\]";

        string replacement = "<color=#5D8BBA><b>$1$2</b></color>";

        return Regex.Replace(input, pattern, replacement, RegexOptions.Multiline);
    }

    private static string ProcessPositiveNumbers(string input)
    {
        // Matches numbers enclosing it in brackets and with a + prefix
        string pattern = @"\[\+([0-9]+)\]";

        string replacement = "<color=#4A9146><b>$1</b></color>";

        return Regex.Replace(input, pattern, replacement, RegexOptions.Multiline);
    }

    private static string ProcessSprites(string input)
    {
        foreach (var s in sprites)
        {
            // The pattern is a literal substring, not a regex, and every occurrence is replaced;
            // for example, "[money]" becomes sprite 18.
            var pattern = "[" + s.Key + "]";
            if (input.Contains(pattern))
            {
                input = input.Replace(pattern, "<color=white><sprite=" + s.Value + "></color>");
            }
        }

        return input;
    }

    private static string ProcessTitles(string input, string lineh = "25")
    {
        // For example, "> Goals" becomes a bold "Goals" followed by a line-height break.
        string pattern = "^> (.*)$";
        string replacement = "<color=#111111><b>$1</b></color>" + "<line-height=" + lineh + ">\n</line-height>";
        return Regex.Replace(input, pattern, replacement, RegexOptions.Multiline);
    }
}
