/*
 * Evaluates the Query JSONata expression directly on the current item and wraps the result,
 * without using the rule context. PartSelector derives from this class and reuses its Query.
 */
using Jsonata.Net.Native.Json;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Selectors
{
    public class QuerySelector : Selector
    {
        private readonly IJsonataEngine _jsonataEngine;

        public override string QueryAsString => Query;

        public QuerySelector(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _jsonataEngine = jsonataEngine;
        }

        public string Query { get; set; }

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            ConsoleLogger?.Information("Run QuerySelector with Query '" + Query + "'");

            // An undefined result is wrapped as it is and is not turned into null.
            var result = _jsonataEngine.Evaluate(Query, item);

            return new ValueToken(result);
        }
    }
}
