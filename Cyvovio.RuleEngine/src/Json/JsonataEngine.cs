/*
 * Parses the query anew on every call and evaluates it against the data.
 */
using Jsonata.Net.Native;
using Jsonata.Net.Native.Json;

namespace Cyvovio.Json
{
    public class JsonataEngine : IJsonataEngine
    {
        public JToken Evaluate(string query, JToken data) => new JsonataQuery(query).Eval(data);
    }
}
