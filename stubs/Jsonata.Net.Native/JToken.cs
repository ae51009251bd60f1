// Stand-in for the JSON tree of the Jsonata.Net.Native package (not the real thing): the members
// this project calls, built on System.Text.Json for reading and writing JSON text.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Jsonata.Net.Native.Json
{
    public enum JTokenType
    {
        Array,
        Boolean,
        Float,
        Integer,
        Null,
        Object,
        String,
        Undefined
    }

    public abstract class JToken
    {
        protected JToken(JTokenType type)
        {
            Type = type;
        }

        public JTokenType Type { get; }

        /// <summary>
        /// Reads JSON text; a whole number becomes an Integer, any other number a Float.
        /// </summary>
        public static JToken Parse(string json)
        {
            using var document = JsonDocument.Parse(json);
            return FromElement(document.RootElement);
        }

        public string ToFlatString() => Write(false);

        public string ToIndentedString() => Write(true);

        public override string ToString() => ToFlatString();

        public static explicit operator int(JToken token)
        {
            if (token is JValue { Value: long or double } value)
            {
                return Convert.ToInt32(value.Value, CultureInfo.InvariantCulture);
            }

            throw new ArgumentException($"Can not convert {token.Type} to int.");
        }

        private static JToken FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var jObject = new JObject();
                    foreach (var property in element.EnumerateObject())
                    {
                        jObject.Properties[property.Name] = FromElement(property.Value);
                    }
                    return jObject;
                case JsonValueKind.Array:
                    var jArray = new JArray();
                    foreach (var child in element.EnumerateArray())
                    {
                        jArray.Add(FromElement(child));
                    }
                    return jArray;
                case JsonValueKind.String:
                    return new JValue(element.GetString());
                case JsonValueKind.Number:
                    return element.TryGetInt64(out var integer) ? new JValue(integer) : new JValue(element.GetDouble());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JValue(element.GetBoolean());
                default:
                    return JValue.CreateNull();
            }
        }

        private string Write(bool indented)
        {
            if (Type == JTokenType.Undefined)
            {
                return "undefined";
            }

            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = indented, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteTo(writer);
            }

            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        internal abstract void WriteTo(Utf8JsonWriter writer);
    }

    public class JArray : JToken
    {
        public JArray() : base(JTokenType.Array)
        {
        }

        public List<JToken> ChildrenTokens { get; } = new List<JToken>();

        public int Count => ChildrenTokens.Count;

        public void Add(JToken token) => ChildrenTokens.Add(token);

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (var child in ChildrenTokens)
            {
                child.WriteTo(writer);
            }
            writer.WriteEndArray();
        }
    }

    public class JObject : JToken
    {
        internal JObject() : base(JTokenType.Object)
        {
        }

        public Dictionary<string, JToken> Properties { get; } = new Dictionary<string, JToken>();

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (var (name, value) in Properties)
            {
                if (value.Type == JTokenType.Undefined)
                {
                    continue;
                }
                writer.WritePropertyName(name);
                value.WriteTo(writer);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// A plain value: Value holds a long (Integer), double (Float), string, bool, or null (Null and
    /// Undefined).
    /// </summary>
    public class JValue : JToken
    {
        private JValue(JTokenType type, object value) : base(type)
        {
            Value = value;
        }

        public JValue(string value) : this(value is null ? JTokenType.Null : JTokenType.String, value)
        {
        }

        internal JValue(long value) : this(JTokenType.Integer, value)
        {
        }

        internal JValue(double value) : this(JTokenType.Float, value)
        {
        }

        internal JValue(bool value) : this(JTokenType.Boolean, value)
        {
        }

        public object Value { get; }

        internal static JValue CreateNull() => new JValue(JTokenType.Null, null);

        internal static JValue CreateUndefined() => new JValue(JTokenType.Undefined, null);

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            switch (Value)
            {
                case string s: writer.WriteStringValue(s); break;
                case long l: writer.WriteNumberValue(l); break;
                case double d when double.IsFinite(d): writer.WriteNumberValue(d); break;
                case bool b: writer.WriteBooleanValue(b); break;
                default: writer.WriteNullValue(); break;
            }
        }
    }
}
