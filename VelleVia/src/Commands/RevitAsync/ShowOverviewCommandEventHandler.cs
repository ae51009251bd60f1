/*
 * An external-event handler that resets the given 3D view, passing true as the reset flag, and
 * reports true.
 */
using Autodesk.Revit.UI;
using VelleVia.Utils;
using Revit.Async.ExternalEvents;
using System;

namespace VelleVia.Commands.RevitAsync
{
    public class ShowOverviewCommandEventHandler : SyncGenericExternalEventHandler<ViewElementsInView3dParameters, bool>
    {
        public override string GetName()
        {
            return "ShowOverviewCommandEventHandler";
        }

        public override object Clone()
        {
            throw new NotImplementedException();
        }

        protected override bool Handle(UIApplication app, ViewElementsInView3dParameters parameter)
        {
            // Only View3D is read from the parameter; ElementIds has no effect here.
            RevitHelpers.ResetView(app.ActiveUIDocument.Application, parameter.View3D, true);
            return true;
        }
    }
}
