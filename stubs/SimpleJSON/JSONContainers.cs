// Replacement for SimpleJSON's JSONObject and JSONArray (no registry serves SimpleJSON): keyed and
// indexed containers; setting a key or an index past the end adds.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNodeType Tag => JSONNodeType.Object;
        public override int Count => items.Count;
        public override IEnumerable<string> Keys => items.Select(p => p.Key).ToList();
        public override IEnumerable<JSONNode> Children => items.Select(p => p.Value).ToList();
        protected override IEnumerable<KeyValuePair<string, JSONNode>> Pairs => items.ToList();

        private int IndexOf(string key) => items.FindIndex(p => p.Key == key);

        public override JSONNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                // A missing key gives a JSONLazy that drops anything assigned through it, so
                // obj["a"]["b"] = 1 adds nothing here, whereas SimpleJSON's lazy node would create
                // "a" in this object.
                return i < 0 ? new JSONLazy() : items[i].Value;
            }
            set => Add(key, value);
        }

        public override JSONNode this[int index]
        {
            // An index out of range reads here as a lazy node equal to null, not as null as in
            // SimpleJSON; writing to such an index adds the value under a new GUID key, where
            // SimpleJSON ignores the write.
            get => index >= 0 && index < items.Count ? items[index].Value : new JSONLazy();
            set
            {
                if (index >= 0 && index < items.Count)
                    items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value ?? new JSONNull());
                else
                    Add(null, value);
            }
        }

        public override bool HasKey(string key) => IndexOf(key) >= 0;

        public override void Add(string key, JSONNode item)
        {
            item ??= new JSONNull();
            key ??= System.Guid.NewGuid().ToString();
            int i = IndexOf(key);
            if (i < 0) items.Add(new KeyValuePair<string, JSONNode>(key, item));
            else items[i] = new KeyValuePair<string, JSONNode>(key, item);
        }

        public override JSONNode Remove(string key)
        {
            int i = IndexOf(key);
            return i < 0 ? null : Remove(i);
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= items.Count) return null;
            JSONNode removed = items[index].Value;
            items.RemoveAt(index);
            return removed;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, items[i].Key);
                sb.Append(':');
                items[i].Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNodeType Tag => JSONNodeType.Array;
        public override int Count => items.Count;
        public override IEnumerable<JSONNode> Children => items.ToList();
        protected override IEnumerable<KeyValuePair<string, JSONNode>> Pairs =>
            items.Select(n => new KeyValuePair<string, JSONNode>(string.Empty, n)).ToList();

        public override JSONNode this[int index]
        {
            get => index >= 0 && index < items.Count ? items[index] : new JSONLazy();
            set
            {
                if (index >= 0 && index < items.Count) items[index] = value ?? new JSONNull();
                else Add(null, value);
            }
        }

        public override JSONNode this[string key]
        {
            get => new JSONLazy();
            set => Add(null, value);
        }

        public override void Add(string key, JSONNode item) => items.Add(item ?? new JSONNull());

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= items.Count) return null;
            JSONNode removed = items[index];
            items.RemoveAt(index);
            return removed;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
