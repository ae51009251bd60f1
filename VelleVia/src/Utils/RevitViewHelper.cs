using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ElementId = Autodesk.Revit.DB.ElementId;
using View = Autodesk.Revit.DB.View;

namespace VelleVia.Utils;

/// <summary>
/// Helpers that act on views through the active UI document.
/// </summary>
public static class RevitViewHelper
{
    /// <summary>
    /// Zooms to fit the given view if it is open.
    /// </summary>
    public static void ZoomExtends(UIApplication application, View view)
    {
        // Ensure that a valid view is provided
        if (view == null)
            return;

        // Get the active UI document
        UIDocument uiDocument = application.ActiveUIDocument;

        // Check if the specified view is in the open UIViews
        UIView uiView = uiDocument.GetOpenUIViews()
            .FirstOrDefault(v => v.ViewId == view.Id);

        // If the view is open, zoom to fit
        if (uiView != null)
        {
            // Only views that are already open in the UI can be zoomed; a view that is not open is
            // skipped without error.
            uiView.ZoomToFit();
        }
    }
}
