/*
 * Setting read by extractors; both non-All modes skip level-less rooms and unused sheets.
 */
using System.ComponentModel;

namespace CYVOVIO.RevitDataExtractor;

public enum ValidationMode
{
    [Description("All / everything")]
    All,
    [Description("Only active elements")]
    OnlyActiveElements,
    [Description("Only visible elements")]
    OnlyVisibleElements
}
