using CYVOVIO.RevitDataExtractor.DataExtractions;

namespace CYVOVIO.RevitDataExtractor.Helpers;
/// <summary>
/// Populates IFC properties onto the extraction element in place instead of returning them, so the
/// call only has an effect through its second argument.
/// </summary>
public interface IIfcHelpers
{
    /// <summary>
    /// Adds in an <see cref="Element"/>'s IFC properties from an
    /// instance of <see cref="Autodesk.Revit.DB.Element"/>.
    /// </summary>
    /// <param name="element">
    /// The Revit element whose IFC properties are read.
    /// </param>
    /// <param name="extractionElement">
    /// The CYVOVIO <see cref="Element"/> that the IFC properties are added to.
    /// </param>
    void GetIfcProperties(Autodesk.Revit.DB.Element element, Element extractionElement);
}
