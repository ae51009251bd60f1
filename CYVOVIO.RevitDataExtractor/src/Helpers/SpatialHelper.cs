/*
 * Finds which rooms and spaces hold or bound Revit elements by searching each document the
 * injected provider supplies, in its enumeration order, and returning the first match. The public
 * lookups return null on a null instance. The space lookups and the start/end lookups also skip
 * annotation and "Detail Items" elements. They then call static per-document helpers, which take a
 * point and query the room or space there in the phase where the instance was created. Other
 * members collect boundary element ids, classify a room's placement state, and list every room or
 * space across the documents.
 */
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using RevitApi = Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public class SpatialHelper : ISpatialHelper
{
    private readonly IDocumentProvider _documentProvider;

    public SpatialHelper(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    /// <summary>
    /// Get all the boundary segment ids for the spatial element.
    /// </summary>
    public List<long> GetBoundarySegmentIds(
        RevitApi.SpatialElement spatialElement,
        RevitApi.SpatialElementBoundaryLocation spatialElementBoundaryLocation = RevitApi.SpatialElementBoundaryLocation.Finish,
        bool storeFreeBoundaryFaces = false)
    {
        List<long> boundarySegmentIds = new();

        var allBoundarySegments = spatialElement.GetBoundarySegments(new()
        {
            SpatialElementBoundaryLocation = spatialElementBoundaryLocation,
            StoreFreeBoundaryFaces = storeFreeBoundaryFaces
        });

        if (!allBoundarySegments.Any())
        {
            return boundarySegmentIds;
        }

        // Segments from every boundary loop are flattened to their element ids, and Distinct keeps
        // one entry per id, so an element bounding two loops is listed once.
        return allBoundarySegments
            .SelectMany(list =>
                list.Select(
                b => b.ElementId.GetId().Value))
                .Distinct().ToList();
    }

    /// <summary>
    /// Distinguish the room in these four states - placed, not placed, redundant and not enclosed.
    /// </summary>
    public SpatialState DistinguishSpatialTypes(RevitApi.SpatialElement room)
    {
        // The checks run in this order, so any positive area counts as placed before the location
        // or boundary is read.
        if(room.Area > 0)
        {
            return SpatialState.Placed;
        }
        if (room.Location is null)
        {
            return SpatialState.NotPlaced;
        }
        // Default boundary options are used here, not the caller-chosen location used by
        // GetBoundarySegmentIds.
        RevitApi.SpatialElementBoundaryOptions spatialBoundaryOptions = new RevitApi.SpatialElementBoundaryOptions();
        IList<IList<RevitApi.BoundarySegment>> boundarySegments = room.GetBoundarySegments(spatialBoundaryOptions);

        if (boundarySegments == null || boundarySegments.Count == 0)
        {
            return SpatialState.NotEnclosed;
        }
        // Reached only with zero area but a boundary present: another room already takes the
        // enclosed area, so this one is redundant.
        return SpatialState.Redundant;
    }

    public List<Room> GetAllRooms()
    {
        List<Room> rooms = new();

        foreach (var document in _documentProvider.AllDocuments)
        {
            // The exact type comparison keeps only Room objects and leaves out other spatial
            // elements, so the cast after it cannot fail; results from all documents are appended
            // in provider order.
            rooms.AddRange(new RevitApi.FilteredElementCollector(document)
                .WhereElementIsNotElementType()
                .OfClass(typeof(RevitApi.SpatialElement))
                .Where(e => e.GetType() == typeof(Room))
                .Cast<Room>()
                .ToList());
        }
        return rooms;
    }

    public List<Space> GetAllSpaces()
    {
        List<Space> spaces = new();

        foreach (var document in _documentProvider.AllDocuments)
        {
            // Same collection as GetAllRooms, but kept to Space objects.
            spaces.AddRange(new RevitApi.FilteredElementCollector(document)
                .WhereElementIsNotElementType()
                .OfClass(typeof(RevitApi.SpatialElement))
                .Where(e => e.GetType() == typeof(Space))
                .Cast<Space>()
                .ToList());
        }
        return spaces;
    }

    public RoomInfo GetRoomInfo(RevitApi.FamilyInstance instance)
    {
        if (instance is null)
        {
            return null;
        }

        // The first non-null match wins, so a room found in an earlier document hides one at the
        // same point in a later document.
        foreach (var document in _documentProvider.AllDocuments)
        {
            var roomInfo = GetRoomInfo(instance, document);

            if (roomInfo != null)
            {
                return roomInfo;
            }
        }

        return null;
    }

    private static RoomInfo GetRoomInfo(RevitApi.FamilyInstance instance, RevitApi.Document document)
    {
        // Only point-located instances are looked up; curve-based or unlocated instances give
        // null.
        if (instance?.Location is RevitApi.LocationPoint location)
        {
            return GetRoomInfo(instance, document, location.Point);
        }

        return null;
    }

    private static RoomInfo GetRoomInfo(RevitApi.FamilyInstance instance, RevitApi.Document document, RevitApi.XYZ point)
    {
        // The creation phase id is resolved in the searched document; if that document returns no
        // Phase for it, null is passed as the phase.
        RevitApi.Phase phase = document.GetElement(instance.CreatedPhaseId) as RevitApi.Phase;
        Room room = document.GetRoomAtPoint(point, phase);
        if (room is null)
        {
            return null;
        }

        // RoomName is null when the parameter is not found; the id is that of the room in the
        // searched document.
        return new RoomInfo
        {
            DocumentName = document.Title,
            RoomName = room.FindParameter(RevitApi.ParameterTypeId.RoomName)?.AsString(),
            RoomId = room.Id.GetId()
        };
    }

    public SpaceInfo GetSpaceInfo(RevitApi.FamilyInstance instance)
    {
        if (instance is null)
        {
            return null;
        }

        // Annotation and "Detail Items" instances get no space lookup at all, while GetRoomInfo
        // still looks them up.
        if (IsCategoryException(instance))
        {
            return null;
        }

        foreach (var document in _documentProvider.AllDocuments)
        {
            var spaceInfo = GetSpaceInfo(instance, document);

            if (spaceInfo != null)
            {
                return spaceInfo;
            }
        }

        return null;
    }

    private static SpaceInfo GetSpaceInfo(RevitApi.FamilyInstance instance, RevitApi.Document document)
    {
        if (instance?.Location is RevitApi.LocationPoint location)
        {
            return GetSpaceInfo(instance, document, location.Point);
        }

        return null;
    }

    private static SpaceInfo GetSpaceInfo(RevitApi.FamilyInstance instance, RevitApi.Document document, RevitApi.XYZ point)
    {
        RevitApi.Phase phase = document.GetElement(instance.CreatedPhaseId) as RevitApi.Phase;
        Space space = document.GetSpaceAtPoint(point, phase);
        if (space is null)
        {
            return null;
        }

        // The space's name is read through the room name parameter.
        return new SpaceInfo
        {
            DocumentName = document.Title,
            SpaceName = space.FindParameter(RevitApi.ParameterTypeId.RoomName)?.AsString(),
            SpaceId = space.Id.GetId()
        };
    }

    /// <summary>
    /// Returns null for a missing instance or point, an empty string for excluded categories, and
    /// otherwise an anonymous object with startRoomInfo and endRoomInfo, either of which may stay
    /// null.
    /// </summary>
    public object GetStartAndEndRoomsInAllDocuments(RevitApi.FamilyInstance instance, RevitApi.XYZ startPoint, RevitApi.XYZ endPoint)
    {
        if (instance is null)
        {
            return null;
        }

        if (startPoint is null || endPoint is null)
        {
            return null;
        }

        if (IsCategoryException(instance))
        {
            return string.Empty;
        }

        RoomInfo startRoomInfo = null;
        RoomInfo endRoomInfo = null;

        foreach (var document in _documentProvider.AllDocuments)
        {
            // Stops once both ends are found; each end keeps the first document where it was
            // found, so the two can come from different documents.
            if (startRoomInfo != null && endRoomInfo != null)
            {
                break;
            }

            if (startRoomInfo is null)
            {
                // The given points are used as they are; the instance's own location is not read.
                startRoomInfo = GetRoomInfo(instance, document, startPoint);
            }

            if (endRoomInfo is null)
            {
                endRoomInfo = GetRoomInfo(instance, document, endPoint);
            }
        }
        return new { startRoomInfo, endRoomInfo };
    }

    public object GetStartAndEndSpacesInAllDocuments(RevitApi.FamilyInstance instance, RevitApi.XYZ startPoint, RevitApi.XYZ endPoint)
    {
        if (instance is null)
        {
            return null;
        }

        if (startPoint is null || endPoint is null)
        {
            return null;
        }

        // Same exclusion and result shape as the room version, with startSpaceInfo and
        // endSpaceInfo.
        if (IsCategoryException(instance))
        {
            return string.Empty;
        }

        SpaceInfo startSpaceInfo = null;
        SpaceInfo endSpaceInfo = null;

        foreach (var document in _documentProvider.AllDocuments)
        {
            if (startSpaceInfo != null && endSpaceInfo != null)
            {
                break;
            }

            if (startSpaceInfo is null)
            {
                startSpaceInfo = GetSpaceInfo(instance, document, startPoint);
            }

            if (endSpaceInfo is null)
            {
                endSpaceInfo = GetSpaceInfo(instance, document, endPoint);
            }
        }
        return new { startSpaceInfo, endSpaceInfo };
    }

    private bool IsCategoryException(RevitApi.Element element)
    {
        // Category is read without a null check, and the name test compares against the category's
        // display name exactly.
        return
            element.Category.CategoryType == RevitApi.CategoryType.Annotation ||
            element.Category.Name == "Detail Items";
    }
}

public class RoomInfo
{
    public string DocumentName { get; set; }
    public string RoomName { get; set; }
    public long? RoomId { get; set; }
}

public class SpaceInfo
{
    public string DocumentName { get; set; }
    public string SpaceName { get; set; }
    public long? SpaceId { get; set; }
}
