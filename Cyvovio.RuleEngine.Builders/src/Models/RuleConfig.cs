using System.Collections.Generic;

namespace Cyvovio.RuleEngine.Builders.Models;

/// <summary>
/// A rule as the web service sends it: details, the filter that picks the elements, the validation
/// that checks each of them and the metadata reported for failing elements.
/// </summary>
public class RuleConfig
{
    public string Id { get; set; }
    public RuleDetails Details { get; set; }
    public List<string> AnalysisTypes { get; set; }
    public RuleTypedValue Filter { get; set; }
    public RuleValidationItem Validation { get; set; }
    public List<RuleMetadata> Metadata { get; set; }
}

public class RuleDetails
{
    public string Name { get; set; }
    public string Description { get; set; }
    public string HelpUrl { get; set; }
    public List<string> Tags { get; set; }
    public RuleImpact Impact { get; set; }
    public RulePriority Priority { get; set; }
    public int TimeToSolve { get; set; }
    public bool AllDisciplines { get; set; }
    public List<string> Disciplines { get; set; }
}

/// <summary>
/// A typed config such as a selector, validator or filter; Type names the builder that takes it.
/// </summary>
public class RuleTypedValue
{
    public string Type { get; set; }
    public List<RuleProperty> Properties { get; set; } = new();
}

/// <summary>
/// A named text value; Type tells how to read the value (for a static value: bool, int, float or
/// string; for a validator: its kind, as in "int" for "int:LessThan").
/// </summary>
public class RuleProperty
{
    public string Name { get; set; }
    public string Type { get; set; }
    public string Value { get; set; }
}

/// <summary>
/// A validation or a collection of validations; a collection keeps its parts in SubValidations.
/// </summary>
public class RuleValidationItem
{
    public string Type { get; set; }
    public string Name { get; set; }
    public string ErrorMessage { get; set; }
    public List<RuleValidationProperty> Properties { get; set; } = new();
    public List<RuleValidationItem> SubValidations { get; set; } = new();
}

/// <summary>
/// A named part of a validation (value to validate, validator, expected value, operator).
/// </summary>
public class RuleValidationProperty
{
    public string Name { get; set; }
    public RuleTypedValue Value { get; set; }
}

public class RuleMetadata
{
    public string Label { get; set; }
    public RuleTypedValue Selector { get; set; }
}
