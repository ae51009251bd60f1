/*
 * Pairs a message category with its display text; successful results use an empty text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Cyvovio.RuleEngine.Validations
{
    public class ValidationMessage
    {
        public ValidationMessage(ValidationMessageType type, string text)
        {
            Type = type;
            Text = text;
        }

        /// <summary>
        /// Newtonsoft writes Type as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ValidationMessageType Type { get; }

        public string Text { get; set; }

        public static ValidationMessage SuccessMessage() => new ValidationMessage(ValidationMessageType.Successful, string.Empty);
    }
}
