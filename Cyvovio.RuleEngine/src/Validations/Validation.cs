/*
 * Runs a single rule against one JSON record and turns every outcome, including selector problems,
 * into a ValidationResult. The two selectors are executed against the record and the RuleContext,
 * and the configured IValidator does the comparison. Two cases stop before the validator: a failed
 * expected-value selection, and an undefined expected value, which becomes a technical-error
 * result. A JSONata query error anywhere in the run becomes a failed result instead of an
 * exception, while other exceptions reach the caller.
 */
using System;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.RuleEngine.Validations.Validators;
using Jsonata.Net.Native;
using Jsonata.Net.Native.Json;
using Serilog;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// Runs one rule: selects the actual and expected values from a record, hands them to
    /// Validator, and stamps Name and ErrorMessage on the result.
    /// </summary>
    public class Validation : IValidation
    {
        /// <summary>
        /// May be null; every use goes through ?., while _logger is used directly and only on the
        /// JSONata error path.
        /// </summary>
        private readonly ICyvovioRuleConsoleLogger _consoleLogger;
        private readonly ILogger _logger;

        public Validation(ICyvovioRuleConsoleLogger consoleLogger, ILogger logger)
        {
            _consoleLogger = consoleLogger;
            _logger = logger;
        }

        public string Name { get; set; }

        /// <summary>
        /// Dereferenced without a null check, so it must be set before Validate runs.
        /// </summary>
        public IValidator Validator { get; set; }

        public Selector ValueToValidate { get; set; }

        public Selector ExpectedValue { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Only the expected token is checked; an undefined actual value is left for Validator,
        /// where BaseValidator turns it into a ValueIsUndefined result unless the validator is a
        /// PropertyShouldExistsValidator. When nothing is undefined, Result is the default null.
        /// </summary>
        private (bool HasUndefined, ValidationResult Result) HasUndefinedValues(ValueToken valueToValidate, ValueToken expectedValue)
        {
            if (expectedValue.Type != ValueTokenType.Undefined) return (false, default);

            // The explanation is passed as the input value so it fills the {0} slot of the
            // TechnicalError format string.
            var validationMessage = ValidationMessageProvider.GetValidationMessage(ValidationMessageType.TechnicalError, "Expected value is undefined.", "");
            return (true, new ValidationResult(false, valueToValidate.ToString(), expectedValue.ToString(), validationMessage));
        }

        public ValidationResult Validate(JToken dataItem, RuleContext context)
        {
            try
            {
                _consoleLogger?.Information($"Run Validation with Name '{Name}'");
                // The actual value is selected before the expected one; a JsonataException from
                // either selector skips straight to the catch below.
                var valueToValidate = ValueToValidate.Execute(dataItem, context);
                var expectedValue = ExpectedValue.Execute(dataItem, context);

                // A failed expected-value selection returns at once, so Validator never sees that
                // token.
                if (expectedValue.Type == ValueTokenType.ExpectedValueException)
                {
                    _consoleLogger?.Information(expectedValue.ValueAsString);
                    // This early result is returned before this validation's Name and custom
                    // ErrorMessage are applied.
                    return ValidationResult.ExpectedValueException(valueToValidate, expectedValue);
                }

                _consoleLogger?.Information(valueToValidate.Type == ValueTokenType.Undefined
                    ? $"Value to validate: '<undefined>'. There is no such property '{ValueToValidate.QueryAsString}'"
                    : $"Value to validate: '{valueToValidate}'");
                _consoleLogger?.Information($"Expected value   : '{expectedValue}'");


                // An undefined expected value returns a technical-error result, so Validator never
                // sees that token.
                var hasUndefinedValues = HasUndefinedValues(valueToValidate, expectedValue);
                if (hasUndefinedValues.HasUndefined)
                {
                    _consoleLogger?.Information("Has undefined values: " + hasUndefinedValues.Result?.DetailValidationMessage.Text + "...");
                    // Result is never null when HasUndefined is true, since HasUndefinedValues pairs
                    // true with a new result.
                    hasUndefinedValues.Result.ValidationName = Name;
                    hasUndefinedValues.Result.FormatCustomErrorMessage(ErrorMessage, dataItem, context);
                    return hasUndefinedValues.Result;
                }

                var result = Validator.Validate(valueToValidate, expectedValue);

                // The validator only sees the two tokens, so the rule's name is attached here.
                result.ValidationName = Name;
                result.FormatCustomErrorMessage(ErrorMessage, dataItem, context);

                return result;
            }
            catch (JsonataException)
            {
                // Only JsonataException is caught; any other exception escapes to the caller, and
                // a ValidationCollection turns most of those into a technical-error result.
                _logger.Error($"Could not run validation {Name}. Error in the jsonata query. Please contact the writer of the rule to fix this.");
                _consoleLogger?.Error($"Could not run validation {Name}. Error in the jsonata query.");
                // Both values are the literal "error", and ValidationName is not set on this
                // result here.
                return new ValidationResult(false, "error", "error", new ValidationMessage(ValidationMessageType.JsonataError, "Error in the jsonata query. Please contact the writer of the rule to fix this."));
            }
        }
    }
}
