/*
 * Contract for turning a typed filter config into an element filter.
 */
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Filters;

namespace Cyvovio.RuleEngine.Builders.Filters;

public interface IFilterFactory
{
    IFilter Build(RuleTypedValue config);
}
