/*
 * Reads the value of a shared parameter from the current item, using Guid to build the property
 * name under values.
 */
using Jsonata.Net.Native.Json;
using Cyvovio.Json;
using System;

namespace Cyvovio.RuleEngine.Selectors
{
    public class SharedParameterSelector : Selector
    {
        private readonly IJsonataEngine _jsonataEngine;
        
        public SharedParameterSelector(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _jsonataEngine = jsonataEngine;
        }

        public override string QueryAsString => $"SharedParameter with GUID {Guid}";

        public string Guid { get; set; }

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            if (string.IsNullOrEmpty(Guid))
            {
                throw new ArgumentNullException(nameof(Guid), "Must provide a name or an id.");
            }

            // For Guid abc, the evaluated path is values.'p_abc'.value. A missing parameter is not
            // treated as an error: whatever the engine returns is wrapped as the value.
            var foundSharedParameter = new ValueToken(_jsonataEngine.Evaluate($"values.'p_" + Guid + "'.value", item));

            ConsoleLogger?.Information($"Found Shared Parameter '{Guid}' with value '{foundSharedParameter}'");

            return foundSharedParameter;
        }
    }
}
