// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI;

/// <summary>
/// An open document in the UI: its active view (opened in a UIView) and the user's selection.
/// </summary>
public class UIDocument
{
    private readonly List<UIView> _openViews = new();

    public UIDocument(Document document, UIApplication application)
    {
        Document = document;
        Application = application;
        var views = document.Elements.OfType<View>().ToList();
        ActiveView = views.OfType<View3D>().FirstOrDefault() ?? views.FirstOrDefault();
    }

    public Document Document { get; }
    public UIApplication Application { get; }
    public Selection.Selection Selection { get; } = new();

    /// <summary>
    /// Setting it opens the view in the UI if it was not open yet.
    /// </summary>
    public View ActiveView
    {
        get;
        set
        {
            field = value;
            if (value != null && _openViews.All(v => v.ViewId != value.Id))
            {
                _openViews.Add(new UIView(value));
            }
        }
    }

    public IList<UIView> GetOpenUIViews() => _openViews.ToList();

    /// <summary>
    /// Zooms the active view's window to the bounding boxes of the elements.
    /// </summary>
    public void ShowElements(ICollection<ElementId> elementIds) =>
        _openViews.Single(v => v.ViewId == ActiveView.Id).ZoomTo(elementIds.Select(id => Document.GetElement(id)?.get_BoundingBox(ActiveView)).Where(b => b != null).ToList());
}
