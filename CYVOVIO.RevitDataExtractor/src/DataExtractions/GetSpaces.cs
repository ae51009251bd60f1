/*
 * Collects the active document's Space objects and drops those with no level unless the validation
 * mode is All. It builds one Element record per remaining space, holding its level, boundary
 * segment ids, converted measurements, location point, phase and shared parameters. The records
 * are gathered into a set and returned.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

/// <summary>
/// Turns each MEP space in the active document into an Element record, like the rooms extractor,
/// with lengths, area and volume converted from Revit internal units to metres.
/// </summary>
public class GetSpaces : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;
    private readonly ISpatialHelper _spatialHelper;

    public string ExtractorName => "Spaces";

    public GetSpaces(
        IDocumentProvider documentProvider,
        IParameterHelper parameterHelper,
        ISpatialHelper spatialHelper)
    {
        _documentProvider = documentProvider;
        _parameterHelper = parameterHelper;
        _spatialHelper = spatialHelper;
    }

    public IEnumerable<Element> Extract()
    {
        // OfClass(SpatialElement) also yields rooms and areas, so the exact type check keeps only
        // Space objects.
        var unresolvedSpaces = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .WhereElementIsNotElementType()
            .OfClass(typeof(SpatialElement))
            .Where(e => e.GetType() == typeof(Space))
            .Cast<Space>();

        // A HashSet keeps records that Element treats as equal only once; with no matching spaces
        // an empty set is returned.
        var spaces = new HashSet<Element>();

        foreach (var space in unresolvedSpaces)
        {
            // As for rooms: in both filtered modes a space with no level is skipped.
            if (CommandSettings.ValidationMode != ValidationMode.All && space.Level == null)
            {
                continue;
            }

            var element = new Element(space.Id.GetId(), RevitType.Space, space.Name);
            // UpperLimit is the id of the upper level, or null when the space has none.
            element.Values.Add("UpperLimit", space.UpperLimit?.Id.GetId());
            element.Values.Add("Number", space.Number);
            element.Values.Add("Level", space.Level?.Name);
            // Boundaries are measured at the finish face of the bounding elements.
            element.Values.Add("BoundarySegmentIds",
                _spatialHelper.GetBoundarySegmentIds(space, SpatialElementBoundaryLocation.Finish, false));
            // Revit stores lengths in decimal feet, so a 10 ft offset becomes 3.048 m. Area and
            // volume are converted with the squared and cubed factors.
            element.Values.Add("LimitOffset", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(space.LimitOffset, UnitTypeId.Meters)));
            element.Values.Add("BaseOffset", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(space.BaseOffset, UnitTypeId.Meters)));
            element.Values.Add("Area", CyvovioUnit.Create(CyvovioSpec.Area,
                UnitUtils.ConvertFromInternalUnits(space.Area, UnitTypeId.SquareMeters)));
            element.Values.Add("Volume", CyvovioUnit.Create(CyvovioSpec.Volume,
                UnitUtils.ConvertFromInternalUnits(space.Volume, UnitTypeId.CubicMeters)));
            element.Values.Add("Perimeter", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(space.Perimeter, UnitTypeId.Meters)));
            element.Values.Add("UnboundedHeight", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(space.UnboundedHeight, UnitTypeId.Meters)));
            // Null when the space's location is not a point.
            element.Values.Add("LocationPoint",
                (space.Location as LocationPoint)?.Point.CreateCyvovioXyzInMeters());
            // The phase is stored as its display text, or null when the parameter is missing or
            // has no value.
            element.Values.Add("Phase",
                space.FindParameter(BuiltInParameter.ROOM_PHASE) is { HasValue: true } phase
                    ? phase.AsValueString()
                    : null);

            _parameterHelper.AddSharedParametersFromRevitElementToElement(space, element);

            spaces.Add(element);
        }

        return spaces;
    }
}
