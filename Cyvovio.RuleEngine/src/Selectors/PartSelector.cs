using System;
using Jsonata.Net.Native.Json;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Validations;

namespace Cyvovio.RuleEngine.Selectors
{
    /// <summary>
    /// Selects the value defined by the query. The value is split on the defined Separator and via PartToCheck one
    /// of the parts is returned.
    /// </summary>
    public class PartSelector : QuerySelector
    {
        private readonly IJsonataEngine _jsonataEngine;
        /// <summary>
        /// Gets or sets the split separator default value = '_'.
        /// </summary>
        public string Separator { get; set; } = "_";

        public PartSelector(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger, jsonataEngine)
        {
            _jsonataEngine = jsonataEngine;
        }
       
        /// <summary>
        /// The 1-based position of the part to return.
        /// Since splitting is needed the result of the splittting will return a "JArray object".
        /// Split on "AAA_BBB_CCC_DDD" returns array with 4 parts.
        /// </summary>
        public int PartToCheck { get; set; }

        /// <summary>
        /// For example, "AAA_BBB_CCC" with PartToCheck 2 returns "BBB". Query is placed directly
        /// into $split, so it must be a valid expression for text.
        /// </summary>
        public override ValueToken Execute(JToken item, RuleContext context)
        {
            ConsoleLogger?.Verbose($"Run {nameof(PartSelector)}, split on '{Separator}' and select part {PartToCheck}");
            // Parts are counted from 1, so 0 or negative positions are rejected before any query
            // runs.
            if (PartToCheck < 1)
            {
                ConsoleLogger?.Error($"PartToCheck must be greater than 0.");
                throw new InvalidJsonTypeException($"PartToCheck must be greater than 0.");
            }
            var splitResult = _jsonataEngine.Evaluate("$split("+ Query + ", '"+ Separator + "')", item);

            // A missing value gives an undefined value, as the query selector does.
            if (splitResult.Type == JTokenType.Undefined)
            {
                return new ValueToken(splitResult);
            }
            
            var parts = splitResult as JArray;

            // A query result that is not text makes $split produce something other than an array,
            // which is treated as an error.
            if (parts is null)
            {
                ConsoleLogger?.Error($"Selected value is not of type 'JArray', but of type '{splitResult.Type}'.");
                throw new InvalidJsonTypeException($"Selected value is not of type 'JArray', but of type '{splitResult.Type}'.");
            }

            // Asking for more parts than exist is not an error. It logs a warning and returns
            // null, for example part 5 of "A_B".
            if (parts.Count < PartToCheck)
            {
                ConsoleLogger?.Warning("There are not enough parts after splitting.");
            }
            
            // Return a null token if there aren't enough parts.
            return parts.Count < PartToCheck 
                ? ValueToken.CreateNull() 
                : new ValueToken(parts.ChildrenTokens[PartToCheck - 1]);
        }
    }
}
