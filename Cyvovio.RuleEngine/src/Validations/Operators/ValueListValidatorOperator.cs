/*
 * Operators that check a value, or each of its words, against a list.
 */
namespace Cyvovio.RuleEngine.Validations.Operators
{
    public enum ValueListValidatorOperator
    {
        IsIn,
        IsNotIn,
        IsEqual,
        IsNotEqual,
        AnyWordIsContainedInList,
        NoWordIsContainedInList
    }
}
