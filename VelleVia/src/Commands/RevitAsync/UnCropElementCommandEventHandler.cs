/*
 * An external-event handler that turns off the section box of the active 3D view inside a
 * transaction, then zooms to extents after the commit.
 */
using VelleVia.Commands.RevitAsync.Helpers;
using VelleVia.Utils;
using Revit.Async.ExternalEvents;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace VelleVia.Commands.RevitAsync
{
    public class UnCropElementCommandEventHandler : SyncGenericExternalEventHandler<bool, bool>
    {
        private UIApplication _uiApplication;

        public override string GetName()
        {
            return "SectionBoxElementCommandEventHandler";
        }

        public override object Clone()
        {
            throw new NotImplementedException();
        }

        protected override bool Handle(UIApplication uiApplication, bool parameter)
        {
            // ExecuteAction and PostExecute are parameterless delegates, so the application is
            // kept in a field for them to read.
            _uiApplication = uiApplication;
            TransactionManager.CreateTransaction(uiApplication, "UnCropElementCommandEventHandler", ExecuteAction,
                PostExecute);
            // Returns true even when the transaction fails, because CreateTransaction logs the
            // exception and does not rethrow it.
            return true;
        }

        private void PostExecute()
        {
            RevitViewHelper.ZoomExtends(_uiApplication, _uiApplication.ActiveUIDocument.ActiveView);
        }

        private void ExecuteAction()
        {
            // When the active view is not 3D, nothing changes, but the empty transaction still
            // commits and the zoom still runs.
            if (_uiApplication.ActiveUIDocument.ActiveView is View3D view3d)
            {
                view3d.IsSectionBoxActive = false;
            }
        }
    }
}
