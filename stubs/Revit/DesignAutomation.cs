// A stand-in for the Design Automation framework of cloud Revit (not the real thing): the host
// raises DesignAutomationReadyEvent with the application and the work item's model file.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace DesignAutomationFramework
{
    public class DesignAutomationData(Application revitApp, string filePath)
    {
        private Document _revitDoc;

        public Application RevitApp { get; } = revitApp;

        /// <summary>
        /// The model is opened when the add-in first asks for it, so a file that cannot be read
        /// throws inside the add-in's handler.
        /// </summary>
        public Document RevitDoc => _revitDoc ??= RevitApp.OpenDocumentFile(filePath);
    }

    public class DesignAutomationReadyEventArgs(DesignAutomationData designAutomationData) : EventArgs
    {
        public DesignAutomationData DesignAutomationData { get; } = designAutomationData;
        public bool Succeeded { get; set; }
    }

    public static class DesignAutomationBridge
    {
        public static event EventHandler<DesignAutomationReadyEventArgs> DesignAutomationReadyEvent;

        /// <summary>
        /// Raises the ready event and returns whether the handlers marked the work item succeeded.
        /// </summary>
        public static bool SetDesignAutomationReady(DesignAutomationData data)
        {
            var args = new DesignAutomationReadyEventArgs(data);
            DesignAutomationReadyEvent?.Invoke(null, args);
            return args.Succeeded;
        }
    }
}
