/*
 * Contract for turning a typed selector config into a Selector.
 */
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public interface ISelectorFactory
{
    Selector Build(RuleTypedValue config);
}
