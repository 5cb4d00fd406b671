// A working replacement for the game server's client API, own code.
// SFSObject / SFSArray keep each value's type (bool, int, long, double, utf string, SFSObject,
// SFSArray). A Get of another type than stored throws InvalidCastException; a Get of a missing
// key (or a null value) gives the type's default.
// ToJson gives plain JSON; ToBinary / NewFromBinaryData round-trip the types through a typed
// JSON text in UTF-8, where every value is a pair [type, value]:
//   {"a":["int",5],"b":["utf","x"],"c":["obj",{"d":["double",1.5]}],"e":["arr",[["long",7]]]}
// Type names: null, bool, int, long, double, utf, obj, arr.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// The SmartFox interface also has getters and putters for bytes, shorts, floats, typed arrays
    /// and byte arrays. This stub covers only bool, int, long, double, utf string, object and
    /// array.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string[] GetKeys();
        int Size();
        void PutBool(string key, bool val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);
        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        string ToJson();
        byte[] ToBinary();
    }

    /// <summary>
    /// SmartFox's SFSArray has an adder for each value type, such as AddBool, AddLong and
    /// AddDouble. Here only ints, strings and objects can be added, and other types get in only
    /// through AddRaw or decoding.
    /// </summary>
    public interface ISFSArray
    {
        int Size();
        void AddInt(int val);
        void AddUtfString(string val);
        void AddSFSObject(ISFSObject val);
        object GetElementAt(int index);
        bool GetBool(int index);
        int GetInt(int index);
        long GetLong(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);
        string ToJson();
        byte[] ToBinary();
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        /// <summary>
        /// This takes a plain byte array of UTF-8 typed JSON, while SmartFox's method reads its own
        /// binary format from a ByteArray. Bytes in that binary format fail to parse here and throw
        /// a JsonException.
        /// </summary>
        public static SFSObject NewFromBinaryData(byte[] bytes)
        {
            using (JsonDocument doc = JsonDocument.Parse(bytes))
            {
                return DataCodec.ReadObject(doc.RootElement);
            }
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);
        public string[] GetKeys() => new List<string>(data.Keys).ToArray();
        public int Size() => data.Count;

        // The stored value itself (int, long, ... SFSObject, SFSArray or null), for the variables.
        internal object GetRaw(string key) => data.TryGetValue(key, out object v) ? v : null;
        internal void PutRaw(string key, object val) => data[key] = val;

        public void PutBool(string key, bool val) => data[key] = val;
        public void PutInt(string key, int val) => data[key] = val;
        public void PutLong(string key, long val) => data[key] = val;
        public void PutDouble(string key, double val) => data[key] = val;
        public void PutUtfString(string key, string val) => data[key] = val;
        public void PutSFSObject(string key, ISFSObject val) => data[key] = val;
        public void PutSFSArray(string key, ISFSArray val) => data[key] = val;

        public bool GetBool(string key) => Get<bool>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
        public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);

        private T Get<T>(string key)
        {
            return DataCodec.Cast<T>(GetRaw(key), "key '" + key + "'");
        }

        public string ToJson() => DataCodec.Json(this, false);
        public byte[] ToBinary() => Encoding.UTF8.GetBytes(DataCodec.Json(this, true));

        internal IEnumerable<KeyValuePair<string, object>> Entries => data;
    }

    public class SFSArray : ISFSArray
    {
        private readonly List<object> data = new List<object>();

        public int Size() => data.Count;
        internal void AddRaw(object val) => data.Add(val);

        public void AddInt(int val) => data.Add(val);
        public void AddUtfString(string val) => data.Add(val);
        public void AddSFSObject(ISFSObject val) => data.Add(val);

        public object GetElementAt(int index) => data[index];
        public bool GetBool(int index) => Get<bool>(index);
        public int GetInt(int index) => Get<int>(index);
        public long GetLong(int index) => Get<long>(index);
        public double GetDouble(int index) => Get<double>(index);
        public string GetUtfString(int index) => Get<string>(index);
        public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index);
        public ISFSArray GetSFSArray(int index) => Get<ISFSArray>(index);

        private T Get<T>(int index)
        {
            return DataCodec.Cast<T>(data[index], "index " + index);
        }

        public string ToJson() => DataCodec.Json(this, false);
        public byte[] ToBinary() => Encoding.UTF8.GetBytes(DataCodec.Json(this, true));

        internal IEnumerable<object> Items => data;
    }

    // Plain and typed JSON writing, typed JSON reading, and the checked casts.
    internal static class DataCodec
    {
        public static string TypeName(object v)
        {
            switch (v)
            {
                case null: return "null";
                case bool _: return "bool";
                case int _: return "int";
                case long _: return "long";
                case double _: return "double";
                case string _: return "utf";
                case SFSObject _: return "obj";
                case SFSArray _: return "arr";
                default: throw new InvalidDataException("Unsupported value type " + v.GetType());
            }
        }

        public static T Cast<T>(object v, string where)
        {
            if (v == null)
            {
                return default(T);
            }
            if (v is T t)
            {
                return t;
            }
            throw new InvalidCastException(where + " holds " + TypeName(v) + ", not " + typeof(T).Name);
        }

        public static string Json(object root, bool typed)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
                {
                    WriteBody(w, root, typed);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter w, object v, bool typed)
        {
            if (!typed)
            {
                WriteBody(w, v, false);
                return;
            }
            w.WriteStartArray();
            w.WriteStringValue(TypeName(v));
            WriteBody(w, v, true);
            w.WriteEndArray();
        }

        private static void WriteBody(Utf8JsonWriter w, object v, bool typed)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case bool b: w.WriteBooleanValue(b); break;
                case int i: w.WriteNumberValue(i); break;
                case long l: w.WriteNumberValue(l); break;
                case double d: w.WriteNumberValue(d); break;
                case string s: w.WriteStringValue(s); break;
                case SFSObject o:
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> e in o.Entries)
                    {
                        w.WritePropertyName(e.Key);
                        Write(w, e.Value, typed);
                    }
                    w.WriteEndObject();
                    break;
                case SFSArray a:
                    w.WriteStartArray();
                    foreach (object item in a.Items)
                    {
                        Write(w, item, typed);
                    }
                    w.WriteEndArray();
                    break;
                default: throw new InvalidDataException("Unsupported value type " + v.GetType());
            }
        }

        public static SFSObject ReadObject(JsonElement e)
        {
            SFSObject o = new SFSObject();
            foreach (JsonProperty p in e.EnumerateObject())
            {
                o.PutRaw(p.Name, ReadValue(p.Value));
            }
            return o;
        }

        public static SFSArray ReadArray(JsonElement e)
        {
            SFSArray a = new SFSArray();
            foreach (JsonElement item in e.EnumerateArray())
            {
                a.AddRaw(ReadValue(item));
            }
            return a;
        }

        // One [type, value] pair.
        private static object ReadValue(JsonElement pair)
        {
            if (pair.ValueKind != JsonValueKind.Array || pair.GetArrayLength() != 2)
            {
                throw new InvalidDataException("Expected a [type, value] pair, got " + pair);
            }
            string type = pair[0].GetString();
            JsonElement v = pair[1];
            switch (type)
            {
                case "null": return null;
                case "bool": return v.GetBoolean();
                case "int": return v.GetInt32();
                case "long": return v.GetInt64();
                case "double": return v.GetDouble();
                case "utf": return v.GetString();
                case "obj": return ReadObject(v);
                case "arr": return ReadArray(v);
                default: throw new InvalidDataException("Unknown value type '" + type + "'");
            }
        }
    }
}
