/*
 * Runs the shared checks for every typed validator before the subclass compares anything. It
 * stores both tokens, lets the property-existence validator decide alone, and rejects an Undefined
 * actual value. It then rejects unsupported type pairs, converts both tokens to T, and hands the
 * converted values to the subclass's typed Validate.
 */
using Cyvovio.Json;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Validators;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    public abstract class BaseValidator<T> : IValidator
    {
        protected readonly ICyvovioRuleConsoleLogger ConsoleLogger;

        protected BaseValidator(ValueTokenType expectedType, ICyvovioRuleConsoleLogger consoleLogger)
        {
            ConsoleLogger = consoleLogger;
            ExpectedType = expectedType;
        }

        protected abstract (bool, ValidationMessage) Validate(T actualValue, T expectedValue);

        /// <summary>
        /// Reported in UnsupportedType results as the type this validator handles; it plays no part
        /// in the checks.
        /// </summary>
        private ValueTokenType ExpectedType { get; }

        protected ValueToken ActualValue { get; private set; }

        protected ValueToken ExpectedValue { get; private set; }

        public virtual ValidationResult Validate(ValueToken actualValue, ValueToken expectedValue)
        {
            ConsoleLogger?.Verbose($"Start validating '{actualValue}' against '{expectedValue}'.");

            // Each call overwrites these fields, and subclasses read them to build messages. Calls
            // that run at the same time on one instance share them.
            ActualValue = actualValue;
            ExpectedValue = expectedValue;

            // This branch runs before the Undefined check below, so a missing property still
            // reaches the existence validator.
            if (this is PropertyShouldExistsValidator propertyShouldExistsValidator)
            {
                var (isValid, validationMessage) = propertyShouldExistsValidator.Validate(actualValue);
                return new ValidationResult(isValid, actualValue, expectedValue, validationMessage);
            }

            if (actualValue.Type == ValueTokenType.Undefined)
            {
                return new ValidationResult(false, actualValue, expectedValue, new ValidationMessage(ValidationMessageType.ValueIsUndefined, "There is no property for the actual value"));
            }

            // Integer and Float may be mixed freely, so actual 3 against expected 2.5 passes on to
            // conversion.
            var actualExpectedNumericCompatible = (actualValue.Type == ValueTokenType.Integer || actualValue.Type == ValueTokenType.Float)
                                                  && (expectedValue.Type == ValueTokenType.Integer || expectedValue.Type == ValueTokenType.Float);

            if (!actualExpectedNumericCompatible && actualValue.Type != expectedValue.Type)
            {
                var expectedIsBooleanOrNumber = expectedValue.Type == ValueTokenType.Boolean || expectedValue.Type == ValueTokenType.Float || expectedValue.Type == ValueTokenType.Integer;
                // A type mismatch is rejected here only when the expected type is not Boolean,
                // Float or Integer and neither side is String. For example, actual Integer against
                // expected Undefined is rejected, while actual String against expected Integer
                // goes on to conversion.
                if (!expectedIsBooleanOrNumber && (actualValue.Type != ValueTokenType.String && expectedValue.Type != ValueTokenType.String))
                {
                    ConsoleLogger?.Warning($"UnsupportedType: Actual value type '{actualValue.Type}' does not match expected value type '{expectedValue.Type}'.");
                    return ValidationResult.UnsupportedType(actualValue, expectedValue, ExpectedType);
                }
            }

            var (actual, actualConverted) = actualValue.ToValue<T>();
            var (expected, expectedConverted) = expectedValue.ToValue<T>();

            // Whether such mixed pairs are usable is decided by ToValue; if either side fails to
            // convert, no comparison happens.
            if (!actualConverted || !expectedConverted)
            {
                ConsoleLogger?.Warning($"UnsupportedType: Actual value type '{actualValue.Type}' does not match expected value type '{expectedValue.Type}'.");

                if (!actualConverted)
                {
                    ConsoleLogger?.Warning($"Can not convert value '{actualValue}' to a '{typeof(T)}'. Default null value will be used.");
                }

                if (!expectedConverted)
                {
                    ConsoleLogger?.Warning($"Can not convert value '{expectedValue}' to a '{typeof(T)}'. Default null value will be used.");
                }

                return ValidationResult.UnsupportedType(actualValue, expectedValue, ExpectedType);
            }

            var (isValidResult, validationMessageResult) = Validate(actual, expected);
            return new ValidationResult(isValidResult, actualValue, expectedValue, validationMessageResult);
        }
    }
}
