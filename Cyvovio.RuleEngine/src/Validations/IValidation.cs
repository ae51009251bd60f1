using Cyvovio.RuleEngine.Selectors;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// One check of a rule (or a group of them) run on one element of the model data.
    /// </summary>
    public interface IValidation
    {
        string Name { get; set; }

        Selector ValueToValidate { get; set; }

        Selector ExpectedValue { get; set; }

        /// <summary>
        /// Custom error message; {{ query }} placeholders are filled from the element.
        /// </summary>
        string ErrorMessage { get; set; }

        ValidationResult Validate(JToken dataItem, RuleContext context);
    }
}
