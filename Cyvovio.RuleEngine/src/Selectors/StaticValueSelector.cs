/*
 * Returns a fixed value given at construction as a value token, ignoring the item and the rule
 * context.
 */
using Jsonata.Net.Native.Json;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Selectors
{
    public class StaticValueSelector : Selector
    {
        public StaticValueSelector(object value, ICyvovioRuleConsoleLogger consoleLogger) : base(consoleLogger)
        {
            Value = value;
        }

        public override string QueryAsString => Value?.ToString();

        public object Value { get; }

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            // The match is on the exact runtime type. A boxed int is not promoted to long, and a
            // boxed short or a DateTime falls through to the exception. A null Value becomes a
            // null token.
            return Value switch
                   {
                       null => ValueToken.CreateNull(),
                       double d => new ValueToken(d),
                       float f => new ValueToken(f),
                       decimal val => new ValueToken(val),
                       long l => new ValueToken(l),
                       int i => new ValueToken(i),
                       string s => new ValueToken(s),
                       char c => new ValueToken(c),
                       bool b => new ValueToken(b),
                       _ => throw new System.ArgumentOutOfRangeException()
                   };
        }
    }
}
