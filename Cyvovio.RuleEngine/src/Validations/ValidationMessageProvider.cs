/*
 * Produces a message by treating the text GetEnumDescription returns for the type as a format
 * template.
 */
using Cyvovio.Core;
using Cyvovio.RuleEngine.Validations.Validators;

namespace Cyvovio.RuleEngine.Validations
{
    public static class ValidationMessageProvider
    {
        public static ValidationMessage GetValidationMessage(ValidationMessageType type, string inputValue, string expectedValue)
        {
            var description = type.GetEnumDescription();
            // The actual value fills {0} and the expected value fills {1}; a template using a
            // higher index makes string.Format throw.
            return new ValidationMessage(type, string.Format(description, inputValue, expectedValue));
        }
    }
}
