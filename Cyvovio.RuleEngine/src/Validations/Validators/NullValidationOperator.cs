/*
 * The two null checks: the selected value must be null, or must not be.
 */
namespace Cyvovio.RuleEngine.Validations.Validators
{
    public enum NullValidationOperator
    {
        ShouldBeNull,
        ShouldNotBeNull
    }
}
