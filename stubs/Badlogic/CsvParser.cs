// Stand-in for the Badlogic CSV parser (Badlogic.Csv.CsvParser): rows of fields, over Microsoft.VisualBasic.FileIO.TextFieldParser.
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace Badlogic.Csv
{
    public static class CsvParser
    {
        /// <summary>Each line's fields, split on the separator; fields may be enclosed in the quote character; nothing is trimmed.</summary>
        public static IEnumerable<IList<string>> Parse(string text, char separator, char quote)
        {
            if (quote != '"') text = SwapQuotes(text, quote);
            using (var parser = new TextFieldParser(new StringReader(text ?? "")))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(separator.ToString());
                parser.HasFieldsEnclosedInQuotes = true;
                parser.TrimWhiteSpace = false;
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    if (fields == null) continue;
                    if (quote != '"') for (int i = 0; i < fields.Length; i++) fields[i] = SwapQuotes(fields[i], quote);
                    yield return fields;
                }
            }
        }

        /// <summary>TextFieldParser only knows '"' as the quote: exchange it with the requested one.</summary>
        private static string SwapQuotes(string s, char quote)
        {
            if (s == null) return null;
            var chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == quote) chars[i] = '"';
                else if (chars[i] == '"') chars[i] = quote;
            }
            return new string(chars);
        }
    }
}
