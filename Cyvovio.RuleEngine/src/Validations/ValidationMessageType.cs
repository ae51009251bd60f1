/*
 * Each outcome a check can report, paired through its Description attribute with the English text
 * that a result message is built from.
 */
using System.ComponentModel;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// Kind of outcome of a check. Each description is the format string that
    /// ValidationMessageProvider fills: {0} the input value, {1} the expected value.
    /// </summary>
    public enum ValidationMessageType
    {
        [Description("Successful.")] Successful,
        /// <summary>
        /// Only {0} appears here, so the expected value argument goes unused.
        /// </summary>
        [Description("Technical error: {0}")] TechnicalError,
        [Description("Error in the jsonata query.")] JsonataError,
        /// <summary>
        /// ValidationResult.ExpectedValueException passes the expected token's ValueAsString as
        /// {1}, so the failed selection's explanation lands here.
        /// </summary>
        [Description("The expected value could not be selected: {1}")] ExpectedValueException,
        [Description("Value '{0}' and expected value '{1}' are of incompatible types.")] IncompatibleTypes,
        /// <summary>
        /// ValidationResult.UnsupportedType appends the two token types and the validator's type
        /// after this text.
        /// </summary>
        [Description("Value '{0}' and expected value '{1}' are of an unsupported type.")] UnsupportedType,
        /// <summary>
        /// Takes no placeholders; a collection's SubValidationResults carry the individual
        /// outcomes.
        /// </summary>
        [Description("Not enough sub validations succeeded.")] ValidationCollectionNotSucceed,
        [Description("There is no value to validate.")] ValueIsUndefined,
        [Description("Value '{0}' should be equal to '{1}'.")] ValueShouldBeEqualTo,
        [Description("Value '{0}' should not be equal to '{1}'.")] ValueShouldNotBeEqualTo,
        [Description("Value '{0}' should be less than '{1}'.")] ValueShouldBeLessThan,
        [Description("Value '{0}' should be less than or equal to '{1}'.")] ValueShouldBeLessThanOrEqualTo,
        [Description("Value '{0}' should be greater than '{1}'.")] ValueShouldBeGreaterThan,
        [Description("Value '{0}' should be greater than or equal to '{1}'.")] ValueShouldBeGreaterThanOrEqualTo,
        /// <summary>
        /// Here the input must sit inside the expected string; the two ExpectedString members below
        /// reverse that direction.
        /// </summary>
        [Description("Value '{0}' should be a part of '{1}'.")] InputStringShouldBeAPartOfExpectedString,
        [Description("Value '{0}' should not be a part of '{1}'.")] InputStringShouldNotBeAPartOfExpectedString,
        [Description("Value '{0}' should contain '{1}'.")] ExpectedStringShouldBeAPartOfInputString,
        [Description("Value '{0}' should not contain '{1}'.")] ExpectedStringShouldNotBeAPartOfInputString,
        [Description("Value '{0}' should be empty.")] ValueShouldBeEmpty,
        /// <summary>
        /// Leaves out {0}, as ValueShouldNotBeNull does.
        /// </summary>
        [Description("Value should not be empty.")] ValueShouldNotBeEmpty,
        [Description("Value '{0}' should match '{1}'.")] ValueShouldMatch,
        [Description("Value '{0}' should be in the list '{1}'.")] ValueShouldBeInList,
        [Description("Value '{0}' should not be in the list '{1}'.")] ValueShouldNotBeInList,
        [Description("A word of '{0}' should be in the list '{1}'.")] AnyWordIsContainedInList,
        [Description("No word of '{0}' should be in the list '{1}'.")] NoWordIsContainedInList,
        [Description("Value '{0}' should be null.")] ValueShouldBeNull,
        [Description("Value should not be null.")] ValueShouldNotBeNull,
        /// <summary>
        /// The two property messages take no placeholders; Property tokens only ask whether a value
        /// exists.
        /// </summary>
        [Description("There should be a property on this element.")] PropertyShouldExist,
        [Description("There should not be a property on this element.")] PropertyShouldNotExist
    }
}
