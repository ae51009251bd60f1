/*
 * Checks whether a selected value is null or not null, depending on Operator, and builds a
 * validation result with a matching message. Validate stores the value in a field before it calls
 * IsValid and CreateValidationMessage. The message text is taken from that field, so
 * CreateValidationMessage depends on Validate having run first.
 */
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    public class NullValidator : IValidator
    {
        private readonly ICyvovioRuleConsoleLogger _consoleLogger;
        private ValueToken _valueToValidate;

        public NullValidator(ICyvovioRuleConsoleLogger consoleLogger)
        {
            _consoleLogger = consoleLogger;
        }

        public NullValidationOperator Operator { get; set; }

        private bool IsValid(object actualValue)
        {
            // Only ShouldBeNull expects null; every other operator value requires the value to be
            // present.
            return Operator == NullValidationOperator.ShouldBeNull ? actualValue == null : actualValue != null;
        }

        private ValidationMessage CreateValidationMessage(bool isValid)
        {
            if (isValid) return ValidationMessage.SuccessMessage();

            var valueAsString = _valueToValidate.ToString();

            // The message type follows the operator: a failed ShouldBeNull check reports
            // ValueShouldBeNull, and a failed should-not-be-null check reports ValueShouldNotBeNull.
            return ValidationMessageProvider.GetValidationMessage(Operator == NullValidationOperator.ShouldBeNull
                ? ValidationMessageType.ValueShouldBeNull
                : ValidationMessageType.ValueShouldNotBeNull, valueAsString, valueAsString);
        }

        public ValidationResult Validate(ValueToken valueToValidate, ValueToken expectedValue)
        {
            _consoleLogger?.Verbose($"Start '{nameof(NullValidator)}': check '{valueToValidate}' using operator '{Operator}'.");
            _valueToValidate = valueToValidate;

            var isValid = IsValid(valueToValidate.Value);
          
            // The validated value fills both value slots of the result.
            return new ValidationResult(isValid, valueToValidate, valueToValidate, CreateValidationMessage(isValid));
        }
    }
}
