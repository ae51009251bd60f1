// A stand-in for Revit's Document and Application (not the real thing): a document is opened from a
// small JSON model file with "title", "categories", "worksets", "activeProjectLocation",
// "parameterBindings" and "elements" (each with class, id, name, category, parameters, properties).
using System.Collections;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Typed reads of one JSON object of the model file; a missing key reads as the type's default.
    /// </summary>
    internal sealed class ModelData(JObject json, Document document)
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter(), new ModelConverter() }
        });

        public JObject Json { get; } = json ?? new JObject();
        public Document Document => document;

        public T Get<T>([CallerMemberName] string name = null) =>
            Json[name] is { Type: not JTokenType.Null } token ? token.ToObject<T>(Serializer) : default;

        public ElementId Id([CallerMemberName] string name = null) => Get<ElementId>(name) ?? ElementId.InvalidElementId;

        public T Ref<T>([CallerMemberName] string name = null) where T : Element => document.GetElement(Id(name)) as T;

        public List<ElementId> Ids([CallerMemberName] string name = null) => Get<List<ElementId>>(name) ?? [];

        public List<ModelData> Items([CallerMemberName] string name = null) =>
            Json[name] is JArray array ? array.OfType<JObject>().Select(o => new ModelData(o, document)).ToList() : [];
    }

    /// <summary>
    /// Reads ids as numbers, points as [x, y, z] and lines as [[x, y, z], [x, y, z]].
    /// </summary>
    internal sealed class ModelConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            objectType == typeof(ElementId) || objectType == typeof(XYZ) || objectType == typeof(Curve);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (objectType == typeof(ElementId))
                return new ElementId(token.Value<long>());
            if (objectType == typeof(XYZ))
                return Point(token);
            return Line.CreateBound(Point(token[0]), Point(token[1]));
        }

        private static XYZ Point(JToken token) => new(token[0].Value<double>(), token[1].Value<double>(), token[2].Value<double>());

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotImplementedException();
    }

    /// <summary>
    /// A list with the Size and IsEmpty members of Revit's sets and arrays.
    /// </summary>
    public class ApiSet<T> : List<T>
    {
        public ApiSet() { }
        public ApiSet(IEnumerable<T> items) : base(items) { }
        public int Size => Count;
        public bool IsEmpty => Count == 0;
    }

    public partial class DocumentSet : ApiSet<Document> { }
    public partial class PhaseArray : ApiSet<Phase> { public PhaseArray(IEnumerable<Phase> items) : base(items) { } }
    public partial class ProjectLocationSet : ApiSet<ProjectLocation> { public ProjectLocationSet(IEnumerable<ProjectLocation> items) : base(items) { } }
    public partial class ElementSet : ApiSet<Element> { public ElementSet(IEnumerable<Element> items) : base(items) { } }

    public partial class Document
    {
        private readonly ModelData _data;
        private readonly Dictionary<long, Element> _byId = new();
        private readonly List<Category> _categories;
        internal readonly List<Element> Elements = [];
        internal readonly List<FailureMessage> PostedFailures = [];

        private Document(Application application, string path, JObject json)
        {
            Application = application;
            _data = new ModelData(json, this);
            Title = _data.Get<string>("title") ?? Path.GetFileNameWithoutExtension(path);
            _categories = _data.Items("categories").Select(c => new Category(c, null)).ToList();
            foreach (var elementJson in _data.Json["elements"]?.OfType<JObject>() ?? [])
            {
                var element = Element.Create(elementJson, this);
                Elements.Add(element);
                _byId.Add(element.Id.Value, element);
            }
        }

        /// <summary>
        /// Reads the model file; a missing or malformed file throws, as Revit does for a file it
        /// cannot open.
        /// </summary>
        internal static Document Open(Application application, string path) =>
            new(application, path, JObject.Parse(File.ReadAllText(path)));

        public Application Application { get; }
        public string Title { get; }
        public Settings Settings => new(_categories);
        public PhaseArray Phases => new(Elements.OfType<Phase>());
        public ProjectInfo ProjectInformation => Elements.OfType<ProjectInfo>().FirstOrDefault();
        public ProjectLocationSet ProjectLocations => new(Elements.OfType<ProjectLocation>());
        public ProjectLocation ActiveProjectLocation => _data.Ref<ProjectLocation>("activeProjectLocation") ?? ProjectLocations.FirstOrDefault();
        public BindingMap ParameterBindings => new(_data.Get<List<string>>("parameterBindings") ?? []);
        public bool IsWorkshared => Worksets.Count > 0;
        internal List<Workset> Worksets => _data.Items("worksets").Select(w => new Workset(w)).ToList();

        public Element GetElement(ElementId id)
        {
            ArgumentNullException.ThrowIfNull(id);
            return _byId.GetValueOrDefault(id.Value);
        }

        public WorksetTable GetWorksetTable() => new(this);

        /// <summary>
        /// Throws NotImplementedException in this stub for any point and phase, unlike Revit, which
        /// returns the room that encloses the point in that phase, or null when none does.
        /// </summary>
        public Architecture.Room GetRoomAtPoint(XYZ point, Phase phase) => throw new NotImplementedException();
        /// <summary>
        /// Throws NotImplementedException in this stub for any point and phase, unlike Revit, which
        /// returns the space that encloses the point in that phase, or null when none does.
        /// </summary>
        public Mechanical.Space GetSpaceAtPoint(XYZ point, Phase phase) => throw new NotImplementedException();

        /// <summary>
        /// Posted failures are processed when the open transaction commits.
        /// </summary>
        public void PostFailure(FailureMessage failure) => PostedFailures.Add(failure);

        internal Category FindCategory(ElementId id) =>
            id == null ? null : _categories.Concat(_categories.SelectMany(c => c.SubCategories)).FirstOrDefault(c => c.Id == id);
    }

    public partial class Settings(List<Category> categories)
    {
        public Categories Categories { get; } = new(categories);
    }

    public partial class Categories : ApiSet<Category> { public Categories(IEnumerable<Category> items) : base(items) { } }
    public partial class CategoryNameMap : ApiSet<Category> { public CategoryNameMap(IEnumerable<Category> items) : base(items) { } }

    public partial class Category
    {
        private readonly ModelData _data;

        internal Category(ModelData data, Category parent)
        {
            _data = data;
            Parent = parent;
            SubCategories = new CategoryNameMap(data.Items("SubCategories").Select(s => new Category(s, this)));
        }

        public ElementId Id => _data.Id();
        public string Name => _data.Get<string>();
        public CategoryType CategoryType => _data.Get<CategoryType>();
        public Category Parent { get; }
        public CategoryNameMap SubCategories { get; }
        public bool AllowsBoundParameters => _data.Get<bool>();
        public bool CanAddSubcategory => _data.Get<bool>();
        public BuiltInCategory BuiltInCategory => (BuiltInCategory)Id.Value;
        public Material Material => _data.Ref<Material>();

        public static Category GetCategory(Document document, ElementId categoryId) => document.FindCategory(categoryId);
    }

    public partial class BindingMap(List<string> boundDefinitionNames)
    {
        public bool Contains(Definition key) => boundDefinitionNames.Contains(key.Name);
    }

    public partial class WorksetId(int id) : IEquatable<WorksetId>
    {
        public int IntegerValue { get; } = id;
        public bool Equals(WorksetId other) => other is not null && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as WorksetId);
        public override int GetHashCode() => IntegerValue;
        public static bool operator ==(WorksetId left, WorksetId right) => left?.Equals(right) ?? right is null;
        public static bool operator !=(WorksetId left, WorksetId right) => !(left == right);
        public override string ToString() => IntegerValue.ToString();
    }

    public partial class Workset
    {
        private readonly ModelData _data;
        internal Workset(ModelData data) => _data = data;
        public WorksetId Id => new(_data.Get<int>());
        public string Name => _data.Get<string>();
        public WorksetKind Kind => _data.Get<WorksetKind>();
    }

    public partial class WorksetTable(Document document)
    {
        public Workset GetWorkset(WorksetId id) => document.Worksets.FirstOrDefault(w => w.Id == id);
    }

    public partial class FilteredWorksetCollector(Document document) : IEnumerable<Workset>
    {
        private IEnumerable<Workset> _worksets = document.Worksets;

        public FilteredWorksetCollector OfKind(WorksetKind kind)
        {
            _worksets = _worksets.Where(w => w.Kind == kind).ToList();
            return this;
        }

        public IEnumerator<Workset> GetEnumerator() => _worksets.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class WorksharingTooltipInfo
    {
        public string Creator { get; internal set; }
        public string LastChangedBy { get; internal set; }
        public string Owner { get; internal set; }
    }

    public static partial class WorksharingUtils
    {
        /// <summary>
        /// Reads Creator, LastChangedBy and Owner from the element's properties; null for a document
        /// without worksets, as such a document keeps no worksharing data.
        /// </summary>
        public static WorksharingTooltipInfo GetWorksharingTooltipInfo(Document document, ElementId elementId)
        {
            if (!document.IsWorkshared || document.GetElement(elementId) is not { } element)
                return null;
            return new WorksharingTooltipInfo
            {
                Creator = element.Data.Get<string>("Creator"),
                LastChangedBy = element.Data.Get<string>("LastChangedBy"),
                Owner = element.Data.Get<string>("Owner")
            };
        }
    }

    public partial class ModelPath(string path)
    {
        internal string Path { get; } = path;
    }

    public static partial class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path.Path;
    }

    public partial class ExternalFileReference
    {
        private readonly ModelData _data;
        internal ExternalFileReference(ModelData data) => _data = data;
        public ModelPath GetAbsolutePath() => new(_data.Get<string>("Path"));
        public LinkedFileStatus GetLinkedFileStatus() => _data.Get<LinkedFileStatus>("Status");
    }

    public partial class ExternalResourceType(string name)
    {
        public override string ToString() => name;
    }

    public partial class ExternalResourceReference(string inSessionPath)
    {
        public string InSessionPath { get; } = inSessionPath;
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Events;

    public partial class Application
    {
        internal static IFailuresProcessor FailuresProcessor { get; private set; }

        public DocumentSet Documents { get; } = new();

        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;

        public Document OpenDocumentFile(string filePath)
        {
            var document = Document.Open(this, filePath);
            Documents.Add(document);
            return document;
        }

        /// <summary>
        /// The processor handles failures that remain after the FailuresProcessing event.
        /// </summary>
        public static void RegisterFailuresProcessor(IFailuresProcessor processor) => FailuresProcessor = processor;

        internal void OnFailuresProcessing(FailuresProcessingEventArgs args) => FailuresProcessing?.Invoke(this, args);
    }

    public partial class ControlledApplication(AddInId activeAddInId)
    {
        public AddInId ActiveAddInId { get; } = activeAddInId;
    }
}

namespace Autodesk.Revit.DB
{
    public partial class AddInId(Guid id)
    {
        public Guid GetGUID() => id;
    }
}
