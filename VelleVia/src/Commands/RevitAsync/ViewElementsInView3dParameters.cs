/*
 * Carries the element ids and the 3D view that the view-focusing handlers act on.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace VelleVia.Commands.RevitAsync
{
    public class ViewElementsInView3dParameters
    {
        public List<ElementId> ElementIds { get; set; }
        public View3D View3D { get; set; }
    }
}
