/*
 * Contract for turning a validation item config into an IValidation.
 */
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations;

namespace Cyvovio.RuleEngine.Builders.Validations;

public interface IValidationFactory
{
    IValidation Build(RuleValidationItem config);
}
