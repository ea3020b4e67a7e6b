// Stand-in for the easy.JSON coder: JSON text to Hashtable, ArrayList, string, int (whole numbers), double, bool and null, and Hashtable, ArrayList, string, int and null to JSON text; the parsing is System.Text.Json's.
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace easy
{
    public static class JSON
    {
        public static object JsonDecode(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Decode(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Hashtable table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                        table[p.Name] = Decode(p.Value);
                    return table;
                case JsonValueKind.Array:
                    ArrayList list = new ArrayList();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(Decode(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    int i;
                    if (e.TryGetInt32(out i)) return i;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string JsonEncode(object json)
        {
            StringBuilder sb = new StringBuilder();
            Encode(json, sb);
            return sb.ToString();
        }

        static void Encode(object value, StringBuilder sb)
        {
            if (value == null)
                sb.Append("null");
            else if (value is string)
                sb.Append(JsonSerializer.Serialize(value.ToString()));
            else if (value is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Encode(entry.Key.ToString(), sb);
                    sb.Append(':');
                    Encode(entry.Value, sb);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Encode(item, sb);
                }
                sb.Append(']');
            }
            else
                sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
