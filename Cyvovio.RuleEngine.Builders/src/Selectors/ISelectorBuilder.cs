/*
 * A selector builder: its editor description, a check whether it takes a config, and the build.
 */
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public interface ISelectorBuilder
{
    RuleConfigType ConfigType { get; }
    bool CanBuild(RuleTypedValue config);
    Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger);
}
