using Jsonata.Net.Native.Json;

namespace Cyvovio.Json
{
    public interface IJsonataEngine
    {
        /// <summary>
        /// Runs the JSONata <paramref name="query"/> on <paramref name="data"/>; a query that can
        /// not be parsed raises Jsonata.Net.Native.JsonataException.
        /// </summary>
        JToken Evaluate(string query, JToken data);
    }
}
