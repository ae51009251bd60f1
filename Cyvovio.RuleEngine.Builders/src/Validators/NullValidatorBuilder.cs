/*
 * Turns a "null:Operator" setting into a NullValidator that checks whether a value is empty. Build
 * needs exactly one colon in the value, or it logs and returns null. After that it parses the
 * operator name, falls back to ShouldNotBeNull when the name is unknown, and always returns a
 * validator.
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
    /// Builds the empty-value check.
    /// </summary>
    public class NullValidatorBuilder : IValidatorBuilder
    {
        /// <summary>
        /// A new option tree is built on each read. Its two Value strings are what Build later
        /// splits.
        /// </summary>
        public RuleFieldOption ConfigType
        {
            get
            {
                return new RuleFieldOption()
                {
                    Label = "Null",
                    Items = new List<RuleFieldOption>()
                    {
                        new RuleFieldOption()
                                    {
                                        // The part after the colon must match a
                                        // NullValidationOperator name.
                                        Label = "null: Should be null",
                                        Value = "null:ShouldBeNull"
                                    },
                        new RuleFieldOption()
                        {
                                          Label = "null: Should not be null",
                            Value = "null:ShouldNotBeNull"
                        },
                    }
                };
            }
        }

        public bool CanBuild(RuleProperty config)
        {
            // The Type is matched in any case, so "NULL" is accepted too.
            return config.Type.IsEqualIgnoreCase("null");
        }

        public IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            string operatorAsString = config.GetPropertyValue<string>("Value");
            
            // For example, "null:ShouldBeNull" gives ["null", "ShouldBeNull"], and a bare
            // "ShouldBeNull" gives one part.
            string[] operatorAndValue = operatorAsString.Split(':');
            if (operatorAndValue.Length != 2)
            {
                consoleLogger.Error("Invalid operator for NullValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for NullValidator '{OperatorAsString}'", operatorAsString);

                return null;
            }
            
            // When the name is unknown, the fallback is ShouldNotBeNull.
            if (!Enum.TryParse<NullValidationOperator>(operatorAndValue[1],out NullValidationOperator operatorEnum))
            {
                // The parse is case-sensitive, so "null:shouldbenull" is logged and then runs as
                // ShouldNotBeNull, the opposite of the check it names.
                consoleLogger.Error("Invalid operator for NullValidator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for NullValidator {OperatorAsString}", operatorAsString);
                
                operatorEnum = NullValidationOperator.ShouldNotBeNull;
            }

            var log = string.Format("Build NullValidator with operatorEnum: '{0}'", operatorEnum);

            consoleLogger.Information(log);

            // The validator holds only the operator, and the value to test comes from the
            // Validation's selector.
            var answer = new NullValidator(consoleLogger)
            {
                Operator = operatorEnum
            };
            
            return answer;
        }
    }
}
