/*
 * Resolves a RuleValidationItem into an IValidation by trying single-validation builders first and
 * collection builders second, and returns the first match. It also gathers the config types from
 * both kinds of builder, sorted by label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Validations;
using Serilog;

namespace Cyvovio.RuleEngine.Builders.Validations;

public class ValidationFactory : IValidationFactory
{
    private readonly ICyvovioRuleConsoleLogger _consoleLogger;
    private readonly IEnumerable<IValidationBuilder> _validationBuilders;
    private readonly IEnumerable<IValidationCollectionBuilder> _validationCollectionBuilders;
    
    public ValidationFactory(ICyvovioRuleConsoleLogger consoleLogger, IEnumerable<IValidationBuilder> validationBuilders, IEnumerable<IValidationCollectionBuilder> validationCollectionBuilders)
    {
        _consoleLogger = consoleLogger;
        _validationBuilders = validationBuilders;
        _validationCollectionBuilders = validationCollectionBuilders;
    }
    
    public IValidation Build(RuleValidationItem config)
    {
        // A null config returns null without logging. Only a non-null config with no matching
        // builder is logged as an error.
        if (config != null)
        {
            foreach (var validationBuilder in _validationBuilders)
            {
                if (validationBuilder.CanBuild(config))
                {
                    return validationBuilder.Build(config, _consoleLogger);
                }
            }
            
            // Collection builders are consulted only after every single builder has declined, so a
            // type accepted by both kinds is built as a single validation.
            foreach (var validationCollectionBuilder in _validationCollectionBuilders)
            {
                if (validationCollectionBuilder.CanBuild(config))
                {
                    return validationCollectionBuilder.Build(config, _consoleLogger);
                }
            }

            Log.Error("No builder found for Validation type: {ConfigType}", config.Type);
            _consoleLogger.Error($"No builder found for Validation type: {config.Type}");
        }

        return null;
    }

    public IEnumerable<RuleConfigType> GetConfigTypes()
    {
        // Each builder may offer several config types, so they are flattened. The collection
        // builders' types are appended before one sort runs over all of them.
        var list = _validationBuilders.SelectMany(x => x.ConfigTypes).ToList();
        list.AddRange(_validationCollectionBuilders.SelectMany(x => x.ConfigTypes));
        return list.OrderBy(x => x.Label).ToList();
    }
}
