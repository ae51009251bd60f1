/*
 * Evaluates a group of rules against one record and folds their outcomes into a single result.
 * Each entry in Validations, which may itself be a ValidationCollection, is validated in list
 * order, and its result is kept under that entry's Name. The Operator then decides pass or fail
 * from the Success flags. The combined result holds the count of successes as its actual value,
 * the requirement as its expected value, and every sub result so callers can drill down.
 * Exceptions other than ProjectDataSelectorException become a failed technical-error result
 * instead of escaping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Selectors;
using Jsonata.Net.Native.Json;
using Cyvovio.Core;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// Combines sub validations with AND or OR and reports how many succeeded.
    /// </summary>
    public class ValidationCollection : IValidation
    {
        private readonly ICyvovioRuleConsoleLogger _consoleLogger;

        public ValidationCollection(ICyvovioRuleConsoleLogger consoleLogger)
        {
            _consoleLogger = consoleLogger;
        }

        /// <summary>
        /// Starts empty rather than null, so a collection built without entries can still be
        /// validated.
        /// </summary>
        public List<IValidation> Validations { get; set; } = new List<IValidation>();

        /// <summary>
        /// Nullable; the switch in Validate decides the outcome from it, and the combined result
        /// records null as AND.
        /// </summary>
        public ValidationOperator? Operator { get; set; }

        public string Name { get; set; }

        public Selector ValueToValidate { get; set; }

        public Selector ExpectedValue { get; set; }

        /// <summary>
        /// Formatted onto the combined result only, not onto the sub results.
        /// </summary>
        public string ErrorMessage { get; set; }

        public ValidationResult Validate(JToken dataItem, RuleContext context)
        {
            try
            {
                _consoleLogger?.Information($"Run {nameof(ValidationCollection)} with Name '{Name}' with Operator '{Operator}'");
                var subValidationResults = new List<ValidationResult>();
                // Every sub validation runs, even after the outcome is settled, so the result
                // lists each one.
                foreach (var validation in Validations)
                {
                    // An exception from any sub validation leaves the loop for the catch below, so
                    // the results gathered so far are dropped.
                    var subValidationResult = validation.Validate(dataItem, context);
                    // Overwrites any name the sub validation set on its own result with that
                    // validation's Name.
                    subValidationResult.ValidationName = validation.Name;
                    subValidationResults.Add(subValidationResult);
                }

                var satisfied = false;
                var satisfiedMessage = string.Empty;
                var expectedValueToken = ValueToken.CreateNull();
                // With Operator null or any value other than AND and OR, no case matches and the
                // collection always fails with an empty message. With AND and an empty list, All
                // returns true, so an empty group passes; with OR it fails.
                switch (Operator)
                {
                    case ValidationOperator.AND:
                        // Example: three sub validations with two successes give actual text "Sub
                        // validations succeed: 2." and expected "Number of sub validations to
                        // succeed: 3.", and the group fails.
                        satisfied = subValidationResults.All(r => r.Success);
                        if (!satisfied)
                        {
                            satisfiedMessage = "Expect all sub validations to succeed.";
                        }

                        expectedValueToken = new ValueToken($"Number of sub validations to succeed: {subValidationResults.Count}.");
                        break;
                    case ValidationOperator.OR:
                        // One success is enough; the expected text is fixed and does not depend on
                        // the count.
                        satisfied = subValidationResults.Any(r => r.Success);
                        if (!satisfied)
                        {
                            satisfiedMessage = "Expect at least 1 sub validations to succeed.";
                        }

                        expectedValueToken = new ValueToken("Number of sub validations to succeed: al least 1.");
                        break;
                }

                // On success the message text stays empty, since satisfiedMessage is only filled
                // on failure.
                var validationMessageType = satisfied
                    ? ValidationMessageType.Successful
                    : ValidationMessageType.ValidationCollectionNotSucceed;
                var result = new ValidationResult
                {
                    ValidationName = Name ?? "",
                    Success = satisfied,
                    ActualValue = new ValueToken($"Sub validations succeed: {subValidationResults.Count(r => r.Success)}."),
                    ExpectedValue = expectedValueToken,
                    SubValidationResults = new SubValidationResultsCollection(subValidationResults, Operator ?? ValidationOperator.AND),
                    DetailValidationMessage = new ValidationMessage(validationMessageType, satisfiedMessage)
                };

                result.FormatCustomErrorMessage(ErrorMessage, dataItem, context);

                return result;
            }
            catch (ProjectDataSelectorException)
            {
                // Rethrown unchanged so this exception type reaches the caller instead of becoming
                // a failed result; nested collections do the same, so it passes up through every
                // level.
                throw;
            }
            catch (Exception e)
            {
                // Any other error, including one thrown inside a sub validation, yields a failed
                // TechnicalError result with null tokens and no sub results, carrying only the
                // exception message.
                _consoleLogger?.Error("Error in ValidationCollection: " + e.Message);
                return new ValidationResult
                {
                    ValidationName = Name ?? "",
                    Success = false,
                    ActualValue = ValueToken.CreateNull(),
                    ExpectedValue = ValueToken.CreateNull(),
                    DetailValidationMessage = new ValidationMessage(ValidationMessageType.TechnicalError , e.Message)
                };
            }
        }
    }
}
