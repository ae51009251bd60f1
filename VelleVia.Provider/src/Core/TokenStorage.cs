using System.Collections.Concurrent;

namespace Cyvovio.Core
{
    /// <summary>
    /// Keeps the tokens of the running session by key (e.g. "DAQSAPI" for the web service), so
    /// clients whose calls take no token read it here.
    /// </summary>
    public static class TokenStorage
    {
        private static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();

        public static void AddToken(string key, string token)
        {
            Tokens[key] = token;
        }

        /// <summary>
        /// Returns an empty string when no token was stored under the key.
        /// </summary>
        public static string GetToken(string key)
        {
            return Tokens.TryGetValue(key, out var token) ? token : string.Empty;
        }
    }
}
