/*
 * A builder for single validations: it lists its editor config types, says whether it takes an
 * item, and builds it.
 */
using System.Collections.Generic;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations;

namespace Cyvovio.RuleEngine.Builders.Validations
{
    public interface IValidationBuilder
    {
        IEnumerable<RuleConfigType> ConfigTypes { get; }
        bool CanBuild(RuleValidationItem config);
        IValidation Build(RuleValidationItem config, ICyvovioRuleConsoleLogger consoleLogger);
    }
}
