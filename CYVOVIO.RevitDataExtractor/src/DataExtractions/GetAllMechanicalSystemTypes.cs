using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllMechanicalSystemTypes : IDataExtractor
{
    private IDocumentProvider _documentProvider;

    public GetAllMechanicalSystemTypes(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    public string ExtractorName => "Mechanical Systems";

    /// <summary>
    /// Builds one record per mechanical system type, with abbreviation, description, calculation
    /// level and classification. The parameters are read through null-conditional calls, so a
    /// missing parameter is stored as a null value and does not throw.
    /// </summary>
    public IEnumerable<Element> Extract()
    {
        var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument);

        var types = collector.OfClass(typeof(MechanicalSystemType))
            .Cast<MechanicalSystemType>();
        var result = new HashSet<Element>();

        foreach (var type in types)
        {
            var element = new Element(type.Id.GetId(), RevitType.MechanicalSystemType, type.Name);
            element.Values.Add("Abbreviation", type.FindParameter(ParameterTypeId.RbsSystemAbbreviationParam)?.AsString());
            element.Values.Add("Description", type.FindParameter(ParameterTypeId.AllModelDescription)?.AsString());
            // The integer parameter is cast to SystemCalculationLevel and stored by name; a value
            // that matches no enum member is stored as its number, and a missing parameter gives
            // null.
            element.Values.Add("Calculations", ((SystemCalculationLevel?)type.FindParameter(ParameterTypeId.RbsDuctSystemCalculationParam)?.AsInteger())?.ToString());
            // The classification comes from the type property, so it is always present as text.
            element.Values.Add("SystemClassification", type.SystemClassification.ToString());
            result.Add(element);
        }
        return result;
    }
}
