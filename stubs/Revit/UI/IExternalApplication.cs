// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
namespace Autodesk.Revit.UI;

public enum Result
{
    Failed = -1,
    Succeeded = 0,
    Cancelled = 1
}

/// <summary>
/// An add-in that the host starts with OnStartup when it loads and ends with OnShutdown.
/// </summary>
public interface IExternalApplication
{
    Result OnStartup(UIControlledApplication application);
    Result OnShutdown(UIControlledApplication application);
}
