using Jsonata.Net.Native.Json;

namespace Cyvovio.Json
{
    public static class JTokenExtensions
    {
        /// <summary>
        /// The value at the JSONata <paramref name="path"/> (for example "parent.id") as T;
        /// default when there is none or it does not convert.
        /// </summary>
        public static T GetValue<T>(this JToken token, string path)
        {
            var (value, success) = new ValueToken(new JsonataEngine().Evaluate(path, token)).ToValue<T>();
            return success ? value : default;
        }

        /// <summary>
        /// The token as text to put into a query or message: strings without quotes, other values
        /// as JSON, nothing as an empty string.
        /// </summary>
        public static string GetAsString(this JToken token) => new ValueToken(token).ValueAsString;
    }
}
