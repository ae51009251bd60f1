namespace Cyvovio.RuleEngine.Validations.Validators
{
    /// <summary>
    /// The config names the operators Is and IsNot; the validator tests for IsEqual, so Is is the
    /// same member.
    /// </summary>
    public enum BooleanValidatorOperator
    {
        IsEqual = 0,
        Is = IsEqual,
        IsNot = 1
    }
}
