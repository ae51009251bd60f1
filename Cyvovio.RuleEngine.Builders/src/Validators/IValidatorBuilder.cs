using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations.Validators;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    public interface IValidatorBuilder
    {
        RuleFieldOption ConfigType { get; }
        /// <summary>
        /// Takes the validator's "value" property, whose Type names the kind of validator.
        /// </summary>
        bool CanBuild(RuleProperty config);
        IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger);
    }
}
