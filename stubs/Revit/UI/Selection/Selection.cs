// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection;

/// <summary>
/// The elements selected in the UI.
/// </summary>
public class Selection
{
    private List<ElementId> _elementIds = new();

    public void SetElementIds(ICollection<ElementId> elementIds) => _elementIds = elementIds.ToList();

    public ICollection<ElementId> GetElementIds() => _elementIds.ToList();
}
