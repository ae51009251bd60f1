/*
 * Builds exported records for element types in the active Revit document: family symbols and the
 * other types of the categories in CategoryExtensions.UsedBuiltInCategoriesFilter. Extract resets
 * the shared _result set and then, by validation mode, either walks every type in the model or
 * gathers only the types used by instances in the document or in the active view. Each type goes
 * through CreateElement, which adds solid geometry for family symbols, layer data for host-object
 * types, common type parameters, IFC values and system-specific values. A type whose conversion
 * throws is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using MoreLinq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllFamilySymbols : IDataExtractor
{
    public string ExtractorName => "Family Symbols";
    /// <summary>
    /// Collects the records of one Extract call; the private collectors add to it instead of
    /// returning lists, so it must be reset before each run.
    /// </summary>
    private HashSet<Element> _result = [];
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;
    private readonly IIfcHelpers _ifcHelpers;
    private readonly IDisciplineTypeIdProvider _disciplineTypeIdProvider;
    
    public GetAllFamilySymbols(IDocumentProvider documentProvider, IParameterHelper parameterHelper, IIfcHelpers ifcHelpers, IDisciplineTypeIdProvider disciplineTypeIdProvider)
    {
        _documentProvider = documentProvider;
        _parameterHelper = parameterHelper;
        _ifcHelpers = ifcHelpers;
        _disciplineTypeIdProvider = disciplineTypeIdProvider;
    }
    
    public IEnumerable<Element> Extract()
    {
        // Resetting here keeps a second Extract call from returning the previous run's records
        // together with the new ones.
        _result = [];
        switch (CommandSettings.ValidationMode)
        {
            case ValidationMode.All:
                GetAllFamilySymbolsInModel();
                break;
            case ValidationMode.OnlyActiveElements:
                GetActiveFamilySymbols();
                break;
            case ValidationMode.OnlyVisibleElements:
                // Only this mode scopes collection to a view; the view id is passed on so every
                // collector in GetActiveFamilySymbols is limited to it.
                var view = CommandSettings.CurrentActiveView;
                GetActiveFamilySymbols(view.Id);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        return _result;
    }
    
    private void GetAllFamilySymbolsInModel()
    {
        // Every FamilySymbol in the model is converted, placed or not; CreateElement returns null
        // on failure, so the null check below drops those types.
        var symbols = new FilteredElementCollector(_documentProvider.ActiveRevitDocument).OfClass(typeof(FamilySymbol)).ToElements().Cast<FamilySymbol>()
            .Select(CreateElement);
        foreach (var element in symbols)
        {
            if(element is not null)
                _result.Add(element);
        }
        
        // Adds the other types of the used built-in categories; the family symbols among them were
        // added above.
        var elements = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .WherePasses(CategoryExtensions.UsedBuiltInCategoriesFilter)
            .WhereElementIsElementType().ToElements().Where(e => e is not FamilySymbol).Select(CreateElement);
        foreach (var element in elements)
        {
            if(element is not null)
                _result.Add(element);
        }
    }
    
    /// <summary>
    /// With no view id the three passes scan the whole document; with one, each collector is
    /// limited to that view.
    /// </summary>
    private void GetActiveFamilySymbols(ElementId viewId = null)
    {
        var document = _documentProvider.ActiveRevitDocument;

        // Shared across the three passes and keyed on type id, so a type reached by more than one
        // pass is converted once, from its first sighting.
        var typesById = new Dictionary<long?, Autodesk.Revit.DB.Element>();
        foreach (FamilyInstance fi in (viewId != null ? new FilteredElementCollector(document, viewId) : new FilteredElementCollector(document))
                     .OfClass(typeof(FamilyInstance)).ToElements())
        {
            // Instances with no symbol are skipped, as are symbols already recorded through
            // another instance.
            if(fi.Symbol is not {} symbol || typesById.ContainsKey(symbol.Id.GetId()))
                continue;
            typesById.Add(symbol.Id.GetId(), symbol);
        }
        
        foreach (Autodesk.Revit.DB.Element e in (viewId != null ? new FilteredElementCollector(document, viewId) : new FilteredElementCollector(document))
                     .WherePasses(CategoryExtensions.UsedBuiltInCategoriesFilter).WhereElementIsNotElementType().ToElements())
        {
            // Takes the types of placed non-type elements in the used categories; an element whose
            // type id does not resolve gives null and is skipped.
            var elementType = _documentProvider.ActiveRevitDocument.GetElement(e.GetTypeId());
            if(elementType is null || typesById.ContainsKey(elementType.Id.GetId()))
                continue;
            typesById.Add(elementType.Id.GetId(), elementType);
        }
        
        // Host objects are scanned without the category filter, so their types are picked up even
        // when their category is outside the used-category filter.
        foreach (HostObject hostObject in (viewId != null ? new FilteredElementCollector(document, viewId) : new FilteredElementCollector(document))
                     .OfClass(typeof(HostObject)))
        {
            var elementType = _documentProvider.ActiveRevitDocument.GetElement(hostObject.GetTypeId());
            if(elementType is null || typesById.ContainsKey(elementType.Id.GetId()))
                continue;
            typesById.Add(elementType.Id.GetId(), elementType);
        }
        
        // Each distinct type is converted; null results from failed conversions are filtered out
        // below.
        var elements = typesById.Select(data => CreateElement(data.Value));
        
        foreach (var element in elements)
        {
            if(element is not null)
                _result.Add(element);
        }
    }

    /// <summary>
    /// Converts one Revit element type into a record; the whole body sits in a try block, so any
    /// exception is written to the console and null is returned, which every caller drops along
    /// with any values already added.
    /// </summary>
    private Element CreateElement(Autodesk.Revit.DB.Element elementType)
    {
        try
        {
            Element element;
            // Solids
            if (elementType is FamilySymbol familySymbol)
            {
                // Family symbols keep a Parent link to their family and get solid geometry data
                // through GetSolidsInfo.
                element = new Element(elementType.Id.GetId(), RevitType.FamilySymbol, elementType.Name)
                {
                    Parent = new RevitElementBase(familySymbol.Family.Id.GetId(), RevitType.Family)
                };
                GetSolidsInfo(familySymbol, element);
            }
            else
            {
                // Other types have no parent; only HostObjAttributes types get compound-structure
                // layers.
                element = new Element(elementType.Id.GetId(), RevitType.FamilySymbol, elementType.Name)
                {
                    Parent = null
                };
                if (elementType is HostObjAttributes hostObjAttributes)
                {
                    GetLayerDataForHostObject(hostObjAttributes, element);
                }
            }
            
            element.Values.Add("Category", elementType.Category.BuiltInCategoryData(_disciplineTypeIdProvider));
            // Function is read as a WallFunction parameter value for every type, not only wall
            // types.
            element.Values.Add("Function", elementType.FindParameter(ParameterTypeId.FunctionParam).ParameterData<WallFunction>());
            element.Values.Add("AllowsBoundParameters", elementType.Category?.AllowsBoundParameters);
            element.Values.Add("AssemblyCode", elementType.FindParameter(ParameterTypeId.AssemblyCode)?.AsString());
            element.Values.Add("AssemblyDescription", elementType.FindParameter(ParameterTypeId.AssemblyDescription)?.AsString());

            element.Values.Add("OmniClassCode", elementType.FindParameter(ParameterTypeId.ClassificationCode)?.AsString());
            element.Values.Add("OmniClassDescription", elementType.FindParameter(ParameterTypeId.ClassificationDescription)?.AsString());

            
            // Stores the structural material as an element id number rather than a name.
            element.Values.Add("StructuralMaterialId", elementType.FindParameter(ParameterTypeId.StructuralMaterialParam)?.AsElementId().GetId());
            // Analytical thermal values go through the parameter helper's unit conversion instead
            // of being read as raw strings.
            element.Values.Add("ThermalResistance", _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.AnalyticalThermalResistance, elementType));
            element.Values.Add("HeatTransferCoefficient", _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.AnalyticalHeatTransferCoefficient, elementType));
            element.Values.Add("SolarHeatGainCoefficient", _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.AnalyticalSolarHeatGainCoefficient, elementType));
            element.Values.Add("VisualLightTransmittance", _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.AnalyticalVisualLightTransmittance, elementType));

            element.Values.Add("FireRating", elementType.FindParameter(ParameterTypeId.FireRating)?.AsString());
            
            // BuiltInParameter.ALL_MODEL_TYPE_MARK, TypeMark = -1001405
            var typeMarkParam = elementType.FindParameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
            element.Values.Add("TypeMark", typeMarkParam?.AsString());
            
            element.Values.Add("Description", elementType.FindParameter(ParameterTypeId.AllModelDescription)?.AsString());
            element.Values.Add("Manufacturer", elementType.FindParameter(ParameterTypeId.AllModelManufacturer)?.AsString());
            element.Values.Add("Model", elementType.FindParameter(ParameterTypeId.AllModelModel)?.AsString());
            element.Values.Add("Comments", elementType.FindParameter(ParameterTypeId.AllModelTypeComments)?.AsValueString());
            
            // The helper writes IFC properties onto the same record.
            _ifcHelpers.GetIfcProperties(elementType, element);
            
            
            // Compares the category id against the built-in category values cast to long; types in
            // any other category get no system-specific values.
            switch (elementType.Category?.Id.GetId())
            {
                case (long) BuiltInCategory.OST_PipingSystem:
                    AddPipingSystemProperties(elementType, element);
                    break;
                case (long) BuiltInCategory.OST_DuctSystem:
                    AddDuctSystemProperties(elementType, element);
                    break;
            }

            // Shared parameters are added last, after all fixed keys.
            _parameterHelper.AddSharedParametersFromRevitElementToElement(elementType, element);
            return element;
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }

        return null;
    }

    /// <summary>
    /// Adds piping-system values; fluid temperature, viscosity and density go through unit
    /// conversion, and the other values are read as strings.
    /// </summary>
    private void AddPipingSystemProperties(Autodesk.Revit.DB.Element elementType, Element element)
    {
        element.Values.Add("Calculations", elementType.FindParameter(ParameterTypeId.RbsPipeSystemCalculationParam)?.AsValueString());
        element.Values.Add("SystemClassification", elementType.FindParameter(ParameterTypeId.RbsSystemClassificationParam)?.AsString());
        element.Values.Add("FluidType", elementType.FindParameter(ParameterTypeId.RbsPipeFluidTypeParam)?.AsValueString());
        element.Values.Add("FluidTemperature",
            _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsPipeFluidTemperatureParam, elementType));
        element.Values.Add("FluidDynamicViscosity",
            _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsPipeFluidViscosityParam, elementType));
        element.Values.Add("FluidDensity",
            _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.RbsPipeFluidDensityParam, elementType));
        element.Values.Add("FlowConversionMethod",
            elementType.FindParameter(ParameterTypeId.RbsSystemFlowConversionMethodParam)?.AsValueString());
        element.Values.Add("Abbreviation", elementType.FindParameter(ParameterTypeId.RbsSystemAbbreviationParam)?.AsString());
    }

    /// <summary>
    /// Duct-system counterpart of the piping method, limited to calculations, classification and
    /// abbreviation.
    /// </summary>
    private void AddDuctSystemProperties(Autodesk.Revit.DB.Element elementType, Element element)
    {
        element.Values.Add("Calculations", elementType.FindParameter(ParameterTypeId.RbsDuctSystemCalculationParam)?.AsValueString());
        element.Values.Add("SystemClassification", elementType.FindParameter(ParameterTypeId.RbsSystemClassificationParam)?.AsString());
        element.Values.Add("Abbreviation", elementType.FindParameter(ParameterTypeId.RbsSystemAbbreviationParam)?.AsString());
    }
    /// <summary>
    /// Records each layer of a host type's compound structure; a type with no compound structure
    /// gets no Layers value at all.
    /// </summary>
    private void GetLayerDataForHostObject(HostObjAttributes hostObjAttributes, Element element)
    {
        var compoundStructure = hostObjAttributes.GetCompoundStructure();
        if(compoundStructure is  null)
            return;
        
        var layerDataList = new List<LayerData>();
        // Counts layers in GetLayers order, so the same position is passed to IsCoreLayer and
        // stored as Index.
        var index = 0;
        foreach (var layer in compoundStructure.GetLayers())
        {
            // Layer width is in Revit internal feet and is converted to meters, so a 0.5 ft layer
            // is stored as 0.1524.
            layerDataList.Add(new LayerData()
            {
                Function = layer.Function.ToString(),
                MaterialId = layer.MaterialId.GetId(),
                IsCore = compoundStructure.IsCoreLayer(index),
                Index = index,
                Thickness = CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(layer.Width, UnitTypeId.Meters))
            });
            index++;
        }
        
        element.Values.Add("Layers", layerDataList);
    }
    
    /// <summary>
    /// Only GetSolidsInfo calls this, and only for symbols that passed its model-category check.
    /// </summary>
    private void AddSolidAndCadLinkTypeData(Element element, SolidsInfo solidsInfo, bool hasCadGeom)
    {
        element.Values.Add("Solids", solidsInfo.Solids);
        element.Values.Add("hasCadGeom", hasCadGeom);
    }
    
    /// <summary>
    /// Gathers the distinct solids of a family symbol's geometry across all view detail levels, and
    /// whether any of that geometry comes from a linked CAD file.
    /// </summary>
    private void GetSolidsInfo(FamilySymbol familySymbol, Element element)
    {
        // Non-model categories, and symbols without a category or category name, get no Solids or
        // hasCadGeom value.
        if (familySymbol.Category is null || familySymbol.Category.CategoryType != CategoryType.Model || familySymbol.Category.Name is null)
        {
            return;
        }
        
        var solidsInfo = new SolidsInfo();
        var storage = new Dictionary<int, SolidInfo>();
        var hasCadGeom = false; 
        
        // Every ViewDetailLevel value, including Undefined, is queried, because a family can show
        // different geometry at Coarse, Medium and Fine.
        var detailLevels = (ViewDetailLevel[])Enum.GetValues(typeof(ViewDetailLevel));
        foreach (var detailLevel in detailLevels)
        {
            var geometryElement = familySymbol.get_Geometry( new Options(){IncludeNonVisibleObjects = true, DetailLevel= detailLevel});
            if (geometryElement is null)
                continue;

            var geometryInstances = geometryElement.OfType<GeometryInstance>();
            var solids = geometryElement.OfType<Solid>();
            // One GeometryInstance whose symbol resolves to a CADLinkType sets the flag; the break
            // ends the scan for this level, and the flag stays true for later levels.
            foreach (var geometryInstance in geometryInstances)
            {
                if(geometryInstance.GetDocument().GetElement(geometryInstance.GetSymbolGeometryId().SymbolId) is not CADLinkType)
                    continue;
                //The user is using a link CAD to create the geometry.
                hasCadGeom = true;
                break;
            }
            
            foreach (var solid in solids)
            {
                // Solids with neither faces nor edges are skipped.
                if(solid.Faces.IsEmpty && solid.Edges.IsEmpty)
                    continue;

                // The hash code identifies a solid across detail levels: a repeat only adds its
                // level letter, so a solid seen at Coarse and then at Fine ends with the letters C
                // and F.
                var hash = solid.GetHashCode();
                if (storage.TryGetValue(hash, out SolidInfo? value))
                {
                    value.ViewDetailLevels.Add(GetFirstLetterOfEnum(detailLevel));
                    continue;
                }
                
                var graphicsStyle = _documentProvider.ActiveRevitDocument.GetElement(solid.GraphicsStyleId) as GraphicsStyle;

                // Style name, id and category id fall back to null or -1 when the solid has no
                // graphics style; AllFacesHaveMaterial needs every face to have a material id
                // other than -1, and surface area is converted to square meters.
                var solidInfo = new SolidInfo()
                {
                    Hash = hash,
                    GraphicsStyle = graphicsStyle?.Name,
                    GraphicsStyleId = graphicsStyle?.Id.GetId() ?? -1,
                    GraphicsStyleCategoryId = graphicsStyle?.GraphicsStyleCategory?.Id.GetId() ?? -1,
                    NumberOfFaces = solid.Faces.Size,
                    AllFacesHaveMaterial =  solid.Faces.Cast<Face>().All(f => f?.MaterialElementId != null && f.MaterialElementId.GetId() != -1),
                    Area = new CyvovioUnit() {Spec = CyvovioSpec.Area.ToString(), Value = UnitUtils.ConvertFromInternalUnits(solid.SurfaceArea, UnitTypeId.SquareMeters)}
                };
                
                solidInfo.ViewDetailLevels.Add(GetFirstLetterOfEnum(detailLevel));
                storage.Add(hash, solidInfo);
            }
        }

        // Copies the merged solids into the result list in the dictionary's enumeration order.
        storage.Values.ForEach(s =>
        {
            solidsInfo.Solids.Add(s);
        });
        AddSolidAndCadLinkTypeData(element, solidsInfo, hasCadGeom);
    }

    /// <summary>
    /// Returns a one-letter code: Coarse gives C, Medium M, Fine F and Undefined U.
    /// </summary>
    private static string GetFirstLetterOfEnum(ViewDetailLevel viewDetailLevel)
    {
        return viewDetailLevel.ToString().Substring(0, 1);
    }
}
