// Replacement for the SimpleJSON library (no registry serves it): the base JSON node with SimpleJSON's
// rules. A missing key or index reads as a node that equals null and converts to "" / 0 / false;
// nodes convert implicitly to and from string, int, long, float, double and bool; ToString gives
// compact JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }

        /// <summary>
        /// Any key or index read on a string, number, bool or null node gives a lazy node equal to
        /// null here; SimpleJSON's base indexers return null, so a chained read like n["a"]["b"]
        /// throws there but not here.
        /// </summary>
        public virtual JSONNode this[int index] { get => new JSONLazy(); set { } }
        public virtual JSONNode this[string key] { get => new JSONLazy(); set { } }
        public virtual string Value { get => ""; set { } }
        public virtual int Count => 0;

        public bool IsArray => Tag == JSONNodeType.Array;
        public bool IsObject => Tag == JSONNodeType.Object;
        public bool IsNull => Tag == JSONNodeType.NullValue || Tag == JSONNodeType.None;

        public virtual double AsDouble =>
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0;
        public float AsFloat => (float)AsDouble;
        public int AsInt => (int)AsDouble;
        /// <summary>
        /// For a string node whose text is not a whole number, this falls back to AsDouble, so
        /// "1.5" gives 1; SimpleJSON's base AsLong gives 0 there.
        /// </summary>
        public virtual long AsLong =>
            long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : (long)AsDouble;
        public virtual bool AsBool => bool.TryParse(Value, out bool b) ? b : !string.IsNullOrEmpty(Value);
        public virtual JSONArray AsArray => this as JSONArray;
        public virtual JSONObject AsObject => this as JSONObject;

        public virtual IEnumerable<string> Keys => Enumerable.Empty<string>();
        public virtual IEnumerable<JSONNode> Children => Enumerable.Empty<JSONNode>();
        public IEnumerable<KeyValuePair<string, JSONNode>> Linq => Pairs;
        protected virtual IEnumerable<KeyValuePair<string, JSONNode>> Pairs =>
            Enumerable.Empty<KeyValuePair<string, JSONNode>>();
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => Pairs.GetEnumerator();

        public virtual bool HasKey(string key) => false;
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) => Add(null, item);
        public virtual JSONNode Remove(string key) => null;
        public virtual JSONNode Remove(int index) => null;

        internal abstract void WriteTo(StringBuilder sb);

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        public static JSONNode Parse(string text) => JSON.Parse(text);

        protected virtual bool ValueEquals(object other) => false;

        public override bool Equals(object obj) => ReferenceEquals(this, obj) || ValueEquals(obj);
        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNullLike(object o) => o is null || (o is JSONNode n && n.IsNull);

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = IsNullLike(a), bNull = IsNullLike(b);
            if (aNull || bNull) return aNull && bNull;
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);

        public static implicit operator JSONNode(string s) => s is null ? new JSONNull() : new JSONString(s);
        /// <summary>
        /// Only a C# null gives null here: a missing key reads "" and a JSON null reads "null",
        /// whereas SimpleJSON tests with its own == operator and gives null for both.
        /// </summary>
        public static implicit operator string(JSONNode n) => n?.Value;
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator int(JSONNode n) => n is null ? 0 : n.AsInt;
        public static implicit operator JSONNode(long n) => new JSONNumber(n);
        public static implicit operator long(JSONNode n) => n is null ? 0 : n.AsLong;
        public static implicit operator JSONNode(float n) => new JSONNumber(n);
        public static implicit operator float(JSONNode n) => n is null ? 0 : n.AsFloat;
        public static implicit operator JSONNode(double n) => new JSONNumber(n);
        public static implicit operator double(JSONNode n) => n is null ? 0 : n.AsDouble;
        public static implicit operator JSONNode(bool b) => new JSONBool(b);
        public static implicit operator bool(JSONNode n) => n is not null && n.AsBool;
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> pair) => pair.Value;

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public static class JSON
    {
        /// <summary>
        /// Empty text parses to a null node; text that is not JSON reads as a string node holding it.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new JSONLazy();
            try
            {
                var parser = new JSONParser(text);
                JSONNode node = parser.ParseValue();
                parser.SkipSpace();
                if (!parser.AtEnd) throw new FormatException();
                return node;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                return new JSONString(text.Trim());
            }
        }
    }

    internal class JSONParser
    {
        private readonly string text;
        private int pos;

        public JSONParser(string text) => this.text = text;

        public bool AtEnd => pos >= text.Length;

        public void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        private void Expect(string word)
        {
            if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0) throw new FormatException();
            pos += word.Length;
        }

        public JSONNode ParseValue()
        {
            SkipSpace();
            switch (text[pos])
            {
                case '{':
                    var obj = new JSONObject();
                    pos++;
                    SkipSpace();
                    if (text[pos] == '}') { pos++; return obj; }
                    while (true)
                    {
                        SkipSpace();
                        if (text[pos] != '"') throw new FormatException();
                        string key = ParseString();
                        SkipSpace();
                        Expect(":");
                        obj[key] = ParseValue();
                        SkipSpace();
                        if (text[pos] == ',') { pos++; continue; }
                        Expect("}");
                        return obj;
                    }
                case '[':
                    var arr = new JSONArray();
                    pos++;
                    SkipSpace();
                    if (text[pos] == ']') { pos++; return arr; }
                    while (true)
                    {
                        arr.Add(ParseValue());
                        SkipSpace();
                        if (text[pos] == ',') { pos++; continue; }
                        Expect("]");
                        return arr;
                    }
                case '"':
                    return new JSONString(ParseString());
                case 't':
                    Expect("true");
                    return new JSONBool(true);
                case 'f':
                    Expect("false");
                    return new JSONBool(false);
                case 'n':
                    Expect("null");
                    return new JSONNull();
                default:
                    int start = pos;
                    while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0) pos++;
                    return new JSONNumber(double.Parse(text.AsSpan(start, pos - start), NumberStyles.Float,
                        CultureInfo.InvariantCulture));
            }
        }

        private string ParseString()
        {
            pos++;
            var sb = new StringBuilder();
            while (true)
            {
                char c = text[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                c = text[pos++];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(text.AsSpan(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }
        }
    }
}
