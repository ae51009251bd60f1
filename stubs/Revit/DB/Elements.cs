// A stand-in for Revit's element classes (not the real thing): only the members the project calls,
// each read from the element's "properties" in the model file under the member's own name (ids as
// numbers, points as [x, y, z], lines as [[x, y, z], [x, y, z]], enums by name).
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class ElementType : Element { }
    public partial class Instance : Element { }
    public partial class Phase : Element { }
    public partial class PartMaker : Element { }
    public partial class AreaScheme : Element { }
    public partial class CADLinkType : ElementType { }
    public partial class RevitLinkInstance : Instance { }
    public partial class RevitLinkType : ElementType { public AttachmentType AttachmentType => D.Get<AttachmentType>(); }
    public partial class ImportInstance : Instance { public bool IsLinked => D.Get<bool>(); }
    public partial class GraphicsStyle : Element { public Category GraphicsStyleCategory => Category.GetCategory(Document, D.Id()); }

    public partial class Family : Element
    {
        public bool IsEditable => D.Get<bool>();
        public bool IsInPlace => D.Get<bool>();
        public bool IsCurtainPanelFamily => D.Get<bool>();
        public bool ShowSpatialElementCalculationPoint => D.Get<bool>();
        public Category FamilyCategory => Category.GetCategory(Document, D.Id());
        public FamilyPlacementType FamilyPlacementType => D.Get<FamilyPlacementType>();
    }

    public partial class FamilySymbol : ElementType { public Family Family => D.Ref<Family>(); }

    public partial class FamilyInstance : Instance
    {
        public FamilySymbol Symbol => Document.GetElement(GetTypeId()) as FamilySymbol;
        public Element Host => D.Ref<Element>();
        public Element SuperComponent => D.Ref<Element>();
        public ICollection<ElementId> GetSubComponentIds() => D.Ids("SubComponentIds");
        public bool HandFlipped => D.Get<bool>();
        public bool FacingFlipped => D.Get<bool>();
        public Structure.StructuralInstanceUsage StructuralUsage => D.Get<Structure.StructuralInstanceUsage>();
        public Structure.StructuralType StructuralType => D.Get<Structure.StructuralType>();
        public Structure.StructuralMaterialType StructuralMaterialType => D.Get<Structure.StructuralMaterialType>();
        public Room Room => D.Ref<Room>();
        public Space Space => D.Ref<Space>();
        public Room ToRoom => D.Ref<Room>();
        public Room FromRoom => D.Ref<Room>();

        /// <summary>
        /// From "ToRoomByPhase" / "FromRoomByPhase": { "phase id": room id }.
        /// </summary>
        public Room get_ToRoom(Phase phase) => PhasedRoom("ToRoomByPhase", phase);
        public Room get_FromRoom(Phase phase) => PhasedRoom("FromRoomByPhase", phase);

        private Room PhasedRoom(string key, Phase phase) =>
            D.Get<Dictionary<long, long>>(key)?.TryGetValue(phase.Id.Value, out var id) == true ? Document.GetElement(new ElementId(id)) as Room : null;

        /// <summary>
        /// From "MEPModel": { "Class": "ElectricalEquipment" or "MEPModel", "Connectors": [...] }.
        /// </summary>
        public MEPModel MEPModel =>
            D.Get<JObject>() is { } json
                ? json.Value<string>("Class") == nameof(Electrical.ElectricalEquipment)
                    ? new Electrical.ElectricalEquipment(new ModelData(json, Document), this)
                    : new MEPModel(new ModelData(json, Document), this)
                : null;
    }

    public partial class HostObject : Element { }
    public partial class Wall : HostObject { public bool Flipped => D.Get<bool>(); }
    public partial class HostObjAttributes : ElementType
    {
        public CompoundStructure GetCompoundStructure() => D.Json["CompoundStructure"] is JObject json ? new CompoundStructure(new ModelData(json, Document)) : null;
    }
    public partial class WallType : HostObjAttributes { }

    /// <summary>
    /// From "CompoundStructure": { "Layers": [{ "Function", "MaterialId", "Width", "IsCore" }] }.
    /// </summary>
    public partial class CompoundStructure
    {
        private readonly List<ModelData> _layers;
        internal CompoundStructure(ModelData data) => _layers = data.Items("Layers");
        public IList<CompoundStructureLayer> GetLayers() => _layers.Select(l => new CompoundStructureLayer(l)).ToList();
        public bool IsCoreLayer(int layerIdx) => _layers[layerIdx].Get<bool>("IsCore");
    }

    public partial class CompoundStructureLayer
    {
        private readonly ModelData D;
        internal CompoundStructureLayer(ModelData data) => D = data;
        public MaterialFunctionAssignment Function => D.Get<MaterialFunctionAssignment>();
        public ElementId MaterialId => D.Id();
        public double Width => D.Get<double>();
    }

    public partial class MEPCurve : HostObject
    {
        public ConnectorManager ConnectorManager => new(this, D.Items("Connectors"));
        public MEPSystem MEPSystem => D.Ref<MEPSystem>();
    }

    public partial class MEPModel
    {
        private readonly ModelData _data;
        private readonly Element _owner;
        internal MEPModel(ModelData data, Element owner) => (_data, _owner) = (data, owner);
        public ConnectorManager ConnectorManager => new(_owner, _data.Items("Connectors"));
    }

    public partial class ConnectorManager
    {
        internal ConnectorManager(Element owner, List<ModelData> connectors) =>
            (Owner, Connectors) = (owner, new ConnectorSet(connectors.Select(c => new Connector(c, owner))));
        public Element Owner { get; }
        public ConnectorSet Connectors { get; }
    }

    public partial class ConnectorSet : ApiSet<Connector> { public ConnectorSet(IEnumerable<Connector> items) : base(items) { } }

    public partial class Connector
    {
        private readonly ModelData D;
        internal Connector(ModelData data, Element owner) => (D, Owner) = (data, owner);
        public Element Owner { get; }
        public Domain Domain => D.Get<Domain>();
        public ConnectorType ConnectorType => D.Get<ConnectorType>();
        public double Flow => D.Get<double>();
        public double VelocityPressure => D.Get<double>();
        public string Description => D.Get<string>();
        public bool IsConnected => D.Get<bool>();
        public MEPSystem MEPSystem => D.Ref<MEPSystem>();
        public Electrical.ElectricalSystemType ElectricalSystemType => D.Get<Electrical.ElectricalSystemType>();
    }

    public partial class MEPSystem : Element { public bool IsWellConnected => D.Get<bool>(); }
    public partial class MEPSystemType : ElementType { public MEPSystemClassification SystemClassification => D.Get<MEPSystemClassification>(); }

    public partial class SpatialElement : Element
    {
        public string Number => D.Get<string>();
        public Level Level => Document.GetElement(LevelId) as Level;
        public double Area => D.Get<double>();
        public double Perimeter => D.Get<double>();

        /// <summary>
        /// From "BoundarySegments": loops of [{ "ElementId", "Curve" }].
        /// </summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) =>
            (D.Get<List<List<JObject>>>("BoundarySegments") ?? [])
                .Select(loop => (IList<BoundarySegment>)loop.Select(s => new BoundarySegment(new ModelData(s, Document))).ToList()).ToList();
    }

    public partial class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; }
        public bool StoreFreeBoundaryFaces { get; set; }
    }

    public partial class BoundarySegment
    {
        private readonly ModelData D;
        internal BoundarySegment(ModelData data) => D = data;
        public ElementId ElementId => D.Id();
        public Curve GetCurve() => D.Get<Curve>("Curve");
    }

    public partial class Area : SpatialElement { public AreaScheme AreaScheme => D.Ref<AreaScheme>(); }

    public partial class DatumPlane : Element
    {
        public ICollection<ElementId> GetMonitoredLinkElementIds() => D.Ids("MonitoredLinkElementIds");
        public ICollection<ElementId> GetMonitoredLocalElementIds() => D.Ids("MonitoredLocalElementIds");
        public bool IsMonitoringLinkElement() => GetMonitoredLinkElementIds().Count > 0;
        public bool IsMonitoringLocalElement() => GetMonitoredLocalElementIds().Count > 0;
    }

    public partial class Level : DatumPlane
    {
        public double Elevation => D.Get<double>();
        public double ProjectElevation => D.Get<double>();
    }

    public partial class Grid : DatumPlane { public Curve Curve => D.Get<Curve>(); }

    public partial class BasePoint : Element
    {
        public bool IsShared => D.Get<bool>();
        public bool Clipped => D.Get<bool>();
        public XYZ Position => D.Get<XYZ>();
        public XYZ SharedPosition => D.Get<XYZ>();
    }

    public partial class ProjectPosition
    {
        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        public double Angle { get; set; }
    }

    public partial class ProjectLocation : Element
    {
        /// <summary>
        /// "ProjectPosition" holds the position at the internal origin; other points are not kept.
        /// </summary>
        public ProjectPosition GetProjectPosition(XYZ point) =>
            point.X == 0 && point.Y == 0 && point.Z == 0 ? D.Get<ProjectPosition>("ProjectPosition") : throw new NotImplementedException();
    }

    public partial class Material : Element
    {
        public string MaterialClass => D.Get<string>();
        public ElementId StructuralAssetId => D.Id();
        public ElementId ThermalAssetId => D.Id();
    }

    public partial class ParameterElement : Element
    {
        /// <summary>
        /// The definition of the element's name, with its "DataType" (a SpecTypeId member).
        /// </summary>
        public InternalDefinition GetDefinition() => new(Name, SpecTypeId.Find(D.Get<string>("DataType")), null);
    }

    public partial class SharedParameterElement : ParameterElement { public Guid GuidValue => D.Get<Guid>(); }

    public partial class View : Element
    {
        public ViewType ViewType => D.Get<ViewType>();
        public bool IsTemplate => D.Get<bool>();
        public string Title => D.Get<string>() ?? Name;

        /// <summary>
        /// The elements the view shows, from "VisibleElementIds".
        /// </summary>
        internal List<ElementId> VisibleElementIds => D.Ids();
    }

    public partial class View3D : View { public bool IsPerspective => D.Get<bool>(); }

    public partial class ViewSheet : View
    {
        public string SheetNumber => D.Get<string>();
        public bool IsPlaceholder => D.Get<bool>();
        public ISet<ElementId> GetAllPlacedViews() => D.Ids("PlacedViews").ToHashSet();
    }

    public partial class ProjectInfo : Element
    {
        public string Address => D.Get<string>();
        public string Author => D.Get<string>();
        public string BuildingName => D.Get<string>();
        public string ClientName => D.Get<string>();
        public string IssueDate => D.Get<string>();
        public string Number => D.Get<string>();
        public string OrganizationDescription => D.Get<string>();
        public string OrganizationName => D.Get<string>();
        public string Status => D.Get<string>();
    }

    public partial class LinkElementId(ElementId hostElementId) { public ElementId HostElementId { get; } = hostElementId; }

    public partial class Part : Element
    {
        public PartMaker PartMaker => D.Ref<PartMaker>();
        public ICollection<LinkElementId> GetSourceElementIds() => D.Ids("SourceElementIds").Select(id => new LinkElementId(id)).ToList();
    }

    public partial class Group : Element { public IList<ElementId> GetMemberIds() => D.Ids("MemberIds"); }

    public partial class GroupType : ElementType { }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room : SpatialElement
    {
        public Level UpperLimit => D.Ref<Level>();
        public double LimitOffset => D.Get<double>();
        public double BaseOffset => D.Get<double>();
        public double Volume => D.Get<double>();
        public double UnboundedHeight => D.Get<double>();
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space : SpatialElement
    {
        public Level UpperLimit => D.Ref<Level>();
        public double LimitOffset => D.Get<double>();
        public double BaseOffset => D.Get<double>();
        public double Volume => D.Get<double>();
        public double UnboundedHeight => D.Get<double>();
    }

    public partial class Duct : MEPCurve { }
    public partial class FlexDuct : MEPCurve { }
    public partial class MechanicalSystemType : MEPSystemType { }

    public partial class MechanicalSystem : MEPSystem
    {
        public DuctSystemType SystemType => D.Get<DuctSystemType>();
        /// <summary>
        /// This stub turns an id with no element in the document into a null entry, because
        /// GetElement gives null for it, while Revit's network set holds only elements.
        /// </summary>
        public ElementSet DuctNetwork => new(D.Ids().Select(Document.GetElement));
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public partial class Pipe : MEPCurve { }
    public partial class FlexPipe : MEPCurve { }
    public partial class PipingSystemType : MEPSystemType { }

    public partial class PipingSystem : MEPSystem
    {
        public PipeSystemType SystemType => D.Get<PipeSystemType>();
        /// <summary>
        /// As with DuctNetwork, an id with no element in the document becomes a null entry in this
        /// stub's set.
        /// </summary>
        public ElementSet PipingNetwork => new(D.Ids().Select(Document.GetElement));
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class ElectricalEquipment : MEPModel
    {
        internal ElectricalEquipment(ModelData data, Element owner) : base(data, owner) { }
    }

    public partial class ElectricalSystem : MEPSystem { public ElectricalSystemType SystemType => D.Get<ElectricalSystemType>(); }
}
