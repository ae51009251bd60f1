// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events;

public class ViewActivatedEventArgs : EventArgs
{
    public ViewActivatedEventArgs(Document document, View currentActiveView)
    {
        Document = document;
        CurrentActiveView = currentActiveView;
    }

    public Document Document { get; }
    public View CurrentActiveView { get; }
}
