/*
 * Selects data from the items in the rule context's root data whose parent.id equals the current
 * item's id, so a rule can look at an item's children. Execute reads the item's id and builds a
 * JSONata query from that id, the optional Query path and the DistinctList flag. It then evaluates
 * that query on the root data rather than on the item.
 */
using Jsonata.Net.Native.Json;
using Cyvovio.Json;
using System.Text;

namespace Cyvovio.RuleEngine.Selectors
{
    public class ChildQuerySelector : Selector
    {
        private readonly IJsonataEngine _jsonataEngine;

        public ChildQuerySelector(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _jsonataEngine = jsonataEngine;
        }

        public bool DistinctList { get; set; }
        public  string Query { get; set; }

        public override string QueryAsString => Query;

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            ConsoleLogger?.Information($"Run {nameof(ChildQuerySelector)} with Query '{Query}' and DistinctList '{DistinctList}'");

            // The id is read first because it is built into the filter. For example, id 7 with
            // Query 'name' and DistinctList true gives $distinct($[$.parent.id = 7].name).
            var id = (int)_jsonataEngine.Evaluate("id", item);
            var queryBuilder = new StringBuilder();

            if (DistinctList)
            {
                queryBuilder.Append("$distinct(");
            }
            
            queryBuilder.Append($"$[$.parent.id = {id}]");
            
            if (!string.IsNullOrEmpty(Query))
            {
                queryBuilder.Append(".").Append(Query);
            }

            if (DistinctList)
            {
                queryBuilder.Append(")");
            }

            ConsoleLogger?.Information($"Execute Query '{queryBuilder}'");
            
            return new ValueToken(_jsonataEngine.Evaluate(queryBuilder.ToString(), context.RootData));
        }
    }
}
