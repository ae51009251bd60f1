// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI;

/// <summary>
/// What an add-in gets at startup: the session's application and its UI events.
/// </summary>
public class UIControlledApplication
{
    /// <summary>
    /// The host makes one for each add-in it starts, with the add-in's id from its manifest.
    /// </summary>
    public UIControlledApplication(UIApplication uiApplication, AddInId activeAddInId)
    {
        UIApplication = uiApplication;
        ControlledApplication = new ControlledApplication(activeAddInId);
    }

    internal UIApplication UIApplication { get; }

    public ControlledApplication ControlledApplication { get; }

    public event EventHandler<ViewActivatedEventArgs> ViewActivated
    {
        add => UIApplication.ViewActivated += value;
        remove => UIApplication.ViewActivated -= value;
    }
}
