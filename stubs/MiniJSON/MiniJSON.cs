// Stand-in for MiniJSON (MiniJSON, MiniJsonExtensions): JSON to Hashtable/ArrayList and back through System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
    // Objects become Hashtable, arrays ArrayList, numbers double; invalid text gives null.
    public static object jsonDecode(string json)
    {
        try
        {
            using (var doc = JsonDocument.Parse(json))
                return Read(doc.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static string jsonEncode(object json)
    {
        var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            Write(writer, json);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    private static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var table = new Hashtable();
                foreach (var p in e.EnumerateObject())
                    table[p.Name] = Read(p.Value);
                return table;
            case JsonValueKind.Array:
                var list = new ArrayList();
                foreach (var item in e.EnumerateArray())
                    list.Add(Read(item));
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return e.GetBoolean();
            default:
                return null;
        }
    }

    private static void Write(Utf8JsonWriter w, object o)
    {
        if (o == null)
            w.WriteNullValue();
        else if (o is string s)
            w.WriteStringValue(s);
        else if (o is bool b)
            w.WriteBooleanValue(b);
        else if (o is IDictionary dict)
        {
            w.WriteStartObject();
            foreach (DictionaryEntry entry in dict)
            {
                w.WritePropertyName(entry.Key.ToString());
                Write(w, entry.Value);
            }
            w.WriteEndObject();
        }
        else if (o is IList list)
        {
            w.WriteStartArray();
            foreach (var item in list)
                Write(w, item);
            w.WriteEndArray();
        }
        else
            // Numbers: the shortest text that reads back the same.
            w.WriteRawValue(Convert.ToString(o, CultureInfo.InvariantCulture));
    }
}

public static class MiniJsonExtensions
{
    public static string toJson(this Hashtable obj)
    {
        return MiniJSON.jsonEncode(obj);
    }
}
