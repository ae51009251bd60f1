// A stand-in for Revit's failure processing (not the real thing): failures posted while a
// transaction is open are handed, on Commit, to the application's FailuresProcessing event and then
// to the registered failures processor; errors left unresolved roll the transaction back.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public interface IExternalDBApplication
    {
        ExternalDBApplicationResult OnStartup(ControlledApplication application);
        ExternalDBApplicationResult OnShutdown(ControlledApplication application);
    }

    public interface IFailuresProcessor
    {
        void Dismiss(Document document);
        FailureProcessingResult ProcessFailures(FailuresAccessor data);
    }

    public partial class FailureDefinitionId(Guid guid)
    {
        public Guid Guid { get; } = guid;
    }

    public partial class FailureDefinition
    {
        private static readonly Dictionary<Guid, FailureDefinition> Registry = new();
        private readonly List<FailureResolutionType> _resolutionTypes = [];

        private FailureDefinition(FailureSeverity severity, string messageString) => (Severity, Description) = (severity, messageString);

        internal FailureSeverity Severity { get; }
        internal string Description { get; }
        internal bool HasResolutions => _resolutionTypes.Count > 0;

        /// <summary>
        /// In this stub an id can be registered at any time, and registering it again simply
        /// replaces the earlier definition. Revit accepts new failure definitions only while an
        /// application is starting up.
        /// </summary>
        public static FailureDefinition CreateFailureDefinition(FailureDefinitionId id, FailureSeverity severity, string messageString) =>
            Registry[id.Guid] = new FailureDefinition(severity, messageString);

        /// <summary>
        /// Only the type is kept, and the caption and resolutionClass are ignored. Revit keeps
        /// both, showing the caption and using the class to carry out the resolution.
        /// </summary>
        public void AddResolutionType(FailureResolutionType type, string caption, Type resolutionClass) => _resolutionTypes.Add(type);

        internal static FailureDefinition Find(FailureDefinitionId id) =>
            Registry.TryGetValue(id.Guid, out var definition) ? definition : throw new ArgumentException("The failure definition is not registered.");
    }

    public partial class FailureMessage(FailureDefinitionId id)
    {
        internal FailureDefinition Definition { get; } = FailureDefinition.Find(id);
        public FailureDefinitionId GetFailureDefinitionId() => id;
    }

    public partial class FailureMessageAccessor
    {
        internal FailureMessageAccessor(FailureMessage message) => Message = message;
        internal FailureMessage Message { get; }
        public FailureDefinitionId GetFailureDefinitionId() => Message.GetFailureDefinitionId();
        public string GetDescriptionText() => Message.Definition.Description;
        public bool HasResolutions() => Message.Definition.HasResolutions;
    }

    public partial class FailuresAccessor
    {
        internal FailuresAccessor(Document document, List<FailureMessage> messages) => (Document, Messages) = (document, messages);
        internal List<FailureMessage> Messages { get; }
        internal Document Document { get; }

        public IList<FailureMessageAccessor> GetFailureMessages() => Messages.Select(m => new FailureMessageAccessor(m)).ToList();
        public void DeleteAllWarnings() => Messages.RemoveAll(m => m.Definition.Severity == FailureSeverity.Warning);

        /// <summary>
        /// Applies each failure's default resolution, which clears it.
        /// </summary>
        public void ResolveFailures(IList<FailureMessageAccessor> failures)
        {
            if (failures.Any(f => !f.HasResolutions()))
                throw new InvalidOperationException("A failure without resolutions cannot be resolved.");
            // Resolving here only removes the messages, and the model is left unchanged. Revit
            // instead applies each failure's resolution to the document, for example by deleting
            // or moving elements.
            Messages.RemoveAll(m => failures.Any(f => f.Message == m));
        }
    }

    public partial class FailuresAccessor
    {
        /// <summary>
        /// What a commit does with the failures left after the preprocessor: the application's
        /// FailuresProcessing event, then the registered failures processor. True when no error
        /// remains, so the transaction may commit.
        /// </summary>
        internal static bool Process(Document document, List<FailureMessage> failures)
        {
            var accessor = new FailuresAccessor(document, failures);
            if (failures.Count > 0)
                document.Application.OnFailuresProcessing(new FailuresProcessingEventArgs(accessor));
            if (failures.Count > 0)
                Application.FailuresProcessor?.ProcessFailures(accessor);
            return !failures.Any(m => m.Definition.Severity >= FailureSeverity.Error);
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class FailuresProcessingEventArgs(FailuresAccessor failuresAccessor) : EventArgs
    {
        public FailuresAccessor GetFailuresAccessor() => failuresAccessor;
    }
}
