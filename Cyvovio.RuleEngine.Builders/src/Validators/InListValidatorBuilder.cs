/*
 * Describes the six list-membership choices for the editor and builds an InListValidator from a
 * selected "list:Operator" value. Building splits the value on its colon, requires exactly two
 * parts and returns null otherwise. It then parses the second part as a
 * ValueListValidatorOperator, falling back to IsIn after logging when the name is unknown. The
 * validator carries only the operator.
 */
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations.Operators;
using Cyvovio.RuleEngine.Validations.Validators;
using Serilog;
using System;
using System.Collections.Generic;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    public class InListValidatorBuilder : IValidatorBuilder
    {
        public RuleFieldOption ConfigType
        {
            get
            {
                // The text after "list:" in each option value has to equal a
                // ValueListValidatorOperator name, because Build parses that suffix
                // case-sensitively; the labels are free text for display.
                return new RuleFieldOption()
                {
                    Label = "List",
                    Items = new List<RuleFieldOption>()
                    {
                        new RuleFieldOption()
                        {
                            Label = "list: In",
                            Value = "list:IsIn"
                        },
                                    new RuleFieldOption()
                        {
                            Label = "list: Not in",
                            Value = "list:IsNotIn"
                        },
                        new RuleFieldOption()
                        {
                            Label = "list: Equals",
                            Value = "list:IsEqual"
                        },
                                    new RuleFieldOption()
                        {
                            Label = "list: Not equal",
                            Value = "list:IsNotEqual"
                        },
                        new RuleFieldOption()
                        {
                            Label = "list: Any of the words are contained in the list",
                            Value = "list:AnyWordIsContainedInList"
                        },
                                    new RuleFieldOption()
                        {
                            Label = "list: None of the words are contained in the list",
                            Value = "list:NoWordIsContainedInList"
                        }
                    }
                };
            }
        }

        public bool CanBuild(RuleProperty config)
        {
            // A property whose Type is "List" or "LIST" also matches, since the comparison ignores
            // case.
            return config.Type.IsEqualIgnoreCase("list");
        }

        public IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            string operatorAsString = config.GetPropertyValue<string>("Value");
            // "list:IsNotIn" gives ["list", "IsNotIn"]; an empty string gives one part, so the
            // method returns null.
            string[] operatorAndValue = operatorAsString.Split(':');

            if (operatorAndValue.Length != 2)
            {
                consoleLogger.Error("Invalid operator for InListValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for InListValidator '{OperatorAsString}'", operatorAsString);

                return null;
            }

            // The parse is case-sensitive: "list:isin" is logged and falls back to IsIn.
            if (!Enum.TryParse<ValueListValidatorOperator>(operatorAndValue[1], out ValueListValidatorOperator operatorEnum))
            {
                consoleLogger.Error("Invalid operator for InListValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for InListValidator '{OperatorAsString}'", operatorAsString);

                // A misspelt name such as "list:isnotin" therefore builds an IsIn check, the
                // opposite of the one named.
                operatorEnum = ValueListValidatorOperator.IsIn;
            }

            var log = string.Format("Build InListValidator with operatorEnum: '{0}'", operatorEnum);

            consoleLogger.Information(log);

            var answer = new InListValidator(consoleLogger)
            {
                Operator = operatorEnum                
            };

            return answer;
        }
    }
}
