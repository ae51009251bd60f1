/*
 * Bit flags, one per validation column, combined with bitwise OR; for example Rule | Name equals
 * 6.
 */
namespace VelleVia.ViewModels;

[Flags]
public enum ValidationColumnsVisibility
{
    /// <summary>
    /// All is zero, so HasFlag(All) is true for every value.
    /// </summary>
    All        = 0,
    Ignored    = 1 << 0,
    Rule       = 1 << 1,
    Name       = 1 << 2,
    Type       = 1 << 3,
    AnalyseType= 1 << 4,
    Tags       = 1 << 5,
    Impact     = 1 << 6,
    Priority   = 1 << 7,
    ElementId  = 1 << 8,
}
