/*
 * An external-event handler that asks the active document to show the given elements, then reports
 * true.
 */
using Autodesk.Revit.UI;
using Revit.Async.ExternalEvents;
using System;

namespace VelleVia.Commands.RevitAsync
{
    public class ZoomToCommandEventHandler : SyncGenericExternalEventHandler<ViewElementsInView3dParameters, bool>
    {
        public override string GetName()
        {
            return "ZoomToCommandEventHandler";
        }

        public override object Clone()
        {
            throw new NotImplementedException();
        }

        protected override bool Handle(UIApplication app, ViewElementsInView3dParameters parameter)
        {
            // The 3D view in the parameter is not used; Revit picks the view in which to show the
            // elements.
            app.ActiveUIDocument.ShowElements(parameter.ElementIds);
            return true;
        }
    }
}
