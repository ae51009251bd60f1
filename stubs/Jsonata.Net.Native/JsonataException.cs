// Stand-in for Jsonata.Net.Native's JsonataException (not the real thing): a query that jsonata
// can not parse or evaluate.
namespace Jsonata.Net.Native
{
    public class JsonataException : Exception
    {
        public JsonataException(string code, string message) : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// jsonata's error code, for example S0202 for a syntax error.
        /// </summary>
        public string Code { get; }
    }
}
