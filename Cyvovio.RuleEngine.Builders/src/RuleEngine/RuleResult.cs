using System;
using System.Collections.Generic;
using Cyvovio.RuleEngine.Validations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Cyvovio.RuleEngine;

/// <summary>
/// The outcome of one rule over the model data: the rule's details, how many elements its filter
/// found, how many of them failed, and a result per element.
/// </summary>
public class RuleResult
{
    public Guid RuleId { get; set; }
    public string RuleName { get; set; }
    public string Description { get; set; }
    public string HelpUrl { get; set; }
    public List<string> Tags { get; set; }
    public List<string> AnalyseType { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public RuleImpact RuleImpact { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public RulePriority Priority { get; set; }
    public int TimeToSolve { get; set; }
    public int FoundElements { get; set; }
    public int ErrorCount { get; set; }
    public List<RuleElementResult> ElementResults { get; set; } = new();
}

/// <summary>
/// The validation result of one element; MetaData (label to value) is filled when it failed.
/// </summary>
public class RuleElementResult
{
    public string ElementId { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public bool Success { get; set; }
    public ValidationResult ValidationResult { get; set; }
    public Dictionary<string, string> MetaData { get; set; } = new();
}
