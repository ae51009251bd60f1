// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI;

/// <summary>
/// The running Revit session as the UI sees it. The last one created is the session that external
/// events run in.
/// </summary>
public class UIApplication
{
    public UIApplication(Application application)
    {
        Application = application;
        Current = this;
    }

    internal static UIApplication Current { get; private set; }

    public Application Application { get; }

    public UIDocument ActiveUIDocument { get; private set; }

    public event EventHandler<ViewActivatedEventArgs> ViewActivated;

    /// <summary>
    /// Opens the model file, makes it the active document with its first 3D view (or first view)
    /// active, and raises ViewActivated.
    /// </summary>
    public UIDocument OpenAndActivateDocument(string fileName)
    {
        var document = Application.OpenDocumentFile(fileName);
        ActiveUIDocument = new UIDocument(document, this);
        ViewActivated?.Invoke(this, new ViewActivatedEventArgs(document, ActiveUIDocument.ActiveView));
        return ActiveUIDocument;
    }
}
