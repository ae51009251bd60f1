/*
 * Checks a float against an expected float with one of six comparison operators and builds the
 * failure text for that operator. BaseValidator<float?>.Validate first stores both tokens, rejects
 * an undefined actual value and incompatible types, and converts both sides to float? before
 * calling the protected Validate here. That method gets the outcome from IsValid and then asks
 * CreateValidationMessage for the text, which reads the stored tokens rather than the converted
 * numbers. Operators involving equality allow a gap of up to Epsilon, while strict less and
 * greater compare exactly.
 */
using System;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Validations.Validators;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// Compares floats; equality uses an absolute tolerance of Epsilon, so 1.000003 equals 1.0 with
    /// the default 0.000005.
    /// </summary>
    public class FloatValidator : BaseValidator<float?>
    {
        /// <summary>
        /// Drives both IsValid and CreateValidationMessage; a value outside the six named cases
        /// throws ArgumentOutOfRangeException from whichever switch is reached first.
        /// </summary>
        public NumberValidatorOperator Operator { get; set; }
        /// <summary>
        /// Absolute tolerance used by EqualTo, NotEqualTo and both OrEqualTo operators; with the
        /// default, 1.00001 and 1.0 differ by about 0.00001 and are not equal.
        /// </summary>
        public float Epsilon { get; set; } = 0.000005f;

        /// <summary>
        /// Float becomes the base's ExpectedType, which the base puts into its UnsupportedType
        /// results.
        /// </summary>
        public FloatValidator(ICyvovioRuleConsoleLogger consoleLogger) : base(ValueTokenType.Float, consoleLogger)
        {
        }

        /// <summary>
        /// The outcome is computed first because the message chosen depends on it.
        /// </summary>
        protected override (bool, ValidationMessage) Validate(float? actualValue, float? expectedValue)
        {
            var result = IsValid(actualValue, expectedValue);
            return (result, CreateValidationMessage(result));
        }

        private ValidationMessage CreateValidationMessage(bool isValid)
        {
            ConsoleLogger?.Verbose($"Start '{nameof(FloatValidator)}': '{ActualValue}' against '{ExpectedValue}' using operator '{Operator}' and epsilon '{Epsilon}'.");

            if (isValid) return ValidationMessage.SuccessMessage();

            // The message shows the stored tokens' own text, not the converted float values.
            var actualStringValue = ActualValue.ToString();
            var expectedStringValue = ExpectedValue.ToString();

            // Reads ActualValue and ExpectedValue from the base class, so it is only valid during
            // a call from BaseValidator.Validate.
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

        private bool IsValid(float? value, float? expected)
        {
            // Two missing values count as equal: only EqualTo passes.
            if (!value.HasValue && !expected.HasValue)
            {
                return Operator == NumberValidatorOperator.EqualTo;
            }
            else if (!value.HasValue || !expected.HasValue)
            {
                // With exactly one side missing the values differ, so only NotEqualTo passes and
                // every ordering operator fails.
                return Operator == NumberValidatorOperator.NotEqualTo;
            }

            return Operator switch
            {
                NumberValidatorOperator.NotEqualTo => IsNotEqualTo(value.Value, expected.Value),
                NumberValidatorOperator.LessThan => IsLessThan(value.Value, expected.Value),
                NumberValidatorOperator.LessThanOrEqualTo => IsLessThanOrEqualTo(value.Value, expected.Value),
                NumberValidatorOperator.EqualTo => IsEqualTo(value.Value, expected.Value),
                NumberValidatorOperator.GreaterThanOrEqualTo => IsGreaterThanOrEqualTo(value.Value, expected.Value),
                NumberValidatorOperator.GreaterThan => IsGreaterThan(value.Value, expected.Value),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// The bound is inclusive: a gap equal to Epsilon still counts as equal.
        /// </summary>
        private bool IsEqualTo(float d1, float d2) => Math.Abs(d1 - d2) <= Epsilon;

        private bool IsNotEqualTo(float d1, float d2) => Math.Abs(d1 - d2) > Epsilon;

        /// <summary>
        /// LessThan and GreaterThan ignore Epsilon, so 0.999999 is less than 1.0 although EqualTo
        /// also holds.
        /// </summary>
        private bool IsLessThan(float d1, float d2) => d1 < d2;

        private bool IsGreaterThan(float d1, float d2) => d1 > d2;

        /// <summary>
        /// Strict order or tolerance, so 1.000004 &lt;= 1.0 holds because the gap of about 0.000004
        /// is within the default Epsilon.
        /// </summary>
        private bool IsLessThanOrEqualTo(float d1, float d2) => IsLessThan(d1, d2) || IsEqualTo(d1, d2);

        /// <summary>
        /// Mirror of the above: 0.999996 &gt;= 1.0 holds under the default Epsilon.
        /// </summary>
        private bool IsGreaterThanOrEqualTo(float d1, float d2) => IsGreaterThan(d1, d2) || IsEqualTo(d1, d2);
    }
}
