using Serilog;
using Serilog.Events;

namespace Cyvovio.RuleEngine
{
    /// <summary>
    /// Hands the rule log to a Serilog logger, each line tagged as coming from the rule engine.
    /// </summary>
    public class CyvovioRuleConsoleLogger : ICyvovioRuleConsoleLogger
    {
        private readonly ILogger _logger;

        public CyvovioRuleConsoleLogger(ILogger logger)
        {
            _logger = logger.ForContext("SourceContext", "RuleEngine");
        }

        public void Verbose(string message) => Write(LogEventLevel.Verbose, message);

        public void Information(string message) => Write(LogEventLevel.Information, message);

        public void Warning(string message) => Write(LogEventLevel.Warning, message);

        public void Error(string message) => Write(LogEventLevel.Error, message);

        private void Write(LogEventLevel level, string message) => _logger.Write(level, "{RuleMessage}", message);
    }
}
