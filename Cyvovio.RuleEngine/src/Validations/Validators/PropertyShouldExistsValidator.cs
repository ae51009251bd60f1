/*
 * Checks whether a property is present on an element by testing whether the selected value is
 * undefined, with ShouldExistOperator choosing which outcome is wanted.
 */
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Validations.Validators
{
    public class PropertyShouldExistsValidator : BaseValidator<string>
    {
        public bool ShouldExistOperator { get; set; }

        public PropertyShouldExistsValidator(ICyvovioRuleConsoleLogger consoleLogger) : base(ValueTokenType.Property, consoleLogger)
        {
        }

        /// <summary>
        /// The string-based base overload throws, so callers must use the single ValueToken
        /// overload below.
        /// </summary>
        protected override (bool, ValidationMessage) Validate(string actualValue, string expectedValue)
        {
            throw new System.NotImplementedException("PropertyShouldExistsValidator: this method should not be executed for this validator.");
        }

        public (bool, ValidationMessage) Validate(ValueToken actualValue)
        {
            // True with an undefined value fails as PropertyShouldExist, and false with any
            // defined value fails as PropertyShouldNotExist. The other two combinations fall
            // through to success.
            switch (ShouldExistOperator)
            {
                case true when actualValue.Type == ValueTokenType.Undefined:
                    return (false, new ValidationMessage(ValidationMessageType.PropertyShouldExist, "There should be a property on this element."));
                
                case false when actualValue.Type != ValueTokenType.Undefined:
                    return (false, new ValidationMessage(ValidationMessageType.PropertyShouldNotExist, "There should not be a property on this object."));
            }
            
            return (true, ValidationMessage.SuccessMessage());
        }
    }
}
