/*
 * Fills {{...}} placeholders in Query with values taken from the current item, then evaluates the
 * finished query against the rule context's root data, so the item can steer a search over the
 * whole data set.
 */
using Jsonata.Net.Native.Json;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Selectors
{
    public class ContextQuerySelector : Selector
    {
        private readonly IJsonataEngine _jsonataEngine;

        public string Query { get; set; }

        public override string QueryAsString => Query;

        public ContextQuerySelector(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _jsonataEngine = jsonataEngine;
        }

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            // Placeholders are resolved against the item, while the finished query runs on
            // RootData.
            var dynamicQuery = QueryHelpers.BuildDynamicQueryWithDataFromItem(Query, item);
            
            ConsoleLogger?.Information($"Run QuerySelector with Query '{dynamicQuery}'");
            
            var result = _jsonataEngine.Evaluate(dynamicQuery, context.RootData);
            
            return new ValueToken(result);
        }
    }
}
