using Jsonata.Net.Native.Json;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Selectors
{
    /// <summary>
    /// Base for all value sources. Execute only fetches data for a validator, and QueryAsString
    /// describes the source in reports.
    /// </summary>
    public abstract class Selector
    {
        protected readonly ICyvovioRuleConsoleLogger ConsoleLogger;

        /// <summary>
        /// Performs a fetch of the data for validation. No logic should be executed. 
        /// </summary>
        public abstract ValueToken Execute(JToken item, RuleContext context);

        public abstract string QueryAsString { get; }

        public Selector(ICyvovioRuleConsoleLogger consoleLogger)
        {
            ConsoleLogger = consoleLogger;
        }
    }
}
