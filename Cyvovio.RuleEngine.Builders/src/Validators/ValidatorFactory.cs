/*
 * Picks a validator builder for a rule's "value" property and exposes every builder's editor
 * options. Build hands the whole config, with the factory's console logger, to the first builder
 * whose CanBuild accepts that property; when none does, it logs and returns null. GetConfigTypes
 * collects each builder's option group, sorted by label.
 */
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations.Validators;
using Serilog;
using System.Collections.Generic;
using System.Linq;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    public class ValidatorFactory : IValidatorFactory
    {
        private readonly ICyvovioRuleConsoleLogger _consoleLogger;
        private readonly IEnumerable<IValidatorBuilder> _validatorBuilders;

        public ValidatorFactory(ICyvovioRuleConsoleLogger consoleLogger, IEnumerable<IValidatorBuilder> validatorBuilders)
        {
            _consoleLogger = consoleLogger;
            _validatorBuilders = validatorBuilders;
        }

        public IValidator Build(RuleTypedValue config)
        {
            var validatorConfig = config.Properties.Find(p => p.Name.IsEqualIgnoreCase("value"));

            //Value example: string:InputContainsExpectedValue 
            var validatorConfigValueParts = validatorConfig.Value.Split(':');
            // The prefix before the colon, such as "string", is used only in the error message;
            // matching uses the property itself.
            var validatorType = validatorConfigValueParts[0];
           
            foreach (var validatorBuilder in _validatorBuilders)
            {
                if (validatorBuilder.CanBuild(validatorConfig))
                    return validatorBuilder.Build(config, _consoleLogger);
            }

            Log.Logger.Error("No builder found for Validator type: {ValidatorTpe}", validatorType);
            _consoleLogger.Error("No builder found for Validator type: " + validatorType);
            return null;
        }

        public IEnumerable<RuleFieldOption> GetConfigTypes()
        {
            // The groups are sorted by label, so the three defined in these builders come out as
            // Boolean, Float, List.
            return _validatorBuilders
                .Select(x=>x.ConfigType)
                .OrderBy(x => x.Label).ToList();
        }
    }
}
