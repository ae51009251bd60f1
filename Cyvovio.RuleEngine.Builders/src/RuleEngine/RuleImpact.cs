namespace Cyvovio.RuleEngine;

/// <summary>
/// How much a failing rule matters for the model; None when the config gives no details.
/// </summary>
public enum RuleImpact
{
    None,
    Low,
    Medium,
    High
}
