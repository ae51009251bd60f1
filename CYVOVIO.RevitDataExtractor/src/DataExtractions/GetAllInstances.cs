/*
 * Collects placed model elements and turns each into an Element whose Values bag holds parameters,
 * level, phase, material, room, MEP and worksharing data. Each collected element is a
 * FamilyInstance, a HostObject, or in one of the used built-in categories, and the collection can
 * be limited to the current active view. Extract drives the loop and calls
 * CreateInstanceElementBase, which fills the common values and hands off to the material, MEP and
 * room helpers. Extract then appends values specific to walls, doors and windows. A per-type count
 * of nested CAD link geometry is cached in a dictionary that Extract clears at its start, so
 * cached counts are reused only within one extraction. Phases are read once, when the object is
 * built, and are used for the phased room lookup.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using Serilog;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

/// <summary>
/// The dependencies come in through the primary constructor. The document provider is read both at
/// construction, for the phases, and again during each Extract call.
/// </summary>
public class GetAllInstances(
    IDocumentProvider documentProvider,
    IParameterHelper parameterHelper,
    IElementHelper elementHelper,
    ILogger logger,
    IIfcHelpers ifcHelpers,
    IConversionMapper conversionMapper
) : IDataExtractor
{
    /// <summary>
    /// Phases are taken from the document that is active when the extractor is constructed, not
    /// when Extract runs, so GetRoom searches that document's phase list.
    /// </summary>
    private readonly PhaseArray? _phases = documentProvider.ActiveRevitDocument.Phases;
    public string ExtractorName => "Instances";
    /// <summary>
    /// Maps a type id to the number of distinct CAD link geometry instances found in that
    /// FamilySymbol's geometry. A stored zero means the type was checked and had none, so later
    /// instances of the same type skip the geometry scan.
    /// </summary>
    private readonly Dictionary<ElementId, int> _cadLinkTypeCache = new();

    /// <summary>
    ///     Gets all instances in the model, excluding element types
    ///     The validation mode <see cref="ValidationMode.OnlyVisibleElements" /> will get all elements visible in the
    ///     <see cref="CommandSettings.CurrentActiveView" />
    /// </summary>
    public IEnumerable<Element> Extract()
    {
        // Keyed by the numeric element id, so an element returned twice by the collector is
        // emitted once and the first occurrence wins.
        Dictionary<long, Element> instances = new();
        var doc = documentProvider.ActiveRevitDocument;
        // A view id is used only when validation is set to visible elements and a current active
        // view exists; otherwise the collector below scans the whole document.
        var activeViewId = CommandSettings.ValidationMode == ValidationMode.OnlyVisibleElements
            ? CommandSettings.CurrentActiveView?.Id
            : null;

        // An element passes if it is a FamilyInstance, a HostObject (walls, floors, roofs and
        // similar), or belongs to one of the categories in
        // CategoryExtensions.UsedBuiltInCategoriesFilter.
        var filter = new LogicalOrFilter(
        [
            new ElementClassFilter(typeof(FamilyInstance)),
            new ElementClassFilter(typeof(HostObject)),
            CategoryExtensions.UsedBuiltInCategoriesFilter
        ]);

        // WhereElementIsNotElementType drops family symbols and other types, so only placed
        // elements reach the loop.
        var requiredElements = (activeViewId != null
                ? new FilteredElementCollector(doc, activeViewId)
                : new FilteredElementCollector(doc))
            .WherePasses(filter)
            .WhereElementIsNotElementType()
            .ToElements();

        // Clear cache at the beginning of each extraction
        _cadLinkTypeCache.Clear();

        foreach (var element in requiredElements.ToList())
        {
            // An exception from one element is logged and skips only that element; the others are
            // still read.
            try
            {
                // An id that cannot be read becomes -1 and the element is skipped, as is any id
                // already stored.
                var id = element.Id.GetId() ?? -1;
                if (id == -1 || instances.ContainsKey(id))
                    continue;

                // Common values are filled first; the switch below only appends type-specific keys
                // to the same Values bag.
                var instance = CreateInstanceElementBase(element);

                switch (element)
                {
                    // Add wall instance parameters
                    // https://www.revitapidocs.com/2022/66546373-91fd-d76a-0334-68b5a5b9d8b8.htm
                    case Wall wall:
                        // Walls are not FamilyInstances, so the StructuralUsage key added here
                        // does not meet the StructuralUsage key CreateInstanceElementBase writes
                        // for family instances.
                        instance.Values.Add("Flipped", wall.Flipped);
                        instance.Values.Add("StructuralUsage",
                            wall.FindParameter(ParameterTypeId.WallStructuralUsageParam)?.AsValueString());
                        // The unconnected height goes through the parameter helper, like the other
                        // unit-bearing values in this file.
                        instance.Values.Add("UnconnectedHeight",
                            parameterHelper.GetAsCyvovioUnit(ParameterTypeId.WallUserHeightParam, wall));
                        break;

                    case FamilyInstance familyInstance:
                        // The output Element is passed first and the Revit family instance second;
                        // only doors and windows end up with ToRoom and FromRoom keys.
                        ToAndFromRoomData(instance, familyInstance);
                        break;
                }

                // The element is added only after all its values are written, so an exception
                // anywhere above leaves it out of the result entirely.
                instances.Add(id, instance);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error getting all instances");
            }
        }

        return instances.Values;
    }


    /// <summary>
    ///     Checks if an element is a room bounding element and adds ToRoom/FromRoom data.
    /// </summary>
    private void ToAndFromRoomData(Element element, FamilyInstance instance)
    {
        // Check if this is a door or window
        if (element == null || instance?.Symbol?.Family?.FamilyCategory == null)
            return;

        // The family's category decides whether the element counts as a door or window, not the
        // instance's own category. Instances whose family has no category return early above.
        var categoryId = instance.Symbol.Family.FamilyCategory.BuiltInCategory;

        // Only process doors and windows
        if (categoryId != BuiltInCategory.OST_Doors && categoryId != BuiltInCategory.OST_Windows)
            return;

        // Get ToRoom and FromRoom
        var (toRoom, fromRoom) = GetRoom(instance);

        // Store the room IDs in the element values
        element.Values.Add("ToRoom", toRoom?.Id.GetId());
        // Both keys are written even when no room is found, holding null in that case.
        element.Values.Add("FromRoom", fromRoom?.Id.GetId());
    }

    /// <summary>
    ///     Gets the ToRoom and FromRoom for a FamilyInstance.
    /// </summary>
    private (Room toRoom, Room fromRoom) GetRoom(FamilyInstance? familyInstance)
    {
        // With an empty phase list there is nothing to fall back on, so both rooms are returned as
        // null without reading the unphased properties.
        if (familyInstance == null || _phases?.Size == 0) return (null, null);

        // workaround for a bug in Revit API where ToRoom/FromRoom are actually phased according to: https://forums.autodesk.com/t5/revit-api-forum/death-to-all-null-obsoleted-family-instance-api-s-fromroom-and/td-p/12125004#M30284
        var toRoom = familyInstance.ToRoom;
        var fromRoom = familyInstance.FromRoom;

        // When the unphased properties already give both rooms, the per-phase search is skipped.
        if (toRoom != null && fromRoom != null) return (toRoom, fromRoom);


        // Phases are tried in list order, and each side keeps the first room found because ??=
        // never overwrites a set value. Example: ToRoom found in the first phase and FromRoom only
        // in the third gives both rooms, and the loop stops after the third.
        foreach (Phase phase in _phases)
        {
            toRoom ??= GetRoomPerPhase(true, familyInstance, phase);
            fromRoom ??= GetRoomPerPhase(false, familyInstance, phase);

            if (toRoom != null && fromRoom != null) break;
        }


        return (toRoom, fromRoom);
    }

    /// <summary>
    /// Returns the phased room on one side of a door or window. It returns null when the instance
    /// or phase is missing or the Revit call throws, so one failing phase does not end the search
    /// over the others.
    /// </summary>
    private Room GetRoomPerPhase(bool isToRoom, FamilyInstance? familyInstance, Phase? phase)
    {
        if (familyInstance == null || phase == null) return null;
        try
        {
            return isToRoom ? familyInstance.get_ToRoom(phase) : familyInstance.get_FromRoom(phase);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// One row per material id. Painted rows come from paint material ids and carry only an area,
    /// leaving TotalVolume at its default.
    /// </summary>
    private class MaterialData
    {
        /// <summary>
        /// Numeric material id, or -1 when it cannot be read.
        /// </summary>
        public long Id { get; set; }
        public bool IsPainted { get; set; }
        public CyvovioUnit TotalArea { get; set; }
        public CyvovioUnit TotalVolume { get; set; }
    }

    /// <summary>
    /// Every collected element, walls and other host objects included, is tagged
    /// RevitType.FamilyInstance with a FamilySymbol parent that holds its type id.
    /// </summary>
    private Element CreateInstanceElementBase<T>(T instance) where T : Autodesk.Revit.DB.Element
    {
        // https://forums.autodesk.com/t5/revit-api-forum/the-element-id-of-a-family-type-changes-after-a-revit-process/td-p/5490282
        // The id of a FamilySymbol is always unique
        var element = new Element(instance.Id.GetId(), RevitType.FamilyInstance, instance.Name);
        element.Parent = new RevitElementBase(instance.GetTypeId().GetId(), RevitType.FamilySymbol);
        // Retrieve material data from an instance
        // https://help.autodesk.com/view/RVT/2024/ENU/?guid=Revit_API_Revit_API_Developers_Guide_Architecture_Material_Quantities_html

        element.Values.Add("HostId", elementHelper.GetHostId(instance));
        // Mark is looked up by its display name, while most other parameters here use built-in
        // parameter ids; a missing parameter yields null.
        element.Values.Add("Mark", instance.LookupParameter("Mark")?.AsString());
        element.Values.Add("IsStructural", elementHelper.GetIsStructural(instance));
        // The structural material is stored as a numeric id, or null when the parameter is absent.
        element.Values.Add("StructuralMaterialId",
            instance.FindParameter(ParameterTypeId.StructuralMaterialParam)?.AsElementId().GetId());
        element.Values.Add("FloorHeightAboveLevel",
            parameterHelper.GetAsCyvovioUnit(ParameterTypeId.FloorHeightabovelevelParam, instance));
        element.Values.Add("ScheduleLevel",
            parameterHelper.GetAsCyvovioUnit(ParameterTypeId.InstanceScheduleOnlyLevelParam, instance));
        element.Values.Add("WorksetId", instance.WorksetId.IntegerValue);
        element.Values.Add("PhaseCreated", elementHelper.GetCreatedPhaseName(instance));
        element.Values.Add("PhaseDemolished", elementHelper.GetDemolishedPhaseName(instance));

        // Material values are written here. On the CAD-link path, MaterialData, hasCadGeom and
        // nrCadLinks are written but no MaterialIds or MaterialIdsPainted keys.
        GetMaterialInfo(instance, element);
        element.Values.Add("ElevationFromLevel",
            parameterHelper.GetAsCyvovioUnit(ParameterTypeId.InstanceElevationParam, instance));
        element.Values.Add("Comments",
            instance.FindParameter(ParameterTypeId.AllModelInstanceComments)?.AsValueString());

        // Ifc Properties found in Instance
        ifcHelpers.GetIfcProperties(instance, element);


        // Naive approach to find the level of an instance 
        if (instance.LevelId != null && instance.LevelId.GetId() != -1)
            element.Values.Add("LevelId", instance.LevelId.GetId());
        else
        {
            // If the instance has no level, 
            // Check if the instance is hosted by a level, if not, check if the instance is scheduled only for level
            var refLvParam = instance.GetParameter(ParameterTypeId.InstanceReferenceLevelParam);
            var scheduleOnlyLevelParam = instance.GetParameter(ParameterTypeId.InstanceScheduleOnlyLevelParam);

            // The level falls back in order: the element's own LevelId, then the reference level
            // parameter, then the schedule-only level. If all three are missing or -1, no LevelId
            // key is written. A work-plane family with LevelId -1 and reference level 12345 gets
            // 12345.
            if (refLvParam != null && refLvParam.AsElementId().GetId() != -1)
                element.Values.Add("LevelId", refLvParam.AsElementId().GetId());
            else if (scheduleOnlyLevelParam != null && scheduleOnlyLevelParam.AsElementId().GetId() != -1)
                element.Values.Add("LevelId", scheduleOnlyLevelParam.AsElementId().GetId());
        }


        switch (instance)
        {
            case FamilyInstance familyInstance:
                try
                {
                    // RoomId and SpaceId share one try block. If reading Room throws, neither key
                    // is written; if only Space throws, RoomId is kept but SpaceId is missing. The
                    // failure is logged at information level.
                    element.Values.Add("RoomId", familyInstance.Room?.Id.GetId());
                    element.Values.Add("SpaceId", familyInstance.Space?.Id.GetId());
                }
                catch (Exception)
                {
                    logger.Information("No room or space found for instance: '{IdIntegerValue}'", instance.Id.GetId());
                }


                // Nested subcomponents are stored as a list of numeric ids; an instance without
                // subcomponents gets an empty list.
                element.Values.Add("SubComponentIds",
                    familyInstance.GetSubComponentIds().Select(i => i.GetId()).ToList());
                element.Values.Add("SuperComponentId", familyInstance.SuperComponent?.Id.GetId());
                element.Values.Add("HandFlipped", familyInstance.HandFlipped);
                element.Values.Add("FacingFlipped", familyInstance.FacingFlipped);
                // The structural enums are stored by name through ToString.
                element.Values.Add("StructuralUsage", familyInstance.StructuralUsage.ToString());
                element.Values.Add("StructuralType", familyInstance.StructuralType.ToString());
                element.Values.Add("StructuralMaterialType", familyInstance.StructuralMaterialType.ToString());

                // A family instance without an MEP model yields a null manager, and GetMepData
                // then writes no MepData key.
                var connectorManager = GetConnectorManager(familyInstance);
                GetMepData(connectorManager, element);

                break;
            // Pipes, ducts and other MEP curves expose their connector manager directly.
            case MEPCurve mepCurve:
                GetMepData(mepCurve.ConnectorManager, element);
                break;
        }

        // Creator, LastChangedBy and Owner come from the active document's worksharing tooltip and
        // are added only when tooltip info comes back.
        var worksharingInfo = WorksharingUtils.GetWorksharingTooltipInfo(documentProvider.ActiveRevitDocument,
            instance.Id);
        if (worksharingInfo is not null)
        {
            element.Values.Add("Creator", worksharingInfo.Creator);
            element.Values.Add("LastChangedBy", worksharingInfo.LastChangedBy);
            element.Values.Add("Owner", worksharingInfo.Owner);
        }

        // Shared parameters are added last, after every fixed key above.
        parameterHelper.AddSharedParametersFromRevitElementToElement(instance, element);
        return element;
    }

    /// <summary>
    /// Writes either a CAD-link summary or per-material volume and area for one element. The
    /// type-level cache avoids rescanning FamilySymbol geometry.
    /// </summary>
    private void GetMaterialInfo(Autodesk.Revit.DB.Element instance, Element element)
    {
        // Check CAD link type cache BEFORE calling GetMaterialIds to avoid expensive geometry operations
        // which take exceptionally long when the element as many CAD links nested
        var elementTypeId = instance.GetTypeId();
        // A cached count of zero falls through to the normal material path below, because the
        // else-if is not taken once the type is found in the cache.
        if (elementTypeId != ElementId.InvalidElementId &&
            _cadLinkTypeCache.TryGetValue(elementTypeId, out var cachedCadCount))
        {
            if (cachedCadCount > 0)
            {
                // Skip expensive GetMaterialIds and create minimal material data
                AddCadLinkData(element, [], true, cachedCadCount);
                return;
            }
        }
        else if (elementTypeId != ElementId.InvalidElementId)
        {
            // Not in cache - need to check this FamilySymbol type by examining its geometry definition
            var symbolObj = documentProvider.ActiveRevitDocument.GetElement(elementTypeId);
            // Only FamilySymbol types are scanned and cached. Other types, such as wall types, are
            // fetched again on each call and go straight to the material path.
            if (symbolObj is FamilySymbol symbol)
            {
                // Distinct geometry object ids are counted, so a nested CAD link reported twice
                // counts once.
                var uniqueCadGeomIds = new HashSet<long>();
                // Get the geometry from the FamilySymbol (geometry definition), not the instance
                var geoElem = symbol.get_Geometry(new Options
                {
                    IncludeNonVisibleObjects = true,
                    DetailLevel = ViewDetailLevel.Fine
                });

                if (geoElem != null)
                {
                    // Iterate through all geometry instances in the symbol's geometry definition
                    foreach (var geomObj in geoElem.OfType<GeometryInstance>())
                    {
                        // Only the symbol's top-level geometry instances are checked. One counts
                        // as a CAD link when the element behind its symbol geometry id, looked up
                        // in that geometry's own document, is a CADLinkType.
                        var symbolId = geomObj.GetSymbolGeometryId().SymbolId;
                        if (geomObj.GetDocument().GetElement(symbolId) is CADLinkType)
                        {
                            // Get the unique ID of the geometry object (the CAD link nested inside)
                            uniqueCadGeomIds.Add(geomObj.Id);
                        }
                    }
                }

                // Cache the result based on FamilySymbol type (not instance)
                _cadLinkTypeCache[elementTypeId] = uniqueCadGeomIds.Count;

                // Example: a type whose geometry holds two CAD link instances caches 2. This
                // instance and each later one of that type in the same extraction get an empty
                // MaterialData list, hasCadGeom true and nrCadLinks 2, with no GetMaterialIds
                // call.
                if (uniqueCadGeomIds.Count > 0)
                {
                    // Only process this element if it has CAD links and skip the rest if not
                    // This elements will anyway have attributes availble from subcomponent so skipping them should be fine
                    // In case they wont have any attributes avaliables with the CAD links as subcomponent, they would not be skipeed
                    AddCadLinkData(element, [], true, uniqueCadGeomIds.Count);
                    return;
                }
            }
        }

        // Get only the top-level material IDs (not subcomponent materials)
        // This avoids potential crashes with HostObject subcomponent enumeration
        var materialIds = instance.GetMaterialIds(false)?.ToList();
        // Passing true returns paint material ids, which become separate painted rows below.
        var paintMaterialIds = instance.GetMaterialIds(true)?.ToList();
        element.Values.Add("MaterialIds", materialIds.Select(m => m.GetId()).ToList());
        element.Values.Add("MaterialIdsPainted", paintMaterialIds.Select(m => m.GetId()).ToList());

        // Volume and area are read in Revit internal units and converted to cubic and square
        // meters. If volume throws, both stay 0; if only area throws, the volume is kept and the
        // area stays 0.
        var materialData = materialIds.Select(l =>
        {
            double materialVolume = 0;
            double materialTotalArea = 0;
            try
            {
                materialVolume = instance.GetMaterialVolume(l);
                materialTotalArea = instance.GetMaterialArea(l, false);
            }
            catch
            {
                // ignored
            }

            return new MaterialData()
            {
                IsPainted = false,
                Id = l.GetId() ?? -1,
                TotalVolume = CyvovioUnit.Create(CyvovioSpec.Volume,
                    UnitUtils.ConvertFromInternalUnits(materialVolume, UnitTypeId.CubicMeters)),
                TotalArea = CyvovioUnit.Create(CyvovioSpec.Area,
                    UnitUtils.ConvertFromInternalUnits(materialTotalArea, UnitTypeId.SquareMeters))
            };
        }).ToList();
        // Painted rows use the paint area only. A material in both the base and paint lists yields
        // two rows with the same Id and different IsPainted.
        materialData.AddRange(paintMaterialIds.Select(l =>
        {
            double materialTotalArea = 0;
            try
            {
                materialTotalArea = instance.GetMaterialArea(l, true);
            }
            catch
            {
                /* ignored */
            }

            return new MaterialData()
            {
                IsPainted = true,
                Id = l.GetId() ?? -1,
                TotalArea = CyvovioUnit.Create(CyvovioSpec.Area,
                    UnitUtils.ConvertFromInternalUnits(materialTotalArea, UnitTypeId.SquareMeters))
            };
        }));

        // The normal path ends with hasCadGeom false and a count of 0, so every path through this
        // method writes the same three keys.
        AddCadLinkData(element, materialData, false, 0);
    }

    /// <summary>
    /// Writes the three keys shared by both material paths; the list is stored as given, including
    /// the empty one on the CAD-link path.
    /// </summary>
    private void AddCadLinkData(Element element, List<MaterialData> materialData, bool hasCadGeom, int nrCadLinks)
    {
        element.Values.Add("MaterialData", materialData);
        element.Values.Add("hasCadGeom", hasCadGeom);
        element.Values.Add("nrCadLinks", nrCadLinks);
    }

    private void GetElectricalData(FamilyInstance familyInstance, dynamic mepData)
    {
        // Only family instances whose MEP model is electrical equipment get the three
        // apparent-load values; for others these members are not added to mepData.
        if (familyInstance.MEPModel is not ElectricalEquipment) return;

        mepData.AppLoadPhaseA =
            parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsElecApparentLoadPhasea, familyInstance);
        mepData.AppLoadPhaseB =
            parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsElecApparentLoadPhaseb, familyInstance);
        mepData.AppLoadPhaseC =
            parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsElecApparentLoadPhasec, familyInstance);
    }

    /// <summary>
    /// Returns null for family instances without an MEP model.
    /// </summary>
    private ConnectorManager? GetConnectorManager(FamilyInstance familyInstance)
    {
        return familyInstance.MEPModel?.ConnectorManager;
    }

    private void GetMepData(ConnectorManager connectorManager, Element element)
    {
        // A null manager leaves the element without a MepData key.
        if (connectorManager is null) return;
        var owner = connectorManager.Owner;
        // The ExpandoObject lets each branch add only the members that apply, so the set of
        // members differs between element kinds.
        dynamic mepData = new ExpandoObject();
        mepData.Connectors = new List<object>();
        switch (owner)
        {
            case FamilyInstance familyInstance:
                GetElectricalData(familyInstance, mepData);
                break;
        }

        // System values are read from the manager's owner whatever its kind; a parameter the owner
        // lacks gives null.
        mepData.SystemClassification =
            owner.FindParameter(ParameterTypeId.RbsSystemClassificationParam)?.AsString();
        mepData.SystemAbbreviation =
            owner.FindParameter(ParameterTypeId.RbsDuctPipeSystemAbbreviationParam)?.AsString();
        mepData.SystemName = owner.FindParameter(ParameterTypeId.RbsSystemNameParam)?.AsString();
        mepData.RbsPipeSlope = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsPipeSlope, owner);
        mepData.RbsDuctSlope = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsDuctSlope, owner);
        mepData.RbsCurveUtSlope = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsCurveUtslope, owner);
        mepData.RbsCurveSlope = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsCurveSlope, owner);
        mepData.SystemTypeDescription = elementHelper.GetSystemTypeDescription(owner);
        // Flow and velocity are added only for pipes, flex pipes, ducts and flex ducts.
        AddPipeOrDuctFlowAndVelocity(mepData, owner);

        switch (owner)
        {
            case MEPCurve curve:
                // MEPType and SystemType are set only for MEP curves whose system is mechanical,
                // electrical or piping; otherwise these members do not exist on mepData.
                switch (curve.MEPSystem)
                {
                    case MechanicalSystem mechanicalSystem:
                        mepData.MEPType = "Mechanical";
                        mepData.SystemType = mechanicalSystem.SystemType.ToString();
                        break;
                    case ElectricalSystem electricalSystem:
                        mepData.MEPType = "Electrical";
                        mepData.SystemType = electricalSystem.SystemType.ToString();
                        break;
                    case PipingSystem pipingSystem:
                        mepData.MEPType = "Piping";
                        mepData.SystemType = pipingSystem.SystemType.ToString();
                        break;
                }

                break;
        }

        // One DTO is built per connector, holding its domain name plus fields specific to that
        // domain.
        foreach (var connector in connectorManager.Connectors.OfType<Connector>())
        {
            dynamic connectorDto = new ExpandoObject();
            connectorDto.Domain = connector.Domain.ToString();
            switch (connector.Domain)
            {
                case Domain.DomainHvac:
                    // Velocity pressure is converted from internal units to pascals, and flow to
                    // cubic meters per second.
                    connectorDto.VelocityPressure =
                        CyvovioUnit.Create(CyvovioSpec.Pressure,
                            UnitUtils.ConvertFromInternalUnits(connector.VelocityPressure,
                                UnitTypeId.Pascals));
                    connectorDto.Flow =
                        CyvovioUnit.Create(CyvovioSpec.Flow,
                            UnitUtils.ConvertFromInternalUnits(connector.Flow, UnitTypeId.CubicMetersPerSecond));
                    connectorDto.MepSystemId = connector.MEPSystem?.Id.GetId();
                    connectorDto.Description = connector.Description;
                    // IsConnected is read only for physical connectors; other connector types
                    // leave it off the DTO.
                    if (connector.ConnectorType == ConnectorType.Physical)
                        connectorDto.IsConnected = connector.IsConnected;
                    break;
                case Domain.DomainElectrical:
                    connectorDto.ElectricalSystemType = connector.ElectricalSystemType.ToString();
                    connectorDto.MepSystemId = connector.MEPSystem?.Id.GetId();
                    connectorDto.Description = connector.Description;
                    if (connector.ConnectorType == ConnectorType.Physical)
                        connectorDto.IsConnected = connector.IsConnected;
                    break;
                case Domain.DomainPiping:
                    connectorDto.Flow =
                        CyvovioUnit.Create(CyvovioSpec.Flow,
                            UnitUtils.ConvertFromInternalUnits(connector.Flow, UnitTypeId.CubicMetersPerSecond));
                    connectorDto.MepSystemId = connector.MEPSystem?.Id.GetId();
                    connectorDto.Description = connector.Description;
                    if (connector.ConnectorType == ConnectorType.Physical)
                        connectorDto.IsConnected = connector.IsConnected;
                    break;
                case Domain.DomainCableTrayConduit:
                    connectorDto.MepSystemId = connector.MEPSystem?.Id.GetId();
                    connectorDto.Description = connector.Description;
                    if (connector.ConnectorType == ConnectorType.Physical)
                        connectorDto.IsConnected = connector.IsConnected;
                    break;
                // Undefined-domain connectors are still listed, carrying only their Domain name.
                case Domain.DomainUndefined:
                    break;
                default:
                    // An unexpected domain value throws; the catch in Extract logs it and skips only
                    // this element.
                    throw new ArgumentOutOfRangeException();
            }

            mepData.Connectors.Add(connectorDto);
        }

        element.Values.Add("MepData", mepData);
    }

    /// <summary>
    /// Pipes and flex pipes use the pipe flow and velocity parameters, and ducts and flex ducts use
    /// the duct flow and generic velocity parameters. Any other element adds nothing.
    /// </summary>
    private void AddPipeOrDuctFlowAndVelocity(dynamic mepData, Autodesk.Revit.DB.Element revitElement)
    {
        switch (revitElement)
        {
            case Pipe:
            case FlexPipe:
                mepData.Flow = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsPipeFlowParam, revitElement);
                mepData.Velocity = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsPipeVelocityParam, revitElement);
                break;
            case Duct:
            case FlexDuct:
                mepData.Flow = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsDuctFlowParam, revitElement);
                mepData.Velocity = parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsVelocity, revitElement);
                break;
        }
    }
}
