/*
 * Builds one record per parameter element in the active document, using the parameter helper for
 * name, parameter type, spec and unit type. Shared status is decided here from the element's
 * runtime type. Records are gathered in a set and returned.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllParameters : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;
    public string ExtractorName => "Parameters";

    public GetAllParameters(IDocumentProvider documentProvider, IParameterHelper parameterHelper)
    {
        _documentProvider = documentProvider;
        _parameterHelper = parameterHelper;
    }

    public IEnumerable<Element> Extract()
    {
        // Only non-type ParameterElement instances are kept, and each one becomes a record.
        var parameters = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .WhereElementIsNotElementType()
            .OfClass(typeof(ParameterElement))
            .Cast<ParameterElement>();
        var result = new HashSet<Element>();
        foreach (var paramElement in parameters)
        {
            // The helper reads the descriptive values from the parameter element, so their text
            // form is set there.
            var paramInfo = _parameterHelper.GetParamsInformation(paramElement);
            var element = new Element(paramElement.Id.GetId(), RevitType.Parameter, paramElement.Name);
            element.Values.Add(nameof(ParameterInfo.Name), paramInfo.Name);
            element.Values.Add(nameof(ParameterInfo.ParameterType), paramInfo.ParameterType);
            element.Values.Add(nameof(ParameterInfo.Spec), paramInfo.Spec);
            // Only SharedParameterElement instances count as shared, and every other parameter
            // element is stored as false.
            element.Values.Add(nameof(ParameterInfo.IsShared), paramElement is SharedParameterElement);
            element.Values.Add(nameof(ParameterInfo.UnitType), paramInfo.UnitType);
            result.Add(element);
        }
        return result;
    }
}
