// Stand-in for the rest of SimpleJSON that src/SimpleJSON leaves out: JSON nodes with only the
// members the scripts call. Parsing is handed to System.Text.Json; writing is plain JSON text.
// Written from the game's calls, not from the library's source.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual int Count => 0;
        public virtual JSONNode this[int aIndex] => null;
        public JSONObject AsObject => this as JSONObject;
        public virtual string Value => "";
        /// <summary>
        /// A string that is neither "true" nor "false" gives false in this stub, unlike SimpleJSON,
        /// which treats any non-empty Value as true.
        /// </summary>
        public virtual bool AsBool => bool.TryParse(Value, out bool b) && b;

        /// <summary>An entry with no key gets its position as key.</summary>
        public void Add(JSONNode aItem) => Add(null, aItem);
        public virtual void Add(string aKey, JSONNode aItem) { }

        public static implicit operator JSONNode(string s) => new JSONString(s);
        public static implicit operator JSONNode(bool b) => new JSONBool(b);
        public static implicit operator string(JSONNode d) => d is object ? d.Value : null;
        public static implicit operator bool(JSONNode d) => d is object && d.AsBool;

        public static JSONNode Parse(string aJSON)
        {
            using (var document = JsonDocument.Parse(aJSON)) return From(document.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (var p in e.EnumerateObject()) obj.Add(p.Name, From(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (var item in e.EnumerateArray()) array.Add(From(item));
                    return array;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                case JsonValueKind.Number: return new JSONNumber(e.GetRawText());
                default: return new JSONNull();
            }
        }

        internal abstract void WriteTo(StringBuilder sb);
        public override string ToString() { var sb = new StringBuilder(); WriteTo(sb); return sb.ToString(); }
        internal static string Quote(string s) => JsonSerializer.Serialize(s);
    }

    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> _items = new List<KeyValuePair<string, JSONNode>>();
        public override int Count => _items.Count;
        public override JSONNode this[int aIndex] => aIndex >= 0 && aIndex < _items.Count ? _items[aIndex].Value : null;
        /// <summary>
        /// A repeated key is kept as a second entry here, while SimpleJSON's JSONObject replaces
        /// the earlier value and gives a key-less entry a random GUID as its key.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem) => _items.Add(new KeyValuePair<string, JSONNode>(aKey ?? _items.Count.ToString(), aItem));
        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{').AppendJoin(",", _items.Select(p => Quote(p.Key) + ":" + p.Value.ToString())).Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> _items = new List<JSONNode>();
        public override int Count => _items.Count;
        public override JSONNode this[int aIndex] => aIndex >= 0 && aIndex < _items.Count ? _items[aIndex] : null;
        public override void Add(string aKey, JSONNode aItem) => _items.Add(aItem);
        internal override void WriteTo(StringBuilder sb) => sb.Append('[').AppendJoin(",", _items).Append(']');
    }

    public class JSONString : JSONNode
    {
        readonly string _data;
        public JSONString(string aData) { _data = aData; }
        public override string Value => _data;
        internal override void WriteTo(StringBuilder sb) => sb.Append(Quote(_data));
    }

    public class JSONBool : JSONNode
    {
        readonly bool _data;
        public JSONBool(bool aData) { _data = aData; }
        public override string Value => _data ? "true" : "false";
        public override bool AsBool => _data;
        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONNumber : JSONNode
    {
        readonly string _text;
        public JSONNumber(string aText) { _text = aText; }
        public override string Value => _text;
        public override bool AsBool => double.TryParse(_text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && d != 0;
        internal override void WriteTo(StringBuilder sb) => sb.Append(_text);
    }

    public class JSONNull : JSONNode
    {
        /// <summary>
        /// Null in this stub; SimpleJSON's JSONNull gives the text "null".
        /// </summary>
        public override string Value => null;
        internal override void WriteTo(StringBuilder sb) => sb.Append("null");
    }
}
