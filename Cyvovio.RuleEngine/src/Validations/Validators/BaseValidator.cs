using Cyvovio.Json;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Validators;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    /// <summary>
    /// Shared checks before a typed comparison: undefined input, type compatibility, and conversion
    /// to T.
    /// </summary>
    public abstract class BaseValidator<T> : IValidator
    {
        protected readonly ICyvovioRuleConsoleLogger ConsoleLogger;

        protected BaseValidator(ValueTokenType expectedType, ICyvovioRuleConsoleLogger consoleLogger)
        {
            ConsoleLogger = consoleLogger;
            ExpectedType = expectedType;
        }

        protected abstract (bool, ValidationMessage) Validate(T actualValue, T expectedValue);

        private ValueTokenType ExpectedType { get; }

        protected ValueToken ActualValue { get; private set; }

        protected ValueToken ExpectedValue { get; private set; }

        public virtual ValidationResult Validate(ValueToken actualValue, ValueToken expectedValue)
        {
            ConsoleLogger?.Verbose($"Start validating '{actualValue}' against '{expectedValue}'.");

            // Stored so subclasses can build messages from the original tokens; one instance
            // should not be used from two threads at once.
            ActualValue = actualValue;
            ExpectedValue = expectedValue;

            // The existence check must run before the undefined test, since it is what judges
            // undefined values.
            if (this is PropertyShouldExistsValidator propertyShouldExistsValidator)
            {
                var (isValid, validationMessage) = propertyShouldExistsValidator.Validate(actualValue);
                return new ValidationResult(isValid, actualValue, expectedValue, validationMessage);
            }

            if (actualValue.Type == ValueTokenType.Undefined)
            {
                return new ValidationResult(false, actualValue, expectedValue, new ValidationMessage(ValidationMessageType.ValueIsUndefined, "There is no property for the actual value"));
            }

            // Integer and Float mix freely, so 3 may be compared with 3.0.
            var actualExpectedNumericCompatible = (actualValue.Type == ValueTokenType.Integer || actualValue.Type == ValueTokenType.Float)
                                                  && (expectedValue.Type == ValueTokenType.Integer || expectedValue.Type == ValueTokenType.Float);

            if (!actualExpectedNumericCompatible && actualValue.Type != expectedValue.Type)
            {
                // Mismatched types still reach conversion when either side is a string or the
                // expected side is boolean or numeric; ToValue decides whether they pass.
                var selectionIsException = expectedValue.Type == ValueTokenType.Boolean || expectedValue.Type == ValueTokenType.Float || expectedValue.Type == ValueTokenType.Integer;
                if (!selectionIsException && (actualValue.Type != ValueTokenType.String && expectedValue.Type != ValueTokenType.String))
                {
                    ConsoleLogger?.Warning($"UnsupportedType: Actual value type '{actualValue.Type}' does not match expected value type '{expectedValue.Type}'.");
                    return ValidationResult.UnsupportedType(actualValue, expectedValue, ExpectedType);
                }
            }

            var (converted1, success1) = actualValue.ToValue<T>();
            var (converted2, success2) = expectedValue.ToValue<T>();

            if (!success1 || !success2)
            {
                ConsoleLogger?.Warning($"UnsupportedType: Actual value type '{actualValue.Type}' does not match expected value type '{expectedValue.Type}'.");

                if (!success1)
                {
                    ConsoleLogger?.Warning($"Can not convert value '{actualValue}' to a '{typeof(T)}'. Default null value will be used.");
                }

                if (!success2)
                {
                    ConsoleLogger?.Warning($"Can not convert value '{expectedValue}' to a '{typeof(T)}'. Default null value will be used.");
                }

                return ValidationResult.UnsupportedType(actualValue, expectedValue, ExpectedType);
            }

            var (isValidResult, validationMessageResult) = Validate(converted1, converted2);
            return new ValidationResult(isValidResult, actualValue, expectedValue, validationMessageResult);
        }
    }
}
