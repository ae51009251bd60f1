/*
 * Checks an actual string against an expected string with one operator and returns whether it
 * passed, along with a message. The BaseValidator set up with ValueTokenType.String calls the
 * protected Validate override. It maps nulls to empty strings, IsValid decides the outcome, and
 * CreateValidationMessage builds the failure text. Both switches list the same nine operators, and
 * an operator missing from them throws ArgumentOutOfRangeException in IsValid before any message
 * is built.
 */
using Cyvovio.Json;
using System;
using System.Text.RegularExpressions;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    /// <summary>
    /// Compares strings with one of several operators. Casing is ignored by default.
    /// </summary>
    public class StringValidator : BaseValidator<string>
    {
        /// <summary>
        /// InputContainsExpectedValue looks for expected inside actual, while
        /// InputValueIsPartOfExpectedValue looks for actual inside expected; with actual "abc" and
        /// expected "b", the first passes and the second fails.
        /// </summary>
        public StringValidationOperator Operator { get; set; }
        /// <summary>
        /// Applies to equality and the contains operators through lowering, and to Matches through
        /// RegexOptions.IgnoreCase; the empty checks give the same result either way.
        /// </summary>
        public bool IgnoreCasing { get; set; } = true;
        
        public StringValidator(ICyvovioRuleConsoleLogger consoleLogger) : base(ValueTokenType.String, consoleLogger)
        {
        }
        
        /// <summary>
        /// Returns the pass flag together with either a success message or an operator-specific
        /// failure message.
        /// </summary>
        protected override (bool, ValidationMessage) Validate(string actualValue, string expectedValue)
        {
            ConsoleLogger?.Verbose($"Start '{nameof(StringValidator)}': '{actualValue}' against '{expectedValue}' using operator '{Operator}' and IgnoreCasing '{IgnoreCasing}'.");

            // Null inputs become empty strings, so every operator compares text and never
            // dereferences null. Because of this, ShouldBeEmpty treats null and "" the same.
            var isValid = IsValid(actualValue ?? string.Empty, expectedValue ?? string.Empty);

            return (isValid, CreateValidationMessage(isValid));
        }

        private ValidationMessage CreateValidationMessage(bool isValid)
        {
            // On success the ActualValue and ExpectedValue tokens are not read at all.
            if (isValid) return ValidationMessage.SuccessMessage();

            // Messages use the base ActualValue and ExpectedValue tokens, not the lowered strings,
            // so reports show the original casing.
            var actual = ActualValue.ToString();
            var expected = ExpectedValue.ToString();

            // Each operator maps to its own message type, with the actual and expected texts
            // passed in that order.
            return Operator switch
                   {
                       StringValidationOperator.IsEqualTo => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeEqualTo, actual, expected),
                       StringValidationOperator.IsNotEqualTo => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldNotBeEqualTo, actual, expected),
                       StringValidationOperator.InputContainsExpectedValue => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ExpectedStringShouldBeAPartOfInputString, actual, expected),
                       StringValidationOperator.InputNotContainsExpectedValue => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ExpectedStringShouldNotBeAPartOfInputString, actual, expected),
                       StringValidationOperator.InputValueIsPartOfExpectedValue => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.InputStringShouldBeAPartOfExpectedString, actual, expected),
                       StringValidationOperator.InputValueIsNotPartOfExpectedValue => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.InputStringShouldNotBeAPartOfExpectedString, actual, expected),
                       StringValidationOperator.ShouldBeEmpty => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeEmpty, actual, expected),
                       StringValidationOperator.ShouldNotBeEmpty => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldNotBeEmpty, actual, expected),
                       StringValidationOperator.Matches => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldMatch, actual, expected),
                       _ => throw new ArgumentOutOfRangeException()
                   };
        }

        private bool IsValid(string value, string expectedValue)
        {
            // value stays unlowered for the Matches branch, and actualValue is what the other
            // operators compare.
            var actualValue = value;

            // Lowercasing uses the current culture. Both sides are lowered, so Contains and
            // equality ignore case. The Matches pattern is kept and matched ignoring case, since
            // lowering it would change escapes like \D into \d.
            var pattern = expectedValue;
            if (IgnoreCasing)
            {
                // For example, "ABC" and "abc" both become "abc", so IsEqualTo passes; with
                // IgnoreCasing false it fails.
                actualValue = value.ToLower();
                expectedValue = expectedValue.ToLower();
            }

            // An empty expected value is contained in every string, so InputContainsExpectedValue
            // passes and InputNotContainsExpectedValue fails when expected is null or ""; Matches
            // succeeds on a match anywhere unless the pattern is anchored, so "abc123" matches
            // \d+, and an invalid pattern makes Regex.IsMatch throw ArgumentException.
            return Operator switch
                   {
                       StringValidationOperator.IsEqualTo => actualValue == expectedValue,
                       StringValidationOperator.IsNotEqualTo => actualValue != expectedValue,
                       StringValidationOperator.InputContainsExpectedValue => actualValue.Contains(expectedValue),
                       StringValidationOperator.InputNotContainsExpectedValue => !actualValue.Contains(expectedValue),
                       StringValidationOperator.InputValueIsPartOfExpectedValue => expectedValue.Contains(actualValue),
                       StringValidationOperator.InputValueIsNotPartOfExpectedValue => !expectedValue.Contains(actualValue),
                       StringValidationOperator.ShouldBeEmpty => string.IsNullOrEmpty(actualValue),
                       StringValidationOperator.ShouldNotBeEmpty => !string.IsNullOrEmpty(actualValue),
                       StringValidationOperator.Matches => Regex.IsMatch(value, pattern, IgnoreCasing ? RegexOptions.IgnoreCase : RegexOptions.None),
                       _ => throw new ArgumentOutOfRangeException()
                   };
        }
    }
}
