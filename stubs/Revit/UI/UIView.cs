// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

/// <summary>
/// A view open in a window; its zoom is the rectangle of model space it shows.
/// </summary>
public class UIView
{
    private readonly View _view;
    private IList<XYZ> _zoomCorners = new List<XYZ> { new(0, 0, 0), new(0, 0, 0) };

    internal UIView(View view)
    {
        _view = view;
    }

    public ElementId ViewId => _view.Id;

    /// <summary>
    /// Zooms to what the view shows: the section box when one is active, otherwise the bounding
    /// boxes of the elements the view does not hide.
    /// </summary>
    public void ZoomToFit()
    {
        ZoomTo(_view is View3D { IsSectionBoxActive: true } view3D
            ? new List<BoundingBoxXYZ> { view3D.GetSectionBox() }
            : _view.Document.Elements.Where(e => _view.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, e.Id)).Select(e => e.get_BoundingBox(_view)).Where(b => b != null).ToList());
    }

    /// <summary>
    /// Zooms to the box around the given boxes; none leaves the zoom as it was.
    /// </summary>
    internal void ZoomTo(List<BoundingBoxXYZ> boxes)
    {
        if (boxes.Count == 0)
        {
            return;
        }

        _zoomCorners = new List<XYZ>
        {
            new(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
            new(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z))
        };
    }

    public IList<XYZ> GetZoomCorners() => _zoomCorners.ToList();
}
