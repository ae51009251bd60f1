/*
 * Runs a query against a lookup table that the lookup data provider loads for the configured table
 * name and language. Execute blocks on the provider's async load, logs a failed load, and passes
 * the returned list with the item to ExecuteDynamicQuery. ExecuteDynamicQuery fills {{...}}
 * placeholders from the item and evaluates the query on the lookup list.
 */
using Cyvovio.Core;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Providers;
using Jsonata.Net.Native.Json;
using Serilog;

namespace Cyvovio.RuleEngine.Selectors
{
    public class LookupDataSelector : Selector
    {
        private readonly ILookupDataProvider _lookupDataProvider;
        private readonly IJsonataEngine _jsonataEngine;

        public string Query { get; set; }
        public string LookupTable { get; set; }
        public LookUpLanguage Language { get; set; }
        public override string QueryAsString => $"Lookup table {Language}:{LookupTable}"; 

        public LookupDataSelector(ILookupDataProvider lookupDataProvider, ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _lookupDataProvider = lookupDataProvider;
            _jsonataEngine = jsonataEngine;
        }

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            ConsoleLogger?.Verbose(Language == LookUpLanguage.Default ? $"Run LookupDataSelector for '{LookupTable}'." : $"Run {nameof(LookupDataSelector)} for '{Language}:{LookupTable}'.");

            // Blocks the calling thread until the async load finishes, since Execute is
            // synchronous.
            var (responseMessage, lookupList) = _lookupDataProvider.GetLookupDataAsync(LookupTable, Language).ConfigureAwait(false).GetAwaiter().GetResult();

            // A failed load is only logged, to both the console logger and Serilog. No exception
            // is raised, and the query still runs on whatever list the provider returned.
            if (!responseMessage.IsSuccessful)
            {
                ConsoleLogger?.Error($"No lookup data found / loaded for '{Language}:{LookupTable}'.");
                Log.Error("No lookup data found / loaded for '{Language}:{LookupTable}'", Language, LookupTable);
            }

            return ExecuteDynamicQuery(item, lookupList);
        }

        private ValueToken ExecuteDynamicQuery(JToken item, JToken lookupList)
        {
            var dynamicQuery = QueryHelpers.BuildDynamicQueryWithDataFromItem(Query, item);
            // The query runs on the lookup list, not on the item or the root data.
            var result = _jsonataEngine.Evaluate(dynamicQuery, lookupList);

            Log.Verbose("Result of dynamic query: {Q}: {FlatString}", dynamicQuery, result.ToFlatString());
            ConsoleLogger?.Verbose("Result of dynamic query: " + dynamicQuery + ": " + result.ToFlatString());

            return new ValueToken(result);
        }
    }
}
