/*
 * Describes the six float comparison choices for the editor and builds a FloatValidator from a
 * selected "float:Operator" value plus an optional epsilon. The epsilon is read first, then the
 * operator, and each failure is logged to both the console logger and Serilog. A bad epsilon keeps
 * the default and an unknown operator name falls back to EqualTo. Only a value that does not split
 * into exactly two parts returns null.
 */
using Cyvovio.Core;

using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations.Validators;
using Cyvovio.RuleEngine.Validations;
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cyvovio.RuleEngine.Builders.Validators
{
    public class FloatValidatorBuilder : IValidatorBuilder
    {
        public RuleFieldOption ConfigType
        {
            get
            {
                return new RuleFieldOption()
                {
                    Label = "Float",
                    Items = new List<RuleFieldOption>()
                    {
                        new RuleFieldOption()
                            {
                                Label = "float: Not equal",
                                Value = "float:NotEqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "float: Less than",
                                Value = "float:LessThan"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "float: Less than or equal",
                                Value = "float:LessThanOrEqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "float: Equal",
                                Value = "float:EqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "float: Greater than or equal",
                                Value = "float:GreaterThanOrEqualTo"
                            },
                                                    new RuleFieldOption()
                            {
                                Label = "float: Greater than",
                                Value = "float:GreaterThan"
                            }
                    }
                };
            }
        }

        /// <summary>
        /// Routing depends on the property's Type equalling "float" in any case.
        /// </summary>
        public bool CanBuild(RuleProperty config)
        {
            return config.Type.IsEqualIgnoreCase("float");
        }

        public IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            string operatorAsString = config.GetPropertyValue<string>("Value");
            string epsilonAsString = config.GetPropertyValue<string>("Epsilon");
            // This is the default tolerance, used when the Epsilon property is absent, empty or
            // cannot be parsed.
            var epsilon = 0.001f;

            if (!string.IsNullOrEmpty(epsilonAsString))
            {
                float epsilonAsFloat; 
                // Read with the invariant culture, so "0.01" gives the same epsilon on every machine.
                var epsilonParseSucceeded = float.TryParse(epsilonAsString, NumberStyles.Float, CultureInfo.InvariantCulture, out epsilonAsFloat);
                // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
                // whitespace, but no thousands separator. So "1e-3" gives 0.001, while "1,000"
                // fails.
                if (epsilonParseSucceeded)
                {
                    epsilon = epsilonAsFloat;
                }
                else
                {
                    // The failure is logged but not fatal, and epsilon stays at 0.001. Because
                    // this runs before the operator check, a bad epsilon is reported even when the
                    // method then returns null.
                    consoleLogger.Error("Invalid epsilon for FloatValidator '" + epsilonAsString + "'");
                    Log.Logger.Error("Invalid epsilon for FloatValidator '{EpsilonAsString}'", epsilonAsString);
                }
            }

            // "float:LessThanOrEqualTo" splits into two parts, and the second selects
            // NumberValidatorOperator.LessThanOrEqualTo.
            string[] operatorAndValue = operatorAsString.Split(':');

            if (operatorAndValue.Length != 2)
            {
                consoleLogger.Error("Invalid operator for FloatValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for FloatValidator '{OperatorAsString}'", operatorAsString);

                return null;
            }

            // The parse is case-sensitive, so "float:lessthan" is logged and becomes EqualTo
            // rather than LessThan.
            if (!Enum.TryParse<NumberValidatorOperator>(operatorAndValue[1], out NumberValidatorOperator operatorEnum))
            {
                consoleLogger.Error("Invalid operator for FloatValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for FloatValidator {OperatorAsString}", operatorAsString);
                
                operatorEnum = NumberValidatorOperator.EqualTo;
            }

            var log = string.Format("Build FloatValidator with operatorEnum: '{0}'", operatorEnum);

            consoleLogger.Information(log);

            // The validator receives only the epsilon and the operator; the prefix before the
            // colon plays no part in building it.
            var answer = new FloatValidator(consoleLogger)
            {
                Epsilon = epsilon,
                Operator = operatorEnum
            };

            return answer;
        }
    }
}
