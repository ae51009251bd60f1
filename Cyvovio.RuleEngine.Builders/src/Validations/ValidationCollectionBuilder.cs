/*
 * Builds a composite validation that combines child validations with an and/or operator. Each
 * sub-validation goes to the first injected builder that accepts it. When none does, this method
 * recurses on the item as if it were itself a collection, so nested items are built depth-first.
 * The operator is read from the nested Value of the Operator property.
 */
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations;
using Serilog;
using System;
using System.Collections.Generic;

namespace Cyvovio.RuleEngine.Builders.Validations
{
    public class ValidationCollectionBuilder : IValidationCollectionBuilder
	{
		private readonly IEnumerable<IValidationBuilder> _validationBuilders;

		public ValidationCollectionBuilder(IEnumerable<IValidationBuilder> validationBuilders)
		{
			_validationBuilders = validationBuilders;
		}

		public IEnumerable<RuleConfigType> ConfigTypes
		{
			get
			{
				return new[]
				{
					new RuleConfigType
					{
						Label = "Collection",
						Value = "validationCollection",
						Fields = new List<RuleField>
							{
								new RuleField
								{
									Name = "Operator",
									Label = "Operator",
									Type = FieldType.Select,
									Options = new List<RuleFieldOption>
										{
											new RuleFieldOption { Label = "and", Value = "and" },
											new RuleFieldOption { Label = "or", Value = "or" }
										},
									Required = true
								}
							}
					}
				};
			}
		}
		
		public bool CanBuild(RuleValidationItem config)
		{
			return config.Type.IsEqualIgnoreCase("validationCollection");
		}

		public IValidation Build(RuleValidationItem config, ICyvovioRuleConsoleLogger consoleLogger)
		{
			var validations = new List<IValidation>();
            foreach (var validation in config.SubValidations)
            {
                IValidation builtValidation = null;
                // Builder order matters: the first one whose CanBuild returns true wins, even if
                // later builders would also match.
                foreach (var builder in _validationBuilders)
                    if (builder.CanBuild(validation))
                    {
                        builtValidation = builder.Build(validation, consoleLogger);
                        break;
                    }

                // A fallback item with no SubValidations yields an empty collection, provided it
                // carries an Operator property.
                if (builtValidation == null)
                    builtValidation = Build(validation, consoleLogger);
                validations.Add(builtValidation);
            }

			var operatorProperty = config.Properties.Find(x => x.Name.IsEqualIgnoreCase("Operator"));
			// The value is uppercased before parsing, so the editor value "and" becomes "AND".
			// Enum.Parse then matches it case-sensitively against the ValidationOperator names and
			// throws if none matches.
			var operatorValue = operatorProperty.Value.Properties.Find(x => x.Name.IsEqualIgnoreCase("Value")).Value.ToUpper();
			var @operator = (ValidationOperator)Enum.Parse(typeof(ValidationOperator), operatorValue);

			IValidation validationCollection = new ValidationCollection(consoleLogger)
			{
				Name = config.Name,
				ErrorMessage = config.ErrorMessage,
				Validations = validations,
				Operator = @operator
			};

			return validationCollection;
		}
	}
}
