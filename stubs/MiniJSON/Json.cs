// Stand-in for the MiniJSON library (MiniJSON.Json): JSON text to and from dictionaries, lists and primitives, over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long, other numbers double; null on bad input.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
                    return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>Takes dictionaries (string keys), lists and arrays, strings, numbers, enums (as numbers), bools and null.</summary>
        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    Write(writer, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case char c: w.WriteStringValue(c.ToString()); break;
                // Enums are written as their numeric value here, whereas MiniJSON writes an enum
                // as a string of its name.
                case Enum en: w.WriteNumberValue(System.Convert.ToInt64(en, CultureInfo.InvariantCulture)); break;
                case float f: WriteReal(w, f, f.ToString("R", CultureInfo.InvariantCulture)); break;
                case double d: WriteReal(w, d, d.ToString("R", CultureInfo.InvariantCulture)); break;
                case decimal m: w.WriteNumberValue(m); break;
                case ulong ul: w.WriteNumberValue(ul); break;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
                    w.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in dict)
                    {
                        w.WritePropertyName(System.Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                        Write(w, e.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object item in list) Write(w, item);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteStringValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        private static void WriteReal(Utf8JsonWriter w, double d, string text)
        {
            // NaN and the infinities are written as 0 in this stub, whereas MiniJSON writes the
            // number's own text unchanged.
            if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNumberValue(0);
            else w.WriteRawValue(text.Contains("E") && !text.Contains(".") ? d.ToString("0.0###############E+0", CultureInfo.InvariantCulture) : text, true);
        }
    }
}
