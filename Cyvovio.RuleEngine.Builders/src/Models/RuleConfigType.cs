using System.Collections.Generic;

namespace Cyvovio.RuleEngine.Builders.Models;

/// <summary>
/// Describes one kind of config (a selector, validation or collection) for a rule editor.
/// </summary>
public class RuleConfigType
{
    public string Label { get; set; }
    public string Value { get; set; }
    public List<RuleField> Fields { get; set; } = new();
}

public class RuleField
{
    public string Name { get; set; }
    public string Label { get; set; }
    public FieldType Type { get; set; }
    public bool Required { get; set; }
    /// <summary>
    /// The value the editor starts with.
    /// </summary>
    public string Value { get; set; }
    public List<RuleFieldOption> Options { get; set; }
}

/// <summary>
/// A choice in a select field; a group of choices keeps them in Items.
/// </summary>
public class RuleFieldOption
{
    public string Label { get; set; }
    public string Value { get; set; }
    public List<RuleFieldOption> Items { get; set; }
}

public enum FieldType
{
    Text,
    Number,
    Bool,
    Array,
    Select,
    Autocomplete,
    Selector,
    Jsonata
}
