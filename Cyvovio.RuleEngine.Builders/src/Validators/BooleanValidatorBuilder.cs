/*
 * Describes the two boolean validator choices for the editor and builds a BooleanValidator from a
 * selected "type:Operator" value. The part after the colon picks the operator. A value that does
 * not split into two parts yields null, while an unknown operator name is logged and replaced by
 * Is.
 */
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Validators;
using Serilog;
using System;
using System.Collections.Generic;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    public class BooleanValidatorBuilder : IValidatorBuilder
    {
        public RuleFieldOption ConfigType
        {
            get { return new RuleFieldOption()
                {
                           Label = "Boolean",
                           Items = new List<RuleFieldOption>()
                    {
                        new RuleFieldOption()
                        {
                            Label = "boolean: Is",
                            Value = "bool:Is"
                        },
                                   new RuleFieldOption()
                        {
                            Label = "boolean: Is not",
                            Value = "bool:IsNot"
                        }
                    }
                }; }
        }

        /// <summary>
        /// Matches on the property's Type, not on the prefix of its Value; the validator factory
        /// relies on this check to route the config here.
        /// </summary>
        public bool CanBuild(RuleProperty config)
        {
            return config.Type.IsEqualIgnoreCase("bool");
        }

        public IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            string operatorAsString = config.GetPropertyValue<string>("Value");
            // "bool:IsNot" splits into ["bool", "IsNot"]. A value with no colon, or with two
            // colons such as "bool:Is:x", fails the length check.
            string[] operatorAndValue = operatorAsString.Split(':');

            if (operatorAndValue.Length != 2)
            {
                consoleLogger.Error("Invalid operator for BooleanValidator '" + operatorAsString + "'");
                // Errors go both to the per-rule console logger and to Serilog's static logger,
                // not to an injected one.
                Log.Logger.Error("Invalid operator for BooleanValidator '{OperatorAsString}'", operatorAsString);

                return null;
            }

            // Parsing is case-sensitive and also accepts numeric strings. So "bool:isnot" falls
            // back to Is, while a digit string is taken as the enum's underlying number.
            if (!Enum.TryParse<BooleanValidatorOperator>(operatorAndValue[1], out BooleanValidatorOperator operatorEnum))
            {
                consoleLogger.Error("Invalid operator for BooleanValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for BooleanValidator {OperatorAsString}", operatorAsString);
                
                operatorEnum = BooleanValidatorOperator.Is;
            }

            var log = string.Format("Build BooleanValidator with operatorEnum: '{0}'", operatorEnum);

            consoleLogger.Information(log);

            var answer = new BooleanValidator(consoleLogger)
            {
                Operator = operatorEnum,
            };

            return answer;
        }
    }
}
