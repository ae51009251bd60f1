using System;
using System.Collections.Generic;
using Cyvovio.RuleEngine.Builders.MetaData;
using Cyvovio.RuleEngine.Filters;
using Cyvovio.RuleEngine.Validations;

namespace Cyvovio.RuleEngine;

/// <summary>
/// A rule built from its config: the filter picks the elements of the model data it checks, the
/// validation checks each of them and the metadata describes the failing ones in a report.
/// </summary>
public class Rule
{
    public Rule(ICyvovioRuleConsoleLogger consoleLogger)
    {
        ConsoleLogger = consoleLogger;
    }

    /// <summary>
    /// The log of the rule's runs, for the person who wrote the rule.
    /// </summary>
    public ICyvovioRuleConsoleLogger ConsoleLogger { get; }

    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string HelpUrl { get; set; }
    public List<string> Tags { get; set; }
    public List<string> AnalyseType { get; set; }
    public RuleImpact RuleImpact { get; set; }
    public RulePriority Priority { get; set; }
    /// <summary>
    /// Time to solve one error.
    /// </summary>
    public int TimeToSolve { get; set; }
    public bool AllDisciplines { get; set; }
    /// <summary>
    /// Ids of the disciplines (as in the Disciplines lookup table) the rule belongs to.
    /// </summary>
    public List<string> Disciplines { get; set; }
    /// <summary>
    /// Names of the model phases the rule applies to.
    /// </summary>
    public List<string> Phases { get; set; }
    public IFilter Filter { get; set; }
    public IValidation Validation { get; set; }
    public List<IMetaData> MetaData { get; set; }
}
