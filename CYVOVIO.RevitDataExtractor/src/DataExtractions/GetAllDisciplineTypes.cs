/*
 * Exposes discipline type ids as an extractor named "GetAllDisciplineTypes". Extract reads nothing
 * from a document itself and returns, unchanged, whatever the injected provider's
 * GetDisciplineTypeIds yields.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using System.Collections.Generic;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllDisciplineTypes : IDataExtractor
{
    private readonly IDisciplineTypeIdProvider _disciplineTypeIdProvider;

    public GetAllDisciplineTypes(IDisciplineTypeIdProvider disciplineTypeIdProvider)
    {
        _disciplineTypeIdProvider = disciplineTypeIdProvider;
    }

    public string ExtractorName { get => "GetAllDisciplineTypes"; }

    public IEnumerable<Element> Extract()
    {
        return _disciplineTypeIdProvider.GetDisciplineTypeIds();
    }
}
