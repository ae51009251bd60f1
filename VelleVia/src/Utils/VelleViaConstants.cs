namespace VelleVia.Utils;

/// <summary>
/// Constants for the application
/// </summary>
public static class VelleViaConstants
{
    /// <summary>
    /// The add-in folder name in the Revit AddIns folder
    /// </summary>
    public const string AddInFolder = "VelleVia";

    /// <summary>
    /// The VelleVia folder name in the programdata folder
    /// </summary>
    public const string VelleViaFolder = "VelleVia";

    /// <summary>
    /// Version string for the add-in, kept as a constant so every part reads the same value.
    /// </summary>
    public const string Version = "1.0.60";
}
