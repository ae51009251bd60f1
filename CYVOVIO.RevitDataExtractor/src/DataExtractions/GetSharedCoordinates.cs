/*
 * Exports shared-coordinate data from the active document through two extractors. The first walks
 * every project location and reports where the project's internal origin lies in that location's
 * shared coordinates, as east/west, north/south, elevation and angle, along with whether it is the
 * active location. The second reports each shared base point, meaning the survey point, from its
 * E/W, N/S and elevation parameters. Lengths are converted to meters and angles to degrees.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetSharedCoordinatesBasePoints : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;

    public string ExtractorName => "Shared Coordinates Base Points";

    public GetSharedCoordinatesBasePoints(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    public IEnumerable<Element> Extract()
    {
        // The active location is read once before the loop, so each location can be flagged by
        // comparing element ids.
        var unresolvedProjectLocationSet = _documentProvider.ActiveRevitDocument.ProjectLocations;
        var activeProjectLocation = _documentProvider.ActiveRevitDocument.ActiveProjectLocation;

        var projectLocations = new HashSet<Element>();

        foreach (ProjectLocation projectLocation in unresolvedProjectLocationSet)
        {
            // Passing XYZ.Zero asks for the position of the internal origin as seen in this
            // location's shared coordinates.
            var position = projectLocation.GetProjectPosition(XYZ.Zero);
            var element = new Element(projectLocation.Id.GetId(), RevitType.BasePoints, projectLocation.Name);
            element.Values.Add("IsPinned", projectLocation.Pinned);
            element.Values.Add("EW", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(position.EastWest, UnitTypeId.Meters)));
            element.Values.Add("NS", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(position.NorthSouth, UnitTypeId.Meters)));
            element.Values.Add("Elevation", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(position.Elevation, UnitTypeId.Meters)));
            // The angle is held in radians internally, so a quarter turn of about 1.5708 becomes
            // 90 degrees.
            element.Values.Add("Angle", CyvovioUnit.Create(CyvovioSpec.Angle, UnitUtils.ConvertFromInternalUnits(position.Angle, UnitTypeId.Degrees)));
            element.Values.Add("ProjectLocationName", projectLocation.Name);
            // Exactly one location matches the active id, so at most one element gets true here.
            element.Values.Add("IsActiveProjectLocation", projectLocation.Id == activeProjectLocation.Id);
            projectLocations.Add(element);
        }

        return projectLocations;
    }
}

public class GetSharedCoordinatesSurveyPoints : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;

    public string ExtractorName => "Shared Coordinates Survey Points";

    public GetSharedCoordinatesSurveyPoints(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    public IEnumerable<Element> Extract()
    {
        // Project base points and survey points are both BasePoint elements; the IsShared check
        // below keeps only the survey point.
        IList<Autodesk.Revit.DB.Element> unresolvedBasePoints = new FilteredElementCollector(_documentProvider.ActiveRevitDocument).OfClass(typeof(BasePoint)).ToElements();

        var basePoints = new HashSet<Element>();

        foreach (BasePoint unresolvedBasePoint in unresolvedBasePoints)
        {
            if (unresolvedBasePoint.IsShared)
            {
                var element = new Element(unresolvedBasePoint.Id.GetId(), RevitType.SurveyPoints, unresolvedBasePoint.Name);
                // Coordinates are read by parameter name and converted from feet, so an E/W value
                // of 100 becomes 30.48 meters.
                element.Values.Add("EW", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(unresolvedBasePoint.LookupParameter("E/W").AsDouble(), UnitTypeId.Meters)));
                element.Values.Add("NS", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(unresolvedBasePoint.LookupParameter("N/S").AsDouble(), UnitTypeId.Meters)));
                element.Values.Add("Elevation", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(unresolvedBasePoint.LookupParameter("Elev").AsDouble(), UnitTypeId.Meters)));
                basePoints.Add(element);
            }
        }

        return basePoints;
    }
}
