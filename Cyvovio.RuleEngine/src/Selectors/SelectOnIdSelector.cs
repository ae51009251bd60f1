/*
 * Reads an id from the current item with ItemQuery, finds the item with that id in the rule
 * context's root data, and applies ContextQuery to it.
 */
using Jsonata.Net.Native.Json;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Selectors
{
    public class SelectOnIdSelector : Selector
    {
        private readonly IJsonataEngine _jsonataEngine;

        public SelectOnIdSelector(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _jsonataEngine = jsonataEngine;
        }

        public string ItemQuery { get; set; }
        public string ContextQuery { get; set; }
        public override string QueryAsString => $"Item query " + ContextQuery;

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            ConsoleLogger?.Verbose("Run SelectOnIdSelector");

            var idToken = _jsonataEngine.Evaluate(ItemQuery, item);

            // Only an integer token is accepted; a missing, string or decimal id ends the
            // selection with a null value.
            if (idToken.Type != JTokenType.Integer)
            {
                ConsoleLogger?.Warning("Token type is not an JTokenType.Integer for Query '" + ItemQuery + "' on item:" + System.Environment.NewLine + item.ToIndentedString() + "!");
                ConsoleLogger?.Warning("'Null' is returned as value.");
                return ValueToken.CreateNull();
            }

            // ContextQuery is appended directly after the filter, so it must begin with a path
            // step or a predicate. For example, id 5 with ContextQuery '.name' gives $[id =
            // 5].name.
            var contextQuery = $"$[id = {(int)idToken}]{ContextQuery}";

            ConsoleLogger?.Information("Run ContextQuery " + contextQuery);

            var result = _jsonataEngine.Evaluate(contextQuery, context.RootData);
            
            ConsoleLogger?.Information("Return '" + result.ToIndentedString() + "'");

            return new ValueToken(result);
        }
    }
}
