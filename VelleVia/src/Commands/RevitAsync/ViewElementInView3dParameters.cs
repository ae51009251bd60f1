/*
 * Bundles a numeric element id with a Revit 3D view as settable properties.
 */
#region Namespaces

using Autodesk.Revit.DB;

#endregion

namespace VelleVia.Commands.RevitAsync;

public class ViewElementInView3dParameters
{
    /// <summary>
    /// Plain long value, not a Revit ElementId.
    /// </summary>
    public long ElementId
    {
        get; set;
    }
    public View3D View3D
    {
        get; set;
    }
}
