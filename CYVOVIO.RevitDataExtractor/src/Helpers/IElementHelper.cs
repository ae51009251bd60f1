using Autodesk.Revit.DB;
namespace CYVOVIO.RevitDataExtractor.Helpers;

/// <summary>
/// Element lookups used during extraction; several members document a null result rather than
/// throwing when data is absent.
/// </summary>
public interface IElementHelper
{
    /// <summary>
    /// Get created phase name of an element.
    /// </summary>
    /// <param name="element">The element to get the created phase name from.</param>
    /// <returns>The name of the created phase of the element.</returns>
    string GetCreatedPhaseName(Element element);

    /// <summary>
    /// Get demolished phase name of an element.
    /// </summary>
    /// <param name="element">The element to get the demolished phase name from.</param>
    /// <returns>The name of the demolished phase of the element.</returns>
    string GetDemolishedPhaseName(Element element);

    /// <summary>
    /// Gets the system system type description of the element.
    /// </summary>
    /// <param name="element">
    /// Element to retrieve the system type description.
    /// </param>
    /// <returns>
    /// Description of the element when element is not null and has one
    /// available. Otherwise, null is returned.
    /// </returns>
    string GetSystemTypeDescription(Element element);

    /// <summary>
    /// Retrieves the id of the host for an element.
    /// </summary>
    /// <param name="element">
    /// Element to retrieve host id of.
    /// </param>
    /// <returns>
    /// Id of host of element. Otherwise, null is returned.
    /// </returns>
    long? GetHostId(Element element);

    /// <summary>
    /// Determines if an element is structural or not.
    /// </summary>
    /// <param name="element">
    /// Element to determine if is structural.
    /// </param>
    /// <returns>
    /// Boolean is element is structural or not. Otherwise, null is returned if
    /// element is null.
    /// </returns>
    bool? GetIsStructural(Element element);

    /// <summary>
    /// Retrives all elements in a Revit project.
    /// </summary>
    /// <param name="document">
    /// Document to retrieve elements from.
    /// </param>
    /// <returns>
    /// All elements in the document. Otherwise, an empty list is returned.
    /// </returns>
    List<Element> GetAllElements(Document document);
    /// <summary>
    /// Returns object? because the shape of the info is not fixed by this contract; callers must
    /// check the runtime type and handle null.
    /// </summary>
    object? GetElementInfo(Document document, ElementId elementId);
    /// <summary>
    /// Nullable result: callers must handle elements that have no workset name.
    /// </summary>
    string? GetWorksetName(Element element);
}
