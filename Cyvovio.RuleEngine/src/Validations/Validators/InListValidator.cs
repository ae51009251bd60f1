/*
 * Evaluates list rules: both the actual and the expected token are turned into lists of strings,
 * and the Operator picks how the two lists are compared. Validate does the conversion, calls
 * IsValid for the outcome, and builds a result whose text comes from CreateValidationMessage
 * through ValidationMessageProvider. It does not derive from BaseValidator, so it has no
 * undefined-value or type-compatibility step of its own and stores no per-call tokens. Every
 * comparison is an exact string match, so case and spacing count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Validations.Operators;
using Cyvovio.RuleEngine.Validations.Validators;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    /// <summary>
    /// Compares a value with a list as string lists, by membership, set equality or word matching.
    /// </summary>
    public class InListValidator : IValidator
    {
        private readonly ICyvovioRuleConsoleLogger _consoleLogger;

        public InListValidator(ICyvovioRuleConsoleLogger consoleLogger)
        {
            _consoleLogger = consoleLogger;
        }

        /// <summary>
        /// Drives both IsValid and CreateValidationMessage; a value outside the six named cases
        /// throws ArgumentOutOfRangeException from IsValid before any message is built.
        /// </summary>
        public ValueListValidatorOperator Operator { get; set; }

        /// <summary>
        /// Takes the raw tokens and works only on the string lists that AsListOfStrings returns for
        /// them.
        /// </summary>
        public ValidationResult Validate(ValueToken valueToValidate, ValueToken expectedValue)
        {
            _consoleLogger?.Information($"Run {nameof(InListValidator)} with Operator {Operator}");
            var (capableValue, list) = valueToValidate.AsListOfStrings();
            var (capableExpectedValue, expectedList) = expectedValue.AsListOfStrings();
            // A conversion failure is only logged; IsValid then runs with whatever lists came
            // back.
            if (!capableValue || !capableExpectedValue)
            {
                _consoleLogger?.Error("Can not convert to a list...");
            }

            var ok = IsValid(list, expectedList);

            if (!ok.HasValue)
            {
                _consoleLogger?.Error("IncompatibleTypes...");
                return ValidationResult.IncompatibleTypes(valueToValidate, expectedValue);
            }

            // Only an Array expected token is cast to JArray for the length check; other types
            // skip it.
            if (expectedValue.Type == ValueTokenType.Array)
            {
                // Arrays longer than ten items are replaced by a placeholder in the result and
                // message to keep them short.
                var expectedArray = (JArray)expectedValue.Value;
                if (expectedArray.Count > 10)
                {
                    // The placeholder replaces the expected text in both the result and the
                    // message, while the actual value is kept in full.
                    return new ValidationResult(ok.Value, valueToValidate.ToString(), "List too long: see description...", CreateValidationMessage(valueToValidate, new ValueToken("List too long: see description...")));
                }
            }
            // The result is built from the tokens' text rather than from the tokens themselves.
            return new ValidationResult(ok.Value, valueToValidate.ToString(), expectedValue.ToString(), CreateValidationMessage(valueToValidate, expectedValue));
        }

        /// <summary>
        /// Has no success branch: the operator's message is attached whether the check passed or
        /// failed, and the result's Success flag tells the two apart.
        /// </summary>
        private ValidationMessage CreateValidationMessage(ValueToken valueToValidate, ValueToken expectedValue)
        {
            return Operator switch
            {
                ValueListValidatorOperator.IsIn => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeInList, valueToValidate.ToString(), expectedValue.ToString()),
                ValueListValidatorOperator.IsNotIn => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldNotBeInList, valueToValidate.ToString(), expectedValue.ToString()),
                ValueListValidatorOperator.IsEqual => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldBeEqualTo, valueToValidate.ToString(), expectedValue.ToString()),
                ValueListValidatorOperator.IsNotEqual => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ValueShouldNotBeEqualTo, valueToValidate.ToString(), expectedValue.ToString()),
                ValueListValidatorOperator.AnyWordIsContainedInList => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.AnyWordIsContainedInList, valueToValidate.ToString(), expectedValue.ToString()),
                ValueListValidatorOperator.NoWordIsContainedInList => ValidationMessageProvider.GetValidationMessage(ValidationMessageType.NoWordIsContainedInList, valueToValidate.ToString(), expectedValue.ToString()),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Contains and Except use default string equality, which is ordinal and case-sensitive, so
        /// "Red" does not match "red".
        /// </summary>
        private bool? IsValid(List<string> valueToValidate, List<string> expectedValue)
        {
            _consoleLogger?.Verbose($"Run {nameof(InListValidator)} {nameof(IsValid)} with Operator {Operator}"); 
            switch (Operator)
            {
                case ValueListValidatorOperator.IsIn:
                    // An empty value is never in the list, while for IsNotIn an empty value always
                    // passes.
                    if (valueToValidate.Count == 0)
                    {
                        _consoleLogger?.Verbose("Value to validate is empty...");
                        return false;
                    }

                    // Example: [a, b] against [a, b, c] passes, while [a, d] fails on d.
                    foreach (var val in valueToValidate)
                    {
                   
                        // Every item must be present: one missing item fails IsIn.
                        if (!expectedValue.Contains(val))
                        {
                            _consoleLogger?.Verbose("Value to validate is not in the list...");
                            return false;
                        }
                    }
                    return true;
                case ValueListValidatorOperator.IsNotIn:
                    // Fails as soon as any single item is in the list, so [a, d] against [a, b]
                    // fails because of a.
                    foreach (var val in valueToValidate)
                    {
                        if (expectedValue.Contains(val))
                        {
                            return false;
                        }
                    }

                    return true;
                case ValueListValidatorOperator.IsNotEqual:

                    // Except ignores duplicates and order, so ["a","a","b"] equals ["b","a"].
                    var notEqualMissingInExpectedList = valueToValidate.Except(expectedValue).ToList();
                    var notEqualMissingInValidatedList = expectedValue.Except(valueToValidate).ToList();

                    // True when either side has an item the other lacks: [a, b] against [a, c]
                    // leaves b on one side and c on the other, so the lists are not equal.
                    return notEqualMissingInExpectedList.Any() || notEqualMissingInValidatedList.Any();
                case ValueListValidatorOperator.IsEqual:
                    var missingInExpectedList = valueToValidate.Except(expectedValue).ToList();
                    var missingInValidatedList = expectedValue.Except(valueToValidate).ToList();

                    // Two empty lists leave both differences empty and count as equal.
                    return !missingInExpectedList.Any() && !missingInValidatedList.Any();
                case ValueListValidatorOperator.AnyWordIsContainedInList:
                    var anyWordsToValidate = new List<string>();
                    foreach (var val in valueToValidate)
                    {
                        // Splits only on single spaces; matching is exact and case-sensitive, so
                        // "Red car" yields "Red" and "car".
                        anyWordsToValidate.AddRange(val.Split(' ').ToList());
                    }

                    // Words are matched against whole list entries, which are not split, so an
                    // entry such as "red car" never matches a single word. Consecutive spaces give
                    // empty words, which match only an empty entry.
                    return anyWordsToValidate.Any(expectedValue.Contains);
                case ValueListValidatorOperator.NoWordIsContainedInList:
                    var noWordsToValidate = new List<string>();
                    foreach (var val in valueToValidate)
                    {
                        // Uses the same splitting as AnyWordIsContainedInList, so for the same
                        // input the two operators always give opposite outcomes.
                        noWordsToValidate.AddRange(val.Split(' ').ToList());
                    }

                    // True when no word matches, including when the value is empty.
                    return !noWordsToValidate.Any(expectedValue.Contains);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
