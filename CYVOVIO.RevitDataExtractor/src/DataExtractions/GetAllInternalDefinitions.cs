/*
 * Builds one record for the definition behind each parameter element in the active document. It
 * collects the ParameterElement instances, takes each one's definition and asks the parameter
 * helper for its details. It then stores the name, spec and unit type under keys named after the
 * DefinitionInfo properties. Records are gathered in a set and returned as the result.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllInternalDefinitions : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;
    public string ExtractorName => "Internal Definitions";

    public GetAllInternalDefinitions(IDocumentProvider documentProvider, IParameterHelper parameterHelper)
    {
        _documentProvider = documentProvider;
        _parameterHelper = parameterHelper;
    }

    public IEnumerable<Element> Extract()
    {
        // A definition is no element: each is read from the parameter element that holds it.
        var definitions = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .OfClass(typeof(ParameterElement))
            .Cast<ParameterElement>()
            .Select(parameterElement => parameterElement.GetDefinition());
        // Any duplicate filtering depends on how Element defines equality.
        var result = new HashSet<Element>();
        foreach (var definition in definitions)
        {
            // The helper turns the raw definition into name, spec and unit-type values, so their
            // formatting is set there and not here.
            var definitionInfo = _parameterHelper.GetDefinitionInformation(definition);
            // The record's id comes from the definition rather than from the parameter element
            // that was collected.
            var element = new Element(definition.Id.GetId(), RevitType.Parameter, definition.Name);
            element.Values.Add(nameof(DefinitionInfo.Name), definitionInfo.Name);
            element.Values.Add(nameof(DefinitionInfo.Spec), definitionInfo.Spec);
            element.Values.Add(nameof(DefinitionInfo.UnitType), definitionInfo.UnitType);
            result.Add(element);
        }
        return result;
    }
}
