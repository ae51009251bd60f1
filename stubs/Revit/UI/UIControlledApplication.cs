// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI;

/// <summary>
/// What an add-in gets at startup: the session's application and its UI events.
/// </summary>
public class UIControlledApplication
{
    public UIControlledApplication(UIApplication uiApplication)
    {
        UIApplication = uiApplication;
    }

    internal UIApplication UIApplication { get; }

    public ControlledApplication ControlledApplication => UIApplication.Application.ControlledApplication;

    public event EventHandler<ViewActivatedEventArgs> ViewActivated
    {
        add => UIApplication.ViewActivated += value;
        remove => UIApplication.ViewActivated -= value;
    }
}
