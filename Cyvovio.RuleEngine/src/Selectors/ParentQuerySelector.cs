/*
 * Walks up from an item through parent.id links in the root data until it reaches an ancestor
 * whose type matches Type, ignoring case, then evaluates Query on that ancestor. Execute stores
 * the root data in a field that FindParent reads, so the field is set before the search starts. A
 * missing ancestor and an empty query result both give a null value token.
 */
using System;
using Jsonata.Net.Native.Json;
using Cyvovio.Json;
using Serilog;

namespace Cyvovio.RuleEngine.Selectors
{
    public class ParentQuerySelector : Selector
    {
        private readonly IJsonataEngine _jsonataEngine;
        private JToken _rootData;
        
        public string Type { get; set; }
        public string Query { get; set; }

        public override string QueryAsString => Query;

        public ParentQuerySelector(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _jsonataEngine = jsonataEngine;
        }

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            _rootData = context.RootData;
            
            var foundParent = FindParent(item);

            if (foundParent.Type is JTokenType.Null or JTokenType.Undefined)
            {
                ConsoleLogger?.Error("No parent found with for type '" + Type + " for item '" + item.ToFlatString() + "'.");
                return ValueToken.CreateNull();
            }

            var result = _jsonataEngine.Evaluate(Query, foundParent);
            if (result.Type is JTokenType.Null or JTokenType.Undefined)
            {
                ConsoleLogger?.Error("No data found with Query '" + Query + " for item '" + result.ToFlatString() + "'.");
                return ValueToken.CreateNull();
            }
            
            return new ValueToken(result);
        }

        private JToken FindParent(JToken item)
        {
            if (item.Type == JTokenType.Null)
            {
                return item;
            }

            // Example with Type 'floor': an item with parent.id 12 finds item 12, a room. The
            // room's type does not match, so the search repeats from the room, whose parent.id 3
            // finds a floor, and that floor is returned.
            var parentId = item.GetValue<int>("parent.id");

            var hit = _jsonataEngine.Evaluate($"$[id = {parentId}]", _rootData);

            if (hit.Type == JTokenType.Null)
            {
                return hit;
            }

            // A filter that matches more than one item yields an array, so only the first match is
            // kept.
            if (hit.Type == JTokenType.Array)
            {
                hit = _jsonataEngine.Evaluate("$[0]", hit);
            }

            if (hit.Type == JTokenType.Undefined)
            {
                Log.Warning("No parent available");
                // An empty object is returned as the parent, so queries on it find nothing.
                return JToken.Parse("{}");
            }

            var foundType = hit.GetValue<string>("type");

            if (string.Equals(foundType, Type, StringComparison.CurrentCultureIgnoreCase))
            {
                return hit;
            }

            return FindParent(hit);
        }
    }
}
