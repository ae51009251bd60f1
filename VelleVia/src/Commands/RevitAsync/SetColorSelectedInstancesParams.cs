/*
 * Carries the element ids, the target 3D view and a selection flag, which defaults to true.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace VelleVia.Commands.RevitAsync;

public class SetColorSelectedInstancesParams
{
    public IList<ElementId> ElementIds { get; set; }
    public View3D View3D { get; set; }
    public bool IsSelected { get; set; } = true;
}
