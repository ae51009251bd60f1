namespace Cyvovio.RuleEngine;

/// <summary>
/// How soon the errors of a rule should be solved; None when the config gives no details.
/// </summary>
public enum RulePriority
{
    None,
    Low,
    Medium,
    High
}
