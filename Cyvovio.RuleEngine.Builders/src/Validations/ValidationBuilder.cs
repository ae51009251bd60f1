/*
 * Builds a single value-versus-expected check from a rule config item. ConfigTypes describes the
 * three fields an editor must supply, taking the validator choices from the validator factory.
 * CanBuild claims items whose type is "Validation" in any case. Build looks up the same three
 * properties by name, turns the two value fields into selectors and the validator field into a
 * validator, and assembles them with the injected logger.
 */
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Builders.Selectors;
using Cyvovio.RuleEngine.Builders.Validators;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Validators;
using Serilog;
using System.Collections.Generic;
using System.Linq;

namespace Cyvovio.RuleEngine.Builders.Validations
{
    public class ValidationBuilder : IValidationBuilder
    {
        private readonly ISelectorFactory _selectorFactory;
        private readonly IValidatorFactory _validatorFactory;
        private readonly ILogger _logger;

        /// <summary>
        /// Rebuilt on every read, so each access queries the validator factory again and returns
        /// fresh objects.
        /// </summary>
        public IEnumerable<RuleConfigType> ConfigTypes
        {
            get
            {
                return new[]
                {
                    new RuleConfigType
                    {
                        Label = "Validation",
                        Value = "validation",
                        Fields = new List<RuleField>
                        {
                            new RuleField
                            {
                                // These field names differ in case from the lookups in Build,
                                // which still find them because Build compares names ignoring
                                // case.
                                Name = "valueToValidate",
                                Type = FieldType.Selector,
                                Label = "Value to validate",
                                Required = true
                            },
                            new RuleField
                            {
                                Name = "Validator",
                                Type = FieldType.Autocomplete,
                                Label = "Validator",
                                Options = _validatorFactory.GetConfigTypes().ToList(),
                                Required = true
                            },
                            new RuleField
                            {
                                Name = "expectedValue",
                                Type = FieldType.Selector,
                                Label = "Expected value",
                                Required = true
                            }
                        }
                    }
                };
            }
        }

        public ValidationBuilder(ISelectorFactory selectorFactory, IValidatorFactory validatorFactory, ILogger logger)
        {
            _selectorFactory = selectorFactory;
            _validatorFactory = validatorFactory;
            _logger = logger;
        }

        public bool CanBuild(RuleValidationItem config)
        {
            return config.Type.IsEqualIgnoreCase("Validation");
        }

        /// <summary>
        /// Each of the three properties must be present: Find returns null for a missing name, and
        /// the .Value access that follows then throws.
        /// </summary>
        public IValidation Build(RuleValidationItem config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            var valueToValidateConfig = config.Properties.Find(x => x.Name.IsEqualIgnoreCase("ValueToValidate"));
            var valueToValidateSelector = _selectorFactory.Build(valueToValidateConfig.Value);

            var expectedValueConfig = config.Properties.Find(x => x.Name.IsEqualIgnoreCase("ExpectedValue"));
            var expectedValueSelector = _selectorFactory.Build(expectedValueConfig.Value);

            var validatorConfig = config.Properties.Find(x => x.Name.IsEqualIgnoreCase("Validator"));
            // The validator factory may return null when no validator builder matches, and that
            // null is stored on the validation unchanged.
            var validator = _validatorFactory.Build(validatorConfig.Value);

            // The console logger comes with each call, while the Serilog logger is the one
            // injected at construction.
            return new Validation(consoleLogger, _logger)
            {
                Name = config.Name,
                ErrorMessage = config.ErrorMessage,
                Validator = validator,
                ExpectedValue = expectedValueSelector,
                ValueToValidate = valueToValidateSelector,
            };
        }
    }
}
