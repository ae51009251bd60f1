using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    /// <summary>
    /// Compares a selected value with an expected value.
    /// </summary>
    public interface IValidator
    {
        ValidationResult Validate(ValueToken valueToValidate, ValueToken expectedValue);
    }
}
