// Stand-in for MiniJSON: JSON text to Hashtable/ArrayList/string/double/bool/null and back, through System.Text.Json.
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
    /// <summary>
    /// Parses JSON text; null when the text is not valid JSON.
    /// </summary>
    public static object jsonDecode(string json)
    {
        if (json == null)
            return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return ToObject(doc.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes dictionaries as objects, lists as arrays, and strings, numbers, bools and null.
    /// </summary>
    public static string jsonEncode(object json)
    {
        return JsonSerializer.Serialize(json);
    }

    private static object ToObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                    table[p.Name] = ToObject(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(ToObject(item));
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
