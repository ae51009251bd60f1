/*
 * Turns a "propertyShouldExist:True" or "propertyShouldExist:False" setting into a
 * PropertyShouldExistsValidator. Its ShouldExistOperator flag says whether the field must be
 * present or absent. Build returns null only when the value does not split into exactly two parts.
 */
using Cyvovio.Core;


using System.Collections.Generic;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Validators;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Serilog;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    /// <summary>
    /// Builds the field-presence check. It reads a True or False flag, not an enum.
    /// </summary>
    public class PropertyShouldExistValidatorBuilder : IValidatorBuilder
    {
        public bool CanBuild(RuleProperty config)
        {
            // The Type is matched in any case.
            return config.Type.IsEqualIgnoreCase("propertyShouldExist");
        }


        public IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            string operatorAsString = config.GetPropertyValue<string>("Value");
            // For example, "propertyShouldExist:True" gives ["propertyShouldExist", "True"], and
            // the prefix is not checked.
            string[] operatorAndValue = operatorAsString.Split(':');
            
            if (operatorAndValue.Length != 2)
            {
                consoleLogger.Error("Invalid operator for PropertyShouldExistValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for PropertyShouldExistValidator '{OperatorAsString}'", operatorAsString);
                return null;
            }

            // Both branches build the same type with the console logger and differ only in the
            // flag.
            PropertyShouldExistsValidator validator;
            // The comparison is exact and case-sensitive. "true", "TRUE" or any other text gives a
            // should-not-exist check, with no logging.
            if (operatorAndValue[1] == "True")
            {
                validator = new PropertyShouldExistsValidator(consoleLogger);
                validator.ShouldExistOperator = true;
            }
            else
            {
                validator = new PropertyShouldExistsValidator(consoleLogger);
                // Reached for "False" and also for any other text after the colon. Unlike the
                // enum-based builders, no success line is logged.
                validator.ShouldExistOperator = false;
            }

            return validator;
        }

        /// <summary>
        /// A new option tree labelled "Property" is built on each read, and it has two choices.
        /// </summary>
        public RuleFieldOption ConfigType
        {
            get
            {
                return new RuleFieldOption()
                {
                    Label = "Property",
                    Items = new List<RuleFieldOption>()
                    {
                        new RuleFieldOption()
                        {
                            // These values must keep the exact "True" or "False" spelling, because
                            // Build compares them literally.
                            Label = "should exists",
                            Value = "propertyShouldExist:True"
                        },
                        new RuleFieldOption()
                        {
                            Label = "should not exists",
                            Value = "propertyShouldExist:False"
                        }
                    }
                };
            }
        }
    }
}
