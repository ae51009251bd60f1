namespace Cyvovio.RuleEngine
{
    /// <summary>
    /// Step-by-step log of a rule run, written for the person who wrote the rule.
    /// </summary>
    public interface ICyvovioRuleConsoleLogger
    {
        void Verbose(string message);
        void Information(string message);
        void Warning(string message);
        void Error(string message);
    }
}
