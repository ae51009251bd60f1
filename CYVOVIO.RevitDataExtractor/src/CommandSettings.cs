/*
 * Holds a validation mode and an active view, shared process-wide.
 */
using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor;

public static class CommandSettings
{
    public static ValidationMode ValidationMode { get; set; }
    public static View CurrentActiveView { get; set; }
}
