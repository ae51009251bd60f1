/*
 * Turns a "string:Operator" setting into a StringValidator for text comparisons such as equality,
 * containment, part-of, emptiness and matching. CanBuild accepts a "string" Type, and Build needs
 * exactly one colon in the value, or it logs and returns null. The operator name is parsed with a
 * fallback to IsEqualTo, and IgnoreCasing is set from a fixed text. Errors go to both the console
 * logger and Serilog's static logger.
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
    /// Builds the text check. Case is always ignored, because no setting is read for it.
    /// </summary>
    public class StringValidatorBuilder : IValidatorBuilder
    {
        /// <summary>
        /// A new option tree labelled "String" is built on each read, with nine operator choices.
        /// </summary>
        public RuleFieldOption ConfigType
        {
            get
            {
                return new RuleFieldOption()
                {
                    Label = "String",
                    Items = new List<RuleFieldOption>()
                    {
                        new RuleFieldOption()
                        {
                            // The part after the colon must match a StringValidationOperator name,
                            // or Build falls back to IsEqualTo.
                            Label = "string: Equal",
                            Value = "string:IsEqualTo"
                        },
                                    new RuleFieldOption()
                        {
                            Label = "string: Not equal",
                            Value = "string:IsNotEqualTo"
                        },
                        new RuleFieldOption()
                        {
                            Label = "string: Contains",
                            Value = "string:InputContainsExpectedValue"
                        },
                                    new RuleFieldOption()
                        {
                            Label = "string: Not contains",
                            Value = "string:InputNotContainsExpectedValue"
                        },
                        new RuleFieldOption()
                        {
                            Label = "string: Part of",
                            Value = "string:InputValueIsPartOfExpectedValue"
                        },
                                    new RuleFieldOption()
                        {
                            Label = "string: Not part of",
                            Value = "string:InputValueIsNotPartOfExpectedValue"
                        },
                        new RuleFieldOption()
                        {
                            Label = "string: Empty",
                            Value = "string:ShouldBeEmpty"
                        },
                                    new RuleFieldOption()
                        {
                            Label = "string: Not empty",
                            Value = "string:ShouldNotBeEmpty"
                        },
                        new RuleFieldOption()
                        {
                            Label = "string: Matches",
                            Value = "string:Matches"
                        }
                    }
                };
            }
        }

        public bool CanBuild(RuleProperty config)
        {
            // The Type is matched in any case, so "String" and "STRING" are accepted.
            return config.Type.IsEqualIgnoreCase("string");
        }

        public IValidator Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
        {
            // If this value is null, the Split call below throws.
            string operatorAsString = config.GetPropertyValue<string>("Value");
            // Fixed at "true", so the parse below always succeeds and IgnoreCasing is always true.
            string ignoreCasingAsString = "true";
        
            // For example, "string:Matches" gives ["string", "Matches"], while "string:Matches:x"
            // gives three parts and returns null.
            string[] operatorAndValue = operatorAsString.Split(':');

            if (operatorAndValue.Length != 2)
            {
                // These log texts name the list validator even though this builder makes the text
                // check.
                consoleLogger.Error("Invalid operator for list validator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for list validator '{OperatorAsString}'", operatorAsString);

                return null;
            }
            
            // An unknown name is logged and falls back to IsEqualTo.
            if (!Enum.TryParse<StringValidationOperator>(operatorAndValue[1], out StringValidationOperator operatorEnum))
            {
                // The parse is case-sensitive, so "string:isequalto" is logged and then runs as
                // IsEqualTo. A numeric string is accepted without being checked against the
                // defined members.
                consoleLogger.Error("Invalid operator for list validator '" + operatorAsString + "'");
                Log.Logger.Error("Invalid operator for list validator '{OperatorAsString}'", operatorAsString);
                // TryParse sets the out value to the enum default on failure, so IsEqualTo is set
                // explicitly.
                operatorEnum = StringValidationOperator.IsEqualTo;
            }

            if (!bool.TryParse(ignoreCasingAsString, out bool ignoreCasingBool))
            {
                consoleLogger.Error("Invalid value for ignoreCase: '" + ignoreCasingAsString+ "'.");
                Log.Logger.Error("Invalid value for ignoreCase: '{IgnoreCaseAsString}'", ignoreCasingAsString);
                // This fallback is also true, so IgnoreCasing would stay true even if the fixed
                // text above did not parse.
                ignoreCasingBool = true;
            }

            // This log line names InListValidator although it is a StringValidator that gets
            // built.
            var log = string.Format("Build InListValidator with operatorEnum: '{0}'", operatorEnum);

            // The success line goes to the console logger only, not to Serilog.
            consoleLogger.Information(log);

            // Operator and casing are set here. The value and the expected text come from the
            // Validation's selectors, which ValidationBuilder sets.
            var answer = new StringValidator(consoleLogger)
            {
                Operator = operatorEnum,
                IgnoreCasing = ignoreCasingBool
            };

            // This validator is returned as it is through ValidatorFactory.Build into the
            // Validation.
            return answer;
        }
    }
}
