/*
 * Builds a validator from its typed config and lists the validator kinds an editor may offer.
 */
using System.Collections.Generic;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations.Validators;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    public interface IValidatorFactory
    {
        IValidator Build(RuleTypedValue config);
        IEnumerable<RuleFieldOption> GetConfigTypes();
    }
}
