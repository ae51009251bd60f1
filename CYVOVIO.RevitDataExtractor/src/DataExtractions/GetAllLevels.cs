/*
 * Builds one record per level instance in the active document, holding its elevations, pin state,
 * flags and workset. Elevation values are built in two ways: the parameter value goes through the
 * conversion mapper, while ProjectElevation is converted here to meters. After the level's own
 * values are added, the datum-plane helper adds its monitoring data to the same record before the
 * record goes into the result set.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllLevels : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IConversionMapper _conversionMapper;
    private readonly IDatumPlaneHelpers _datumPlaneHelpers;
    private readonly IElementHelper _elementHelper;
    private readonly IParameterHelper _parameterHelper;
    public string ExtractorName => "Levels";


    public GetAllLevels(IDocumentProvider documentProvider,
        IConversionMapper conversionMapper,
        IDatumPlaneHelpers datumPlaneHelpers,
        IElementHelper elementHelper,
        IParameterHelper parameterHelper)
    {
        _documentProvider = documentProvider;
        _conversionMapper = conversionMapper;
        _datumPlaneHelpers = datumPlaneHelpers;
        _elementHelper = elementHelper;
        _parameterHelper = parameterHelper;
    }


    public IEnumerable<Element> Extract()
    {
        var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument);
        // WhereElementIsNotElementType leaves only placed levels, so level types give no records.
        var levels = collector.OfClass(typeof(Level))
            .WhereElementIsNotElementType()
            .ToElements()
            .Cast<Level>();
        var result = new HashSet<Element>();
        foreach (var level in levels)
        {
            var element = new Element(level.Id.GetId(), RevitType.Level, level.Name);
            var elevationParam = level.FindParameter(ParameterTypeId.LevelElev);
            // Revit stores lengths in internal units (feet), so a project elevation of 10 is
            // stored as 3.048 and tagged as a Length.
            var projectElevation = CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(level.ProjectElevation, UnitTypeId.Meters));
            // The parameter's definition is passed along so that the mapper can choose the spec
            // and unit from it instead of having them fixed here.
            var elevation = _conversionMapper.ConvertToCyvovioUnit(elevationParam.Definition, elevationParam.AsDouble());
            var worksetName = _elementHelper.GetWorksetName(level);
            // The WorksetName key is left out entirely, rather than stored as null, when the
            // helper returns no name.
            if (worksetName != null)
            {
                element.Values.Add("WorksetName", worksetName);
            }
            element.Values.Add("IsPinned", level.Pinned);
            element.Values.Add("Elevation", elevation);
            element.Values.Add(nameof(Level.ProjectElevation), projectElevation);
            // The parameter's integer value is read as a boolean, so 1 gives true and 0 gives
            // false.
            element.Values.Add("IsBuildingStory", level.FindParameter(ParameterTypeId.LevelIsBuildingStory).IntToBool());
            element.Values.Add("LevelIsStructural", level.FindParameter(ParameterTypeId.LevelIsStructural).IntToBool());
            // This runs after the other values are added, on the same record that goes into the
            // result.
            _datumPlaneHelpers.SetMonitoringData(element, level);
            result.Add(element);
        }
        return result;
    }
}
