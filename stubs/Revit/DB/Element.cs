// A stand-in for Revit's Element, ElementId, geometry and parameters (not the real thing): each
// element is built from its entry in the model file; members read the entry's "properties" (keys
// named like the members) and "parameters".
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class ElementId : IEquatable<ElementId>
    {
        public ElementId(long id) => Value = id;
        internal ElementId(BuiltInCategory category) : this((long)category) { }
        internal ElementId(BuiltInParameter parameter) : this((long)parameter) { }

        public static ElementId InvalidElementId { get; } = new(-1);
        public long Value { get; }
        public int IntegerValue => (int)Value;

        public bool Equals(ElementId other) => other is not null && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(ElementId left, ElementId right) => left?.Equals(right) ?? right is null;
        public static bool operator !=(ElementId left, ElementId right) => !(left == right);
        public override string ToString() => Value.ToString();
    }

    public partial class XYZ(double x, double y, double z)
    {
        public static XYZ Zero { get; } = new(0, 0, 0);
        public double X { get; } = x;
        public double Y { get; } = y;
        public double Z { get; } = z;
    }

    public abstract partial class Curve
    {
        internal abstract XYZ GetEndPoint(int index);
        public IList<XYZ> Tessellate() => [GetEndPoint(0), GetEndPoint(1)];
    }

    public partial class Line : Curve
    {
        private readonly XYZ _start, _end;
        private Line(XYZ start, XYZ end) => (_start, _end) = (start, end);

        /// <summary>
        /// This stub accepts any two points, even equal ones, and Direction then divides by a zero
        /// length and gives NaN components; Revit's Line.CreateBound throws when the points are
        /// closer than the short curve tolerance.
        /// </summary>
        internal static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new(endpoint1, endpoint2);
        internal override XYZ GetEndPoint(int index) => index == 0 ? _start : _end;
        public XYZ Origin => _start;

        public XYZ Direction
        {
            get
            {
                double dx = _end.X - _start.X, dy = _end.Y - _start.Y, dz = _end.Z - _start.Z;
                var length = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                return new XYZ(dx / length, dy / length, dz / length);
            }
        }
    }

    public abstract partial class Location { }
    public partial class LocationPoint(XYZ point) : Location { public XYZ Point { get; } = point; }

    public partial class Element
    {
        private List<GeometryObject> _geometry;

        /// <summary>
        /// The element's "properties" in the model file.
        /// </summary>
        internal ModelData Data { get; private set; }
        private protected ModelData D => Data;

        /// <summary>
        /// Makes the element of the class the model file names, from the stand-in's Autodesk.Revit
        /// classes.
        /// </summary>
        internal static Element Create(JObject json, Document document)
        {
            var className = json.Value<string>("class") ?? nameof(Element);
            var type = typeof(Element).Assembly.GetTypes()
                .SingleOrDefault(t => t.Name == className && typeof(Element).IsAssignableFrom(t))
                ?? throw new InvalidDataException($"Unknown element class '{className}'");
            var element = (Element)Activator.CreateInstance(type, nonPublic: true)!;
            element.Document = document;
            element.Id = new ElementId(json.Value<long>("id"));
            element.Name = json.Value<string>("name");
            element.CategoryId = json["category"] is { Type: JTokenType.Integer } category ? new ElementId(category.Value<long>()) : null;
            element.Data = new ModelData(json["properties"] as JObject, document);
            element.Parameters = new ParameterSet(new ModelData(json, document).Items("parameters").Select(p => new Parameter(p, element)));
            return element;
        }

        public Document Document { get; private set; }
        public ElementId Id { get; private set; }
        public string Name { get; private set; }
        private ElementId CategoryId { get; set; }
        public Category Category => Category.GetCategory(Document, CategoryId);
        public ParameterSet Parameters { get; private set; }
        public string UniqueId => D.Get<string>() ?? $"00000000-0000-0000-0000-{Id.Value:x12}";
        public ElementId LevelId => D.Id();
        public WorksetId WorksetId => new(D.Get<int>());
        public ElementId CreatedPhaseId => D.Id();
        public ElementId DemolishedPhaseId => D.Id();
        public ElementId OwnerViewId => D.Id();
        public bool ViewSpecific => D.Get<bool>();
        public bool Pinned => D.Get<bool>();

        /// <summary>
        /// This stub gives only a LocationPoint or null, while Revit gives line-based elements such
        /// as walls a LocationCurve, which this stub never builds.
        /// </summary>
        public Location Location => D.Get<XYZ>("LocationPoint") is { } point ? new LocationPoint(point) : null;

        public ElementId GetTypeId() => D.Id("TypeId");

        public Parameter LookupParameter(string name) => Parameters.FirstOrDefault(p => p.Definition.Name == name);

        public Parameter GetParameter(ForgeTypeId parameterTypeId) =>
            Parameters.FirstOrDefault(p => p.ParameterTypeId == parameterTypeId);

        public IList<Parameter> GetOrderedParameters() => Parameters;

        /// <summary>
        /// From "Materials": [{ "Id", "Painted", "Area", "Volume" }].
        /// </summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) =>
            D.Items("Materials").Where(m => m.Get<bool>("Painted") == returnPaintMaterials).Select(m => m.Id("Id")).ToList();

        public double GetMaterialArea(ElementId materialId, bool usePaintMaterial) =>
            Material(materialId, usePaintMaterial)?.Get<double>("Area") ?? 0;

        public double GetMaterialVolume(ElementId materialId) => Material(materialId, false)?.Get<double>("Volume") ?? 0;

        private ModelData Material(ElementId id, bool painted) =>
            D.Items("Materials").FirstOrDefault(m => m.Id("Id") == id && m.Get<bool>("Painted") == painted);

        /// <summary>
        /// The objects of "Geometry" shown at the requested detail level; an object without
        /// "DetailLevels" shows at every level. The same objects are returned on every call.
        /// </summary>
        public GeometryElement get_Geometry(Options options)
        {
            var all = GeometryObjects();
            // This stub uses only the detail level of options and ignores IncludeNonVisibleObjects
            // and ComputeReferences, which Revit honours when it builds the geometry.
            return all == null ? null : new GeometryElement(all.Where(g => g.IsShownAt(options.DetailLevel)));
        }

        internal List<GeometryObject> GeometryObjects() =>
            _geometry ??= D.Json["Geometry"] is JArray
                ? D.Items("Geometry").Select(g => g.Json["SymbolId"] != null ? (GeometryObject)new GeometryInstance(g) : new Solid(g)).ToList()
                : null;

        public bool IsExternalFileReference() => D.Json["ExternalFileReference"] != null;

        public ExternalFileReference GetExternalFileReference() =>
            IsExternalFileReference() ? new ExternalFileReference(new ModelData(D.Get<JObject>("ExternalFileReference"), Document)) : null;

        /// <summary>
        /// From "ExternalResources": { "type name": "in-session path" }.
        /// </summary>
        public IDictionary<ExternalResourceType, ExternalResourceReference> GetExternalResourceReferences() =>
            D.Get<Dictionary<string, string>>("ExternalResources")?
                .ToDictionary(r => new ExternalResourceType(r.Key), r => new ExternalResourceReference(r.Value));
    }

    public partial class ParameterSet : ApiSet<Parameter> { public ParameterSet(IEnumerable<Parameter> items) : base(items) { } }

    /// <summary>
    /// A parameter entry: "definition" (name), "builtIn" (a BuiltInParameter name such as
    /// LEVEL_ELEV), "dataType" (a SpecTypeId member such as Length or String.Text), "storageType"
    /// (taken from the data type when left out), "value", "display" (the value string) and "guid"
    /// (shared parameters), "id".
    /// </summary>
    public partial class Parameter
    {
        private readonly ModelData _data;
        private readonly JToken _value;

        internal Parameter(ModelData data, Element element)
        {
            _data = data;
            _value = data.Json["value"];
            Element = element;
            var builtIn = data.Get<string>("builtIn");
            ParameterTypeId = builtIn == null ? null : DB.ParameterTypeId.FromBuiltInName(builtIn);
            var dataType = data.Get<string>("dataType");
            Definition = new InternalDefinition(data.Get<string>("definition") ?? builtIn,
                dataType == null ? SpecTypeId.String.Text : SpecTypeId.Find(dataType), ParameterTypeId);
            StorageType = data.Json["storageType"] != null ? data.Get<StorageType>("storageType")
                : dataType == null || dataType.StartsWith("String") ? StorageType.String
                : dataType.StartsWith("Int") || dataType.StartsWith("Boolean") ? StorageType.Integer
                : dataType.StartsWith("Reference") ? StorageType.ElementId : StorageType.Double;
            Id = data.Json["id"] != null ? data.Id("id")
                : Enum.TryParse<BuiltInParameter>(builtIn, out var parameter) ? new ElementId(parameter) : ElementId.InvalidElementId;
        }

        internal ForgeTypeId ParameterTypeId { get; }
        public Element Element { get; }
        public Definition Definition { get; }
        public ElementId Id { get; }
        public StorageType StorageType { get; }
        public bool IsShared => _data.Json["guid"] != null;
        public Guid GUID => IsShared ? _data.Get<Guid>("guid") : throw new InvalidOperationException("The parameter is not shared.");
        public bool HasValue => _value is { Type: not JTokenType.Null };

        public double AsDouble() => StorageType == StorageType.Double && HasValue ? _value.Value<double>() : 0;
        public int AsInteger() => StorageType == StorageType.Integer && HasValue ? _value.Value<int>() : 0;
        public string AsString() => StorageType == StorageType.String && HasValue ? _value.Value<string>() : null;

        public ElementId AsElementId() =>
            StorageType == StorageType.ElementId && HasValue ? new ElementId(_value.Value<long>()) : ElementId.InvalidElementId;

        /// <summary>
        /// The "display" text when given, otherwise the value as Revit shows it: Yes/No, the name of
        /// a referenced element, or the number.
        /// </summary>
        public string AsValueString()
        {
            if (_data.Get<string>("display") is { } display) return display;
            if (!HasValue) return null;
            // This stub writes a double as the raw stored number in invariant culture, so a stored
            // 10 shows as "10", whereas Revit formats the value in the document's display units.
            return StorageType switch
            {
                StorageType.Integer when Definition.GetDataType() == SpecTypeId.Boolean.YesNo => AsInteger() == 0 ? "No" : "Yes",
                StorageType.ElementId => Element.Document.GetElement(AsElementId())?.Name,
                StorageType.Double => AsDouble().ToString(System.Globalization.CultureInfo.InvariantCulture),
                _ => _value.ToString()
            };
        }
    }

    public abstract partial class Definition
    {
        public abstract string Name { get; }
        public abstract ForgeTypeId GetDataType();
    }

    public partial class InternalDefinition(string name, ForgeTypeId dataType, ForgeTypeId parameterTypeId) : Definition
    {
        public override string Name => name;
        public override ForgeTypeId GetDataType() => dataType;
        public ForgeTypeId GetParameterTypeId() => parameterTypeId;
    }

    public partial class Options
    {
        public bool IncludeNonVisibleObjects { get; set; }
        public bool ComputeReferences { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
    }

    /// <summary>
    /// A geometry entry of "Geometry": a solid { "SurfaceArea", "Faces": [material id per face],
    /// "Edges": count, "GraphicsStyleId", "DetailLevels" } or an instance { "SymbolId", "Id" }.
    /// </summary>
    public abstract partial class GeometryObject
    {
        private protected readonly ModelData D;
        private protected GeometryObject(ModelData data) => D = data;
        public ElementId GraphicsStyleId => D?.Id() ?? ElementId.InvalidElementId;
        public int Id => D?.Get<int>() ?? -1;
        internal bool IsShownAt(ViewDetailLevel level) => D.Get<List<ViewDetailLevel>>("DetailLevels")?.Contains(level) ?? true;
    }

    public partial class GeometryElement(IEnumerable<GeometryObject> objects) : GeometryObject(null), IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> _objects = objects.ToList();
        public IEnumerator<GeometryObject> GetEnumerator() => _objects.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Solid : GeometryObject
    {
        internal Solid(ModelData data) : base(data) { }
        public double SurfaceArea => D.Get<double>();
        public FaceArray Faces => new(D.Ids().Select(id => new Face(id)));
        public EdgeArray Edges => new(Enumerable.Range(0, D.Get<int>()).Select(_ => new Edge()));
    }

    public partial class Face(ElementId materialElementId) { public ElementId MaterialElementId { get; } = materialElementId; }
    public partial class Edge { }
    public partial class FaceArray : ApiSet<Face> { public FaceArray(IEnumerable<Face> items) : base(items) { } }
    public partial class EdgeArray : ApiSet<Edge> { public EdgeArray(IEnumerable<Edge> items) : base(items) { } }

    public partial class GeometryInstance : GeometryObject
    {
        internal GeometryInstance(ModelData data) : base(data) { }
        public Document GetDocument() => D.Document;
        public SymbolGeometryId GetSymbolGeometryId() => new(D.Id("SymbolId"));

        /// <summary>
        /// All geometry of the symbol element the instance places.
        /// </summary>
        public GeometryElement GetInstanceGeometry() =>
            D.Document.GetElement(D.Id("SymbolId"))?.GeometryObjects() is { } objects ? new GeometryElement(objects) : null;
    }

    public partial class SymbolGeometryId(ElementId symbolId) { public ElementId SymbolId { get; } = symbolId; }
}
