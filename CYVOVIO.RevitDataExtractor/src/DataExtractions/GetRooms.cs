/*
 * Builds one exported Element for each room in the active document. Each holds the room's number,
 * level, boundary segment ids, metric dimensions, location point, phase and shared parameters.
 * Rooms are collected first. Rooms without a level are dropped when the validation mode is
 * restrictive. Each remaining room is then filled in key by key and added to the returned set.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Cyvovio.Json;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using Serilog;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetRooms : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;
    private readonly ISpatialHelper _spatialHelper;

    public string ExtractorName => "Rooms";

    public GetRooms(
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
        // The collector is filtered to SpatialElement and then to the exact runtime type Room, so
        // areas and spaces, which share that base class, are left out.
        var unresolvedRooms = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .WhereElementIsNotElementType()
            .OfClass(typeof(SpatialElement))
            .Where(e => e.GetType() == typeof(Room))
            .Cast<Room>();

        var rooms = new HashSet<Element>();

        foreach (var room in unresolvedRooms)
        {
            // Under OnlyActiveElements or OnlyVisibleElements a room with no level is skipped;
            // under All it is kept and its Level value becomes null.
            if ((CommandSettings.ValidationMode ==
                 ValidationMode.OnlyActiveElements ||
                 CommandSettings.ValidationMode ==
                 ValidationMode.OnlyVisibleElements) &&
                room.Level == null)
            {
                continue;
            }

            var element = new Element(room.Id.GetId(), RevitType.Room, room.Name);
            element.Values.Add("UpperLimit", room.UpperLimit?.Id.GetId());
            element.Values.Add("Number", room.Number);
            element.Values.Add("Level", room.Level?.Name);
            element.Values.Add("BoundarySegmentIds",
                _spatialHelper.GetBoundarySegmentIds(
                    room,
                    SpatialElementBoundaryLocation.Finish,
                    false));
            // Revit stores lengths in feet internally, so a LimitOffset of 10 becomes 3.048 meters
            // before it is wrapped as a length.
            element.Values.Add("LimitOffset", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(room.LimitOffset, UnitTypeId.Meters)));
            element.Values.Add("BaseOffset", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(room.BaseOffset, UnitTypeId.Meters)));
            // Area and volume are converted to square and cubic meters, so 100 internal square
            // feet become about 9.29 square meters.
            element.Values.Add("Area", CyvovioUnit.Create(CyvovioSpec.Area,
                UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters)));
            element.Values.Add("Volume", CyvovioUnit.Create(CyvovioSpec.Volume,
                UnitUtils.ConvertFromInternalUnits(room.Volume, UnitTypeId.CubicMeters)));
            element.Values.Add("Perimeter", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(room.Perimeter, UnitTypeId.Meters)));
            element.Values.Add("UnboundedHeight", CyvovioUnit.Create(CyvovioSpec.Length,
                UnitUtils.ConvertFromInternalUnits(room.UnboundedHeight, UnitTypeId.Meters)));
            // Computation height is read from its built-in parameter rather than a Room property,
            // then converted like the other lengths.
            element.Values.Add("ComputationHeight", CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(
                room.FindParameter(BuiltInParameter.ROOM_COMPUTATION_HEIGHT).AsDouble(),
                UnitTypeId.Meters)));
            // A room whose location is not a point gets a null LocationPoint.
            element.Values.Add("LocationPoint",
                (room.Location as LocationPoint)?.Point.CreateCyvovioXyzInMeters());
            // Phase is stored as the parameter's display string, or null when the parameter holds
            // no value.
            element.Values.Add("Phase",
                room.FindParameter(BuiltInParameter.ROOM_PHASE).HasValue
                    ? room.FindParameter(BuiltInParameter.ROOM_PHASE).AsValueString()
                    : null);

            _parameterHelper.AddSharedParametersFromRevitElementToElement(room, element);

            rooms.Add(element);
        }

        return rooms;
    }
}
