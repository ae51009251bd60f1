/*
 * Checks whether two nullable booleans are equal or unequal and builds a matching message. It
 * follows the same base-class flow as the other typed validators.
 */
using System;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    public class BooleanValidator : BaseValidator<bool?>
    {
        public BooleanValidatorOperator Operator { get; set; }

        public BooleanValidator(ICyvovioRuleConsoleLogger consoleLogger)
            : base(ValueTokenType.Boolean, consoleLogger)
        {
        }

        protected override (bool, ValidationMessage) Validate(bool? actualValue, bool? expectedValue)
        {
            ConsoleLogger?.Verbose($"Start '{nameof(BooleanValidator)}': '{actualValue}' against '{expectedValue}' using operator '{Operator}'.");

            // Every operator other than IsEqual is treated as not-equal. Under nullable equality,
            // null equals null, but null differs from true and from false.
            var result = Operator switch
            {
                BooleanValidatorOperator.IsEqual => actualValue == expectedValue,
                _ => actualValue != expectedValue
            };

            return (result, CreateValidationMessage(result));
        }

        private ValidationMessage CreateValidationMessage(bool isValid)
        {
            if (isValid) return ValidationMessage.SuccessMessage();

            // The failure text uses the stored tokens' strings as the actual and expected values.
            return Operator == BooleanValidatorOperator.IsEqual
                ? ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeEqualTo, ActualValue.ToString(), ExpectedValue.ToString())
                : ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldNotBeEqualTo, ActualValue.ToString(), ExpectedValue.ToString());
        }
    }
}
