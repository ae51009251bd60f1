using System.Collections.Concurrent;
using System.Threading.Tasks;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Providers;
using Jsonata.Net.Native.Json;
using VelleVia.Provider.Api;

namespace VelleVia.Provider
{
    /// <summary>
    /// Loads lookup tables from the web service with the token kept in TokenStorage. A table that
    /// loaded is kept, so a selector running for every element asks the service once per table and
    /// language.
    /// </summary>
    public class LookupDataProvider : ILookupDataProvider
    {
        private readonly ICyvovioApiProvider _cyvovioApiProvider;
        private readonly ConcurrentDictionary<string, JToken> _tables = new ConcurrentDictionary<string, JToken>();

        public LookupDataProvider(ICyvovioApiProvider cyvovioApiProvider)
        {
            _cyvovioApiProvider = cyvovioApiProvider;
        }

        public async Task<(ResponseMessage, JToken)> GetLookupDataAsync(string lookupTable, LookUpLanguage language = LookUpLanguage.Default)
        {
            var key = $"{language}:{lookupTable}";
            if (_tables.TryGetValue(key, out var table))
                return (new ResponseMessage(true), table);

            var (result, data) =
                await _cyvovioApiProvider.GetLookupData(TokenStorage.GetToken("DAQSAPI"), lookupTable, language);
            if (result.IsSuccessful)
                _tables[key] = data;

            return (result, data);
        }
    }
}
