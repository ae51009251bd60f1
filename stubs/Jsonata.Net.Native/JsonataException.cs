// Stand-in for Jsonata.Net.Native's JsonataException (not the real thing): a query that jsonata
// can not parse or evaluate.
namespace Jsonata.Net.Native
{
    public class JsonataException : Exception
    {
        /// <summary>
        /// <paramref name="code"/> is jsonata's error code, for example S0202 for a syntax error.
        /// </summary>
        internal JsonataException(string code, string message) : base($"{code}: {message}")
        {
        }
    }
}
