using Cyvovio.Json;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Filters
{
    /// <summary>
    /// Picks the elements that the JSONata Query gives on the model data, always as a list: one
    /// element becomes a list of one, nothing an empty list.
    /// </summary>
    public class QueryFilter : IFilter
    {
        protected readonly ICyvovioRuleConsoleLogger ConsoleLogger;
        private readonly IJsonataEngine _jsonataEngine;
        protected string _query;

        public QueryFilter(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine)
        {
            ConsoleLogger = consoleLogger;
            _jsonataEngine = jsonataEngine;
        }

        public virtual string Query
        {
            get => _query;
            set => _query = value;
        }

        public JArray Execute(JToken data)
        {
            ConsoleLogger?.Information($"Run filter with Query '{Query}'");

            var result = _jsonataEngine.Evaluate(Query, data);

            if (result is JArray array)
            {
                return array;
            }

            var elements = new JArray();
            if (result.Type != JTokenType.Undefined)
            {
                elements.Add(result);
            }

            return elements;
        }
    }
}
