using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using VelleVia.Commands.RevitAsync.Helpers;

namespace VelleVia.Utils;

/// <summary>
/// View actions of the add-in; the ones that change the model run in their own transaction.
/// </summary>
public static class RevitHelpers
{
    /// <summary>
    /// Hides every element of the view except the given ones, until the temporary mode is reset.
    /// </summary>
    public static void IsolateElementsTemporary(UIApplication uiApplication, View3D view, List<ElementId> ids)
    {
        TransactionManager.CreateTransaction(uiApplication, nameof(IsolateElementsTemporary), () => view.IsolateElementsTemporary(ids), null);
    }

    /// <summary>
    /// Sets the view's section box around the elements, widened by margin on every axis. Returns
    /// false when none of the elements has a bounding box in the view.
    /// </summary>
    public static bool SetBoundingBox(UIApplication uiApplication, View3D view, List<ElementId> ids, double margin)
    {
        var boxes = ids.Select(id => uiApplication.ActiveUIDocument.Document.GetElement(id)?.get_BoundingBox(view)).Where(b => b != null).ToList();
        if (boxes.Count == 0)
        {
            return false;
        }

        var boundingBox = new BoundingBoxXYZ
        {
            Min = new XYZ(boxes.Min(b => b.Min.X) - margin, boxes.Min(b => b.Min.Y) - margin, boxes.Min(b => b.Min.Z) - margin),
            Max = new XYZ(boxes.Max(b => b.Max.X) + margin, boxes.Max(b => b.Max.Y) + margin, boxes.Max(b => b.Max.Z) + margin)
        };
        TransactionManager.CreateTransaction(uiApplication, nameof(SetBoundingBox), () => view.SetSectionBox(boundingBox), null);
        return true;
    }

    public static void SelectElements(UIApplication uiApplication, View3D view, List<ElementId> ids)
    {
        uiApplication.ActiveUIDocument.Selection.SetElementIds(ids);
    }

    public static void ZoomToFit(UIApplication uiApplication, View view)
    {
        RevitViewHelper.ZoomExtends(uiApplication, view);
    }

    /// <summary>
    /// Shows the whole model again: ends the temporary isolation, removes the section box and
    /// clears the selection; zooms to fit afterwards when zoomToFit is set.
    /// </summary>
    public static void ResetView(UIApplication uiApplication, View3D view, bool zoomToFit)
    {
        TransactionManager.CreateTransaction(uiApplication, nameof(ResetView), () =>
        {
            view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
            view.IsSectionBoxActive = false;
        }, zoomToFit ? () => ZoomToFit(uiApplication, view) : null);
        uiApplication.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>());
    }
}
