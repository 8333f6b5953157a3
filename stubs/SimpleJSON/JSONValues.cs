// Replacement for SimpleJSON's value nodes (no registry serves SimpleJSON): string, number, bool,
// null, and the node that a missing key or index reads as (equal to null, reads "" / 0 / false).
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private string data;

        public JSONString(string data) => this.data = data;

        public override JSONNodeType Tag => JSONNodeType.String;
        public override string Value { get => data; set => data = value; }

        protected override bool ValueEquals(object other) =>
            other is string s ? data == s : other is JSONString js && data == js.data;

        internal override void WriteTo(StringBuilder sb) => WriteString(sb, data);
    }

    public class JSONNumber : JSONNode
    {
        private double data;

        public JSONNumber(double data) => this.data = data;

        public override JSONNodeType Tag => JSONNodeType.Number;
        public override string Value
        {
            get => data.ToString("R", CultureInfo.InvariantCulture);
            set => data = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        }
        public override double AsDouble => data;
        public override bool AsBool => data != 0;

        protected override bool ValueEquals(object other) => other switch
        {
            JSONNumber n => data == n.data,
            int or long or float or double or short or byte or uint or ulong or decimal =>
                data == Convert.ToDouble(other, CultureInfo.InvariantCulture),
            _ => false,
        };

        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        private bool data;

        public JSONBool(bool data) => this.data = data;

        public override JSONNodeType Tag => JSONNodeType.Boolean;
        public override string Value { get => data ? "true" : "false"; set => data = value == "true"; }
        public override bool AsBool => data;
        public override double AsDouble => data ? 1 : 0;

        protected override bool ValueEquals(object other) =>
            other is bool b ? data == b : other is JSONBool jb && data == jb.data;

        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag => JSONNodeType.NullValue;
        public override string Value => "null";
        public override bool AsBool => false;

        internal override void WriteTo(StringBuilder sb) => sb.Append("null");
    }

    /// <summary>
    /// What a missing key or index reads as; as an array or object it reads empty.
    /// </summary>
    internal class JSONLazy : JSONNode
    {
        public override JSONNodeType Tag => JSONNodeType.None;
        /// <summary>
        /// Both give a new detached container, so items added to it are lost; SimpleJSON's lazy
        /// node instead attaches the new array or object to its parent under the missing key.
        /// </summary>
        public override JSONArray AsArray => new JSONArray();
        public override JSONObject AsObject => new JSONObject();

        internal override void WriteTo(StringBuilder sb) => sb.Append("null");
    }
}
