/*
 * Contract for turning a rule config into a runnable Rule.
 */
using Cyvovio.RuleEngine.Builders.Models;

namespace Cyvovio.RuleEngine.Builders.Rules;

public interface IRuleFactory
{
    Rule BuildRule(RuleConfig config);
}
