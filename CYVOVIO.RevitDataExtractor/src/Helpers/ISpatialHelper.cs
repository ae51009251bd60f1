using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace CYVOVIO.RevitDataExtractor.Helpers;

/// <summary>
/// Room and space queries; the list getters return an empty list instead of null when none exist.
/// </summary>
public interface ISpatialHelper
{
    /// <summary>
    /// Gets all <see cref="Room"/>s in the model.
    /// </summary>
    /// <returns>
    /// List of <see cref="Room"/>s in the model. Otherwise, an empty list.
    /// </returns>
    List<Room> GetAllRooms();

    /// <summary>
    /// Gets all <see cref="Space"/>s in the model.
    /// </summary>
    /// <returns>
    /// List of <see cref="Space"/>s in the model. Otherwise, an empty list.
    /// </returns>
    List<Space> GetAllSpaces();
    RoomInfo GetRoomInfo(FamilyInstance instance);
    SpaceInfo GetSpaceInfo(FamilyInstance instance);
    /// <summary>
    /// Boundary defaults to the finish face, and free boundary faces are not stored unless
    /// requested, so callers wanting other boundary data must pass both arguments.
    /// </summary>
    List<long> GetBoundarySegmentIds(SpatialElement spatialElement, SpatialElementBoundaryLocation spatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish, bool storeFreeBoundaryFaces = false);
}
/// <summary>
/// Placement state of a spatial element; Unknown is first and is therefore the default value.
/// </summary>
public enum SpatialState
{
    Unknown,
    Placed,
    NotPlaced,
    NotEnclosed,
    Redundant,
    Enclosed
}
