/*
 * Holds an element id and a 3D view together as two settable properties.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Nice3point.Revit.Extensions;
using View3D = Autodesk.Revit.DB.View3D;

namespace VelleVia.Commands.RevitAsync
{
    public class SectionBoxElementCommandEventHandlerParameters
    {
        /// <summary>
        /// Stored as a plain long rather than a Revit ElementId.
        /// </summary>
        public long ElementId { get; set; }
        public View3D View3D { get; set; }
    }
}
