/*
 * Nine string checks on a selected value: equality, containment either way, emptiness, or a match.
 */
namespace Cyvovio.RuleEngine.Validations.Validators
{
    public enum StringValidationOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        InputContainsExpectedValue,
        InputNotContainsExpectedValue,
        InputValueIsPartOfExpectedValue,
        InputValueIsNotPartOfExpectedValue,
        ShouldBeEmpty,
        ShouldNotBeEmpty,
        Matches
    }
}
