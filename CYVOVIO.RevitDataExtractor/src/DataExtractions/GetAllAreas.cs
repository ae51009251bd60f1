/*
 * Turns each Area element of the active Revit document into an Element row with its number, area
 * type, workset, level, measurements, area scheme and shared parameters. Extract collects all
 * spatial elements once, keeps only Area instances, and finds each area's workset in a list
 * fetched before the loop. Outline points from GetPoints are added only for one named workset.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllAreas : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IConversionMapper _conversionMapper;
    private readonly IParameterHelper _parameterHelper;

    public GetAllAreas(IDocumentProvider documentProvider, IConversionMapper conversionMapper, IParameterHelper parameterHelper)
    {
        _documentProvider = documentProvider;
        _conversionMapper = conversionMapper;
        _parameterHelper = parameterHelper;
    }

    public string ExtractorName { get => "Areas"; }

    public IEnumerable<Element> Extract()
    {
        // OfClass(SpatialElement) also returns rooms and spaces, which share that base class; the
        // type test in the loop filters them out.
        var areas = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .OfClass(typeof(SpatialElement))
            .Cast<SpatialElement>()
            .ToList();

        HashSet<Element> rows = new HashSet<Element>();
        var worksets = new FilteredWorksetCollector(_documentProvider.ActiveRevitDocument)
            .ToList();

        foreach (var areaElement in areas)
        {
            if (areaElement is Area area)
            {
                var areaRow = new Element(area.Id.GetId(), RevitType.Area, area.Name);
                // Matches by workset id and gives null when no fetched workset has that id; the
                // row then stores a null WorkSetName and never gets Points.
                var worksetName = worksets
                .Where(w => w.Id == area.WorksetId)
                .Select(w => w.Name).FirstOrDefault();
                areaRow.Values.Add("Number", area.Number);
                areaRow.Values.Add("Type", area.FindParameter(ParameterTypeId.AreaTypeText)?.AsString());
                areaRow.Values.Add("WorkSetName", worksetName);
                // The area's level; it can be null, which leaves LevelName and Elevation null.
                var level = _documentProvider.ActiveRevitDocument.GetElement(area.LevelId);
                var levelElevationParam = level?.FindParameter(ParameterTypeId.LevelElev);
                // Outline points are written only for areas on the workset named "CYVOVIO",
                // compared case-insensitively; on other worksets the row has no "Points" key at
                // all.
                if (!string.IsNullOrEmpty(worksetName) && string.Equals(worksetName, "CYVOVIO", StringComparison.OrdinalIgnoreCase)==true)
                {
                    areaRow.Values.Add("Points", GetPoints(area));
                }

                areaRow.Values.Add("LevelName", level?.Name);
                // Elevation is null when there is no level or the level lacks the elevation
                // parameter; otherwise the raw internal value goes to the mapper with its
                // parameter definition.
                areaRow.Values.Add("Elevation", levelElevationParam == null ? null : _conversionMapper.ConvertToCyvovioUnit(levelElevationParam.Definition, levelElevationParam.AsDouble()));
                // Area and perimeter are converted from Revit internal units: for example, 100
                // square feet becomes about 9.29 m², and a 40 ft perimeter becomes 12.192 m.
                areaRow.Values.Add("Area", CyvovioUnit.Create(CyvovioSpec.Area, UnitUtils.ConvertFromInternalUnits(area.Area, UnitTypeId.SquareMeters)));
                areaRow.Values.Add("Perimeter", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(area.Perimeter, UnitTypeId.Meters)));
                areaRow.Values.Add("AreaScheme", area.AreaScheme?.Name);
                _parameterHelper.AddSharedParametersFromRevitElementToElement(area, areaRow);
                rows.Add(areaRow);
            }
        }

        return rows;
    }

    /// <summary>
    /// Takes the first tessellated point of each boundary segment, which is the segment's start,
    /// and flattens all boundary loops into one list. A rectangle of four straight segments gives
    /// four [X, Y, Z] lists. Coordinates stay in internal units, unlike Area and Perimeter.
    /// </summary>
    private List<List<double>> GetPoints(SpatialElement area)
    {
        var curveLoops = area.GetBoundarySegments(new SpatialElementBoundaryOptions())
            ?.SelectMany(s => s.Select(b => b.GetCurve().Tessellate()))
            ?.ToList();

        var polygonPoints = new List<XYZ>();
        polygonPoints.AddRange(curveLoops!.Select(curvePoint => curvePoint![0]));

        return polygonPoints.Select(r => new List<double>() { r.X, r.Y, r.Z }).ToList();
    }
}
