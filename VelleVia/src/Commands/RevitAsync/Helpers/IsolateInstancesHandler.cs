/*
 * Brings the given elements into focus in a 3D view by isolating them temporarily, fitting a
 * bounding box around them, selecting them and zooming to fit, in that order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using VelleVia.Utils;
using System;
using System.Collections.Generic;

namespace VelleVia.Commands.RevitAsync.Helpers
{
    public class IsolateInstancesHandler
    {
        public IsolateInstancesHandler()
        {
        }

        public void Handle(UIApplication uiApplication, View3D view, List<ElementId> ids)
        {
            RevitHelpers.IsolateElementsTemporary(uiApplication, view, ids);
            // A false result throws before selection and zoom, so the elements stay isolated in
            // the view.
            if (!RevitHelpers.SetBoundingBox(uiApplication, view, ids, 1d))
                throw new Exception("Failed to set bounding box");
            RevitHelpers.SelectElements(uiApplication, view, ids);
            RevitHelpers.ZoomToFit(uiApplication, view);
        }
    }
}
