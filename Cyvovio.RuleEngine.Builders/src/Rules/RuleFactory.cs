/*
 * Turns a RuleConfig into a Rule by handing its filter, validation and metadata sections to their
 * factories and copying the remaining fields from the config's Details. When Details is absent it
 * still returns a usable Rule filled with neutral defaults instead of failing. Every Rule it
 * creates receives the console logger injected here.
 */
using System;
using System.Collections.Generic;
using Cyvovio.RuleEngine.Builders.Filters;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Builders.Validations;
using Cyvovio.RuleEngine.Filters;

namespace Cyvovio.RuleEngine.Builders.Rules;

public class RuleFactory : IRuleFactory
{
    private readonly ICyvovioRuleConsoleLogger _consoleLogger;
    private readonly IFilterFactory _filterFactory;
    private readonly IValidationFactory _validationFactory;
    private readonly IMetaDataFactory _metaDataFactory;

    public RuleFactory(ICyvovioRuleConsoleLogger consoleLogger, IFilterFactory filterFactory, IValidationFactory validationFactory, IMetaDataFactory metaDataFactory)
    {
        _consoleLogger = consoleLogger;
        _filterFactory = filterFactory;
        _validationFactory = validationFactory;
        _metaDataFactory = metaDataFactory;
    }

    /// <summary>
    /// The three sub-factories are called before Details is checked, so a rule without details
    /// still carries its filter, validation and metadata.
    /// </summary>
    public Rule BuildRule(RuleConfig config)
    {
        var filter = _filterFactory.Build(config.Filter);
        var validation = _validationFactory.Build(config.Validation);
        var metadata = _metaDataFactory.Build(config.Metadata);
        var details = config.Details;

        // Without details, an absent Id becomes Guid.Empty, and a present one is parsed by new
        // Guid, which throws FormatException on a malformed string. AllDisciplines is set to true,
        // with an empty discipline list.
        if (details == null)
        {
            return new Rule(_consoleLogger)
            {
                Id = config.Id != null ? new Guid(config.Id) : Guid.Empty,
                Name = string.Empty,
                Description = string.Empty,
                HelpUrl = string.Empty,
                Tags = new List<string>(),
                AnalyseType = config.AnalysisTypes ?? new List<string>(),
                RuleImpact = RuleImpact.None,
                Validation = validation,
                Filter = filter,
                Phases = new(),
                MetaData = metadata,
                Priority = RulePriority.None,
                TimeToSolve = 0,
                AllDisciplines = true,
                Disciplines = new List<string>()
            };
        }


        // With details, strings and lists are taken as given, except HelpUrl and Tags, which fall
        // back to empty values. Phases always starts as a new empty collection.
        return new Rule(_consoleLogger)
        {
            Id = new Guid(config.Id),
            Name = details.Name,
            Description = details.Description,
            HelpUrl = details.HelpUrl ?? "",
            Tags = details.Tags ?? new List<string>(),
            AnalyseType = config.AnalysisTypes,
            RuleImpact = details.Impact,
            Validation = validation,
            Filter = filter,
            Phases = new(),
            MetaData = metadata,
            Priority = details.Priority,
            TimeToSolve = details.TimeToSolve,
            AllDisciplines = config.Details.AllDisciplines,
            Disciplines = config.Details.Disciplines
        };
    }

    
}
