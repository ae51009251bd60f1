/*
 * Turns an "int:Operator" setting into an IntegerValidator for whole-number comparisons. The
 * editor options from ConfigType produce the value strings, CanBuild accepts a property whose Type
 * is "int" in any case, and Build splits the value on its colon and parses the operator name.
 * Build returns null only when the value does not split into exactly two parts, and an unknown
 * operator name falls back to EqualTo. Errors go to both the console logger and Serilog's static
 * logger, and the chosen operator is logged to the console logger.
 */
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Validators;
using Serilog;
using System;
using System.Collections.Generic;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    /// <summary>
    /// Builds the whole-number check. It uses the same operator set as the float builder, but has
    /// no epsilon.
    /// </summary>
    public class IntegerValidatorBuilder : IValidatorBuilder
    {
        /// <summary>
        /// A new option tree is returned on each read, labelled "Integer" with six children, one
        /// per comparison.
        /// </summary>
        public RuleFieldOption ConfigType
        {
            get
            {
                return new RuleFieldOption()
                {
                    Label = "Integer",
                    Items = new List<RuleFieldOption>()
                    {
                        new RuleFieldOption()
                            {
                                // The part after the colon must match a NumberValidatorOperator
                                // name, or Build falls back to EqualTo.
                                Label = "int: Not equal",
                                Value = "int:NotEqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "int: Less than",
                                Value = "int:LessThan"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "int: Less than or equal",
                                Value = "int:LessThanOrEqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "int: Equal",
                                Value = "int:EqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "int: Greater than or equal",
                                Value = "int:GreaterThanOrEqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "int: Greater than",
                                Value = "int:GreaterThan"
                            }
                    }
                };
            }
        }

        /// <summary>
        /// Only the property's Type is tested, so the "int" prefix inside the value text is never
        /// checked against it.
        /// </summary>
        public bool CanBuild(RuleProperty config)
        {
            return config.Type.IsEqualIgnoreCase("int");
        }

        public IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            // If this value is null, the Split call below throws.
            string operatorAsString = config.GetPropertyValue<string>("Value");

            // "int:LessThan" splits into ["int", "LessThan"]. Any other count of parts returns
            // null below.
            string[] operatorAndValue = operatorAsString.Split(':');

            // For example, "LessThan" gives one part and "int:Less:Than" gives three, so both are
            // logged and return null.
            if( operatorAndValue.Length != 2 )
            {
                // The console logger gets the text joined into one string, while Serilog gets a
                // template with a named OperatorAsString property.
                consoleLogger.Error("Invalid operator for IntegerValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for IntegerValidator '{OperatorAsString}'", operatorAsString );

                // ValidatorFactory.Build returns this null as it is, so the Validation ends up
                // with no validator.
                return null;
            }
            
            // An unknown name is logged and replaced by EqualTo, so the validator is always
            // created once the split succeeds.
            if( !Enum.TryParse<NumberValidatorOperator>(operatorAndValue[1],out NumberValidatorOperator operatorEnum))
            {
                // The parse is case-sensitive, so "int:lessthan" lands here and becomes EqualTo. A
                // numeric string such as "1" parses even when no member has that value.
                consoleLogger.Error("Invalid operator for IntegerValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for IntegerValidator '{OperatorAsString}'", operatorAsString);
                // TryParse leaves the out value at the enum default on failure, so EqualTo is set
                // explicitly.
                operatorEnum = NumberValidatorOperator.EqualTo;
            }

            // The text shows the operator actually used, which is the fallback EqualTo after a
            // failed parse.
            var log = string.Format("Build IntegerValidator with operatorEnum: '{0}'", operatorEnum);

            consoleLogger.Information(log);

            // Only the operator is set here. The value and the expected value come from the
            // selectors that ValidationBuilder puts on the Validation.
            var answer = new IntegerValidator(consoleLogger)
            {
                Operator = operatorEnum
            };

            return answer;
        }
    }
}
