using Cyvovio.Json;
using Cyvovio.RuleEngine.Selectors;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// Outcome of one validation on one element: the compared values, the message and, for a
    /// collection, the results of its sub validations.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult()
        {
        }

        public ValidationResult(bool success, ValueToken actualValue, ValueToken expectedValue, ValidationMessage validationMessage)
        {
            Success = success;
            ActualValue = actualValue;
            ExpectedValue = expectedValue;
            DetailValidationMessage = validationMessage;
        }

        public ValidationResult(bool success, string actualValue, string expectedValue, ValidationMessage validationMessage)
            : this(success, new ValueToken(actualValue), new ValueToken(expectedValue), validationMessage)
        {
        }

        public string ValidationName { get; set; }

        public bool Success { get; set; }

        public ValueToken ActualValue { get; set; }

        public ValueToken ExpectedValue { get; set; }

        public ValidationMessage DetailValidationMessage { get; set; }

        /// <summary>
        /// The rule's custom error message with its {{ }} placeholders filled from the element;
        /// null when the rule has none or the validation succeeded.
        /// </summary>
        public string CustomErrorMessage { get; set; }

        public SubValidationResultsCollection SubValidationResults { get; set; }

        public static ValidationResult IncompatibleTypes(ValueToken actualValue, ValueToken expectedValue) =>
            new ValidationResult(false, actualValue, expectedValue, ValidationMessageProvider.GetValidationMessage(ValidationMessageType.IncompatibleTypes, actualValue.ToString(), expectedValue.ToString()));

        /// <summary>
        /// The values can not be compared as <paramref name="validatorType"/>, the type the
        /// validator works with.
        /// </summary>
        public static ValidationResult UnsupportedType(ValueToken actualValue, ValueToken expectedValue, ValueTokenType validatorType)
        {
            var message = ValidationMessageProvider.GetValidationMessage(ValidationMessageType.UnsupportedType, actualValue.ToString(), expectedValue.ToString());
            message.Text += $" Types '{actualValue.Type}' and '{expectedValue.Type}' can not be compared as '{validatorType}'.";
            return new ValidationResult(false, actualValue, expectedValue, message);
        }

        public static ValidationResult ExpectedValueException(ValueToken actualValue, ValueToken expectedValue) =>
            new ValidationResult(false, actualValue, expectedValue, ValidationMessageProvider.GetValidationMessage(ValidationMessageType.ExpectedValueException, actualValue.ToString(), expectedValue.ValueAsString));

        /// <summary>
        /// Fills CustomErrorMessage for a failed validation: each {{ query }} in
        /// <paramref name="errorMessage"/> is replaced by the query's result on the element.
        /// </summary>
        public void FormatCustomErrorMessage(string errorMessage, JToken dataItem, RuleContext context)
        {
            if (Success || string.IsNullOrEmpty(errorMessage))
            {
                return;
            }

            CustomErrorMessage = QueryHelpers.BuildDynamicQueryWithDataFromItem(errorMessage, dataItem);
        }
    }
}
