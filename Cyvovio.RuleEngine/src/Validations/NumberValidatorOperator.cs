/*
 * Six comparison operators, from equality to greater-than-or-equal, for numeric checks.
 */
namespace Cyvovio.RuleEngine.Validations
{
    public enum NumberValidatorOperator
    {
        EqualTo,
        NotEqualTo,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo
    }
}
