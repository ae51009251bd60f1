/*
 * Returns a fixed list of strings given at construction, ignoring both the item and the rule
 * context.
 */
using System.Collections.Generic;
using Jsonata.Net.Native.Json;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Selectors
{
    public class StaticListValueSelector : Selector
    {
        public StaticListValueSelector(IEnumerable<string> values, ICyvovioRuleConsoleLogger consoleLogger) : base(consoleLogger)
        {
            Values = values;
        }

        /// <summary>
        /// A null Values makes string.Join throw here.
        /// </summary>
        public override string QueryAsString => string.Join(",", Values);

        public IEnumerable<string> Values { get; }

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            return new ValueToken(Values);
        }
    }
}
