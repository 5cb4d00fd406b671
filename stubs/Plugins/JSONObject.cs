// Stand-in for the JSONObject plug-in (a JSON tree class): the members the scripts use, with the
// parsing and writing handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject : IEnumerable<JSONObject>
{
    private JsonValueKind kind = JsonValueKind.Object;
    private string number;

    // The values of an object or array; keys holds an object's field names in the same order.
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public long i;
    public bool b;

    // An empty object.
    public JSONObject()
    {
    }

    public JSONObject(string json)
    {
        // Malformed text makes JsonDocument.Parse throw a JsonException that reaches the caller;
        // the plug-in parses with its own code and never raises that exception type.
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            Read(document.RootElement);
        }
    }

    private JSONObject(JsonElement element)
    {
        Read(element);
    }

    private void Read(JsonElement element)
    {
        kind = element.ValueKind;
        list = null;
        keys = null;
        switch (kind)
        {
            case JsonValueKind.Object:
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    list.Add(new JSONObject(property.Value));
                }
                break;
            case JsonValueKind.Array:
                list = new List<JSONObject>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(new JSONObject(item));
                }
                break;
            case JsonValueKind.String:
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                number = element.GetRawText();
                double value = element.GetDouble();
                n = (float)value;
                long whole;
                i = element.TryGetInt64(out whole) ? whole : (long)value;
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                b = kind == JsonValueKind.True;
                break;
        }
    }

    // The value of an object's field, or null when there is no such field.
    public JSONObject GetField(string name)
    {
        int index = keys == null ? -1 : keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public void AddField(string name, string value)
    {
        JSONObject field = new JSONObject();
        field.kind = JsonValueKind.String;
        field.list = null;
        field.keys = null;
        field.str = value;
        keys.Add(name);
        list.Add(field);
    }

    public IEnumerator<JSONObject> GetEnumerator()
    {
        return list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override string ToString()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private void Write(Utf8JsonWriter writer)
    {
        switch (kind)
        {
            case JsonValueKind.Object:
                writer.WriteStartObject();
                for (int index = 0; index < list.Count; index++)
                {
                    writer.WritePropertyName(keys[index]);
                    list[index].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case JsonValueKind.Array:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                {
                    item.Write(writer);
                }
                writer.WriteEndArray();
                break;
            case JsonValueKind.String:
                writer.WriteStringValue(str);
                break;
            case JsonValueKind.Number:
                // Writes the number's text exactly as it was parsed, so a later change to n or i
                // does not show up in ToString; the plug-in builds its output from those fields
                // instead.
                writer.WriteRawValue(number);
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                writer.WriteBooleanValue(b);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }
}
