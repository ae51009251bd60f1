// A stand-in for Revit's enumerations (not the real thing): the members the project and the model
// files name; built-in categories keep Revit's ids, which the model files use as category ids.
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory : long
    {
        OST_Walls = -2000011, OST_Windows = -2000014, OST_Doors = -2000023, OST_Floors = -2000032, OST_Roofs = -2000035,
        OST_Ceilings = -2000038, OST_Furniture = -2000080, OST_Stairs = -2000120,
        OST_StairsRailing = -2000126, OST_GenericModel = -2000151, OST_Rooms = -2000160, OST_CurtainWallPanels = -2000170,
        OST_Ramps = -2000180, OST_CurtaSystem = -2000340,
        OST_Materials = -2000700, OST_ElectricalEquipment = -2001040, OST_MechanicalEquipment = -2001140,
        OST_ProjectBasePoint = -2001271, OST_SharedBasePoint = -2001272, OST_StructuralFoundation = -2001300,
        OST_RvtLinks = -2001352, OST_Parts = -2002000, OST_Sheets = -2003100, OST_ProjectInformation = -2003101,
        OST_Areas = -2003200, OST_MEPSpaces = -2003600, OST_DuctCurves = -2008000, OST_DuctSystem = -2008015,
        OST_FlexDuctCurves = -2008020, OST_Wire = -2008039, OST_PipingSystem = -2008043, OST_PipeCurves = -2008044,
        OST_FlexPipeCurves = -2008050, OST_CableTray = -2008130, OST_Conduit = -2008132, OST_ImportObjectStyles = -2000092
    }

    public enum BuiltInParameter : long
    {
        ALL_MODEL_TYPE_MARK = -1001405,
        ROOM_PHASE = -1006010,
        ROOM_COMPUTATION_HEIGHT = -1006922
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }
    public enum StorageType { None, Integer, Double, String, ElementId }
    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }
    public enum WorksetKind { OtherWorkset, UserWorkset, FamilyWorkset, StandardWorkset, ViewWorkset }
    public enum WallFunction { Interior, Exterior, Foundation, Retaining, Soffit, CoreShaft }
    public enum Domain { DomainUndefined, DomainHvac, DomainElectrical, DomainPiping, DomainCableTrayConduit }
    public enum ConnectorType { Invalid, End, Curve, Physical, Logical }
    public enum AttachmentType { Attachment, Overlay }
    public enum LinkedFileStatus { Invalid, Loaded, NotFound, Unloaded, LocallyUnloaded, InClosedWorkset, Imported }
    public enum SpatialElementBoundaryLocation { Finish, Center, CoreBoundary, CoreCenter }
    public enum MaterialFunctionAssignment { None, Structure, Substrate, Insulation, Finish1, Finish2, Membrane, StructuralDeck }

    public enum FamilyPlacementType
    {
        OneLevelBased, OneLevelBasedHosted, TwoLevelsBased, ViewBased, WorkPlaneBased, CurveBased, CurveBasedDetail,
        CurveDrivenStructural, Adaptive, Invalid
    }

    public enum MEPSystemClassification
    {
        UndefinedSystemClassification, SupplyAir, ReturnAir, ExhaustAir, SupplyHydronic, ReturnHydronic, DomesticHotWater,
        DomesticColdWater, Sanitary, Vent, FireProtectWet, FireProtectDry, OtherPipe, PowerCircuit, DataCircuit
    }

    /// <summary>
    /// Members here take the default numbering 0, 1, 2 and so on, so from DraftingView onward their
    /// integer values differ from Revit's. In Revit, DraftingView is 10 and EngineeringPlan is 115,
    /// so only the names match, not cast or stored numbers.
    /// </summary>
    public enum ViewType
    {
        Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, ProjectBrowser, Report,
        DraftingView, Legend, SystemBrowser, EngineeringPlan, AreaPlan, Section, Detail, CostReport, LoadsReport,
        PressureLossReport, ColumnSchedule, PanelSchedule, Walkthrough, Rendering, SystemsAnalysisReport, Internal
    }

    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }
    public enum FailureResolutionType { Default, MoveElements, DeleteElements, DetachElements, UnlockConstraints, Others }
    public enum ExternalDBApplicationResult { Succeeded, Failed, Cancelled }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctSystemType { UndefinedSystemType, SupplyAir, ReturnAir, ExhaustAir, OtherAir }
    public enum SystemCalculationLevel { None, Flow, All, Performance }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType
    {
        UndefinedSystemType, SupplyHydronic, ReturnHydronic, DomesticHotWater, DomesticColdWater, Sanitary, Vent,
        FireProtectWet, FireProtectDry, OtherPipe
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType
    {
        UndefinedSystemType, Data, PowerCircuit, Telephone, Security, FireAlarm, NurseCall, Controls, Communication,
        PowerBalanced, PowerUnBalanced
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }

    public enum StructuralInstanceUsage
    {
        Undefined, Wall, Column, Girder, Joist, Purlin, Other, Brace, HorizontalBracing, KickerBracing, TrussChord,
        TrussWeb, Automatic
    }

    public enum StructuralMaterialType { Undefined, Steel, Concrete, Wood, Other, PrecastConcrete, Generic, Aluminum }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }
    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute(TransactionMode mode) : Attribute { public TransactionMode Mode { get; } = mode; }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute(RegenerationOption option) : Attribute { public RegenerationOption Option { get; } = option; }
}
