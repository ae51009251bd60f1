using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.DataExtractions;

namespace CYVOVIO.RevitDataExtractor.Helpers;

/// <summary>
/// Fills tracking data on the extracted element from a Revit datum plane such as a level or grid;
/// the element argument is mutated in place.
/// </summary>
public interface IDatumPlaneHelpers
{
    /// <summary>
    /// Sets monitoring data for a <see cref="DatumPlane"/> revit object.
    /// </summary>
    /// <param name="element">
    /// The current element having its data extracted.
    /// </param>
    /// <param name="datumPlane">
    /// The source <see cref="DatumPlane"/> for extraction.
    /// </param>
    void SetMonitoringData(DataExtractions.Element element, DatumPlane datumPlane);
}
