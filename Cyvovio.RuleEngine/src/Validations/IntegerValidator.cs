/*
 * Compares two nullable 64-bit integers with the comparison chosen by Operator and returns the
 * outcome with a matching message. The base class checks and converts both tokens, stores them,
 * and then calls the typed Validate here. CreateValidationMessage reads those stored tokens to
 * describe a failure, so it only works inside that call.
 */
using System;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Validations.Validators;

namespace Cyvovio.RuleEngine.Validations

{
    public class IntegerValidator : BaseValidator<long?>
    {
        public NumberValidatorOperator Operator { get; set; }

        public IntegerValidator(ICyvovioRuleConsoleLogger consoleLogger) : base(ValueTokenType.Integer, consoleLogger)
        {
        }

        /// <summary>
        /// Uses C# lifted comparisons: if either side is null, the ordering operators give false,
        /// EqualTo is true only when both are null, and NotEqualTo is true when exactly one is
        /// null. For example, actual 5 and expected 3 with GreaterThan gives true, but with
        /// LessThan it gives false.
        /// </summary>
        protected override (bool, ValidationMessage) Validate(long? actualValue, long? expectedValue)
        {
            ConsoleLogger?.Verbose($"Start '{nameof(IntegerValidator)}': '{actualValue}' against '{expectedValue}' using operator '{Operator}'.");

            var result = Operator switch
            {
                NumberValidatorOperator.NotEqualTo => actualValue != expectedValue,
                NumberValidatorOperator.LessThan => actualValue < expectedValue,
                NumberValidatorOperator.LessThanOrEqualTo => actualValue <= expectedValue,
                NumberValidatorOperator.EqualTo => actualValue == expectedValue,
                NumberValidatorOperator.GreaterThanOrEqualTo => actualValue >= expectedValue,
                NumberValidatorOperator.GreaterThan => actualValue > expectedValue,
                _ => throw new ArgumentOutOfRangeException()
            };

            return (result, CreateValidationMessage(result));
        }

        private ValidationMessage CreateValidationMessage(bool isValid)
        {
            // Success messages carry empty text, so the comparison text below is built only for
            // failures.
            if (isValid) return ValidationMessage.SuccessMessage();

            // Takes the text of the original tokens from the base class, not of the converted
            // longs. For LessThan with 5 and 3, the strings "5" and "3" fill the template.
            var actualStringValue = ActualValue.ToString();
            var expectedStringValue = ExpectedValue.ToString();

            return Operator switch
            {
                NumberValidatorOperator.NotEqualTo => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldNotBeEqualTo, actualStringValue, expectedStringValue),
                NumberValidatorOperator.LessThan => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeLessThan, actualStringValue, expectedStringValue),
                NumberValidatorOperator.LessThanOrEqualTo => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeLessThanOrEqualTo, actualStringValue, expectedStringValue),
                NumberValidatorOperator.EqualTo => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeEqualTo, actualStringValue, expectedStringValue),
                NumberValidatorOperator.GreaterThanOrEqualTo => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeGreaterThanOrEqualTo, actualStringValue, expectedStringValue),
                NumberValidatorOperator.GreaterThan => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeGreaterThan, actualStringValue, expectedStringValue),
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
