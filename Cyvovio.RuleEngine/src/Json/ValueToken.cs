using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Jsonata.Net.Native.Json;
using Newtonsoft.Json;

namespace Cyvovio.Json
{
    /// <summary>
    /// A value that a selector gave, with its kind. Value holds a long, double, string, bool, the
    /// JArray or JObject, the Exception of a failed selection, or null (Null and Undefined).
    /// </summary>
    public class ValueToken
    {
        private ValueToken(ValueTokenType type, object value)
        {
            Type = type;
            Value = value;
        }

        public ValueToken(JToken token) : this(TypeOf(token), token is JValue value ? value.Value : token)
        {
        }

        public ValueToken(IEnumerable<string> values) : this(ValueTokenType.Array, ToArray(values))
        {
        }

        public ValueToken(double value) : this(ValueTokenType.Float, value)
        {
        }

        public ValueToken(float value) : this(ValueTokenType.Float, double.Parse(value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture))
        {
        }

        public ValueToken(decimal value) : this(ValueTokenType.Float, (double)value)
        {
        }

        public ValueToken(long value) : this(ValueTokenType.Integer, value)
        {
        }

        public ValueToken(int value) : this(ValueTokenType.Integer, (long)value)
        {
        }

        public ValueToken(string value) : this(value is null ? ValueTokenType.Null : ValueTokenType.String, value)
        {
        }

        public ValueToken(char value) : this(ValueTokenType.String, value.ToString())
        {
        }

        public ValueToken(bool value) : this(ValueTokenType.Boolean, value)
        {
        }

        /// <summary>
        /// A selection that failed; ValueAsString gives the exception's message.
        /// </summary>
        public ValueToken(Exception exception) : this(ValueTokenType.ExpectedValueException, exception)
        {
        }

        public static ValueToken CreateNull() => new ValueToken(ValueTokenType.Null, null);

        public ValueTokenType Type { get; }

        [JsonIgnore]
        public object Value { get; }

        /// <summary>
        /// Strings as they are, numbers and booleans as in JSON, lists and objects as flat JSON,
        /// null as "null", Undefined as an empty string.
        /// </summary>
        public string ValueAsString => Value switch
        {
            null => Type == ValueTokenType.Null ? "null" : string.Empty,
            string s => s,
            bool b => b ? "true" : "false",
            long l => l.ToString(CultureInfo.InvariantCulture),
            double d => d.ToString(CultureInfo.InvariantCulture),
            JToken token => token.ToFlatString(),
            Exception e => e.Message,
            _ => Value.ToString()
        };

        public override string ToString() => ValueAsString;

        /// <summary>
        /// Converts to T (string, a whole or floating number type, bool, nullable or not). Null
        /// gives default with success; numbers and booleans convert to text, numeric text and
        /// "true"/"false" back; a float converts to a whole number only when it has no fraction.
        /// </summary>
        public (T, bool) ToValue<T>()
        {
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

            if (Type == ValueTokenType.Null)
            {
                return (default, true);
            }

            object converted = null;
            if (target == typeof(string))
            {
                converted = Value is string or long or double or bool ? ValueAsString : null;
            }
            else if (target == typeof(long) || target == typeof(int))
            {
                var whole = Value switch
                {
                    long l => l,
                    double d when d == Math.Floor(d) && d >= long.MinValue && d <= long.MaxValue => (long)d,
                    string s when long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) => parsed,
                    _ => (long?)null
                };
                converted = whole is null ? null : target == typeof(long) ? whole.Value : whole is >= int.MinValue and <= int.MaxValue ? (object)(int)whole.Value : null;
            }
            else if (target == typeof(float) || target == typeof(double))
            {
                var number = Value switch
                {
                    long l => l,
                    double d => d,
                    string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed) => parsed,
                    _ => (double?)null
                };
                converted = number is null ? null : target == typeof(float) ? (object)(float)number.Value : number.Value;
            }
            else if (target == typeof(bool))
            {
                converted = Value switch
                {
                    bool b => b,
                    string s when bool.TryParse(s, out var parsed) => parsed,
                    _ => null
                };
            }
            else if (Value is T value)
            {
                return (value, true);
            }

            return converted is null ? (default, false) : ((T)converted, true);
        }

        /// <summary>
        /// A list as its items' text, a single value as a list of one, Null and Undefined as an
        /// empty list; an object or a failed selection can not be a list.
        /// </summary>
        public (bool, List<string>) AsListOfStrings()
        {
            switch (Type)
            {
                case ValueTokenType.Array:
                    return (true, ((JArray)Value).ChildrenTokens.Select(child => new ValueToken(child).ValueAsString).ToList());
                case ValueTokenType.Null:
                case ValueTokenType.Undefined:
                    return (true, new List<string>());
                case ValueTokenType.String:
                case ValueTokenType.Integer:
                case ValueTokenType.Float:
                case ValueTokenType.Boolean:
                    return (true, new List<string> { ValueAsString });
                default:
                    return (false, new List<string>());
            }
        }

        private static ValueTokenType TypeOf(JToken token) => token?.Type switch
        {
            JTokenType.Null => ValueTokenType.Null,
            JTokenType.String => ValueTokenType.String,
            JTokenType.Integer => ValueTokenType.Integer,
            JTokenType.Float => ValueTokenType.Float,
            JTokenType.Boolean => ValueTokenType.Boolean,
            JTokenType.Array => ValueTokenType.Array,
            JTokenType.Object => ValueTokenType.Object,
            _ => ValueTokenType.Undefined
        };

        private static JArray ToArray(IEnumerable<string> values)
        {
            var array = new JArray();
            foreach (var value in values)
            {
                array.Add(new JValue(value));
            }

            return array;
        }
    }
}
