using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllMechanicalSystems : IDataExtractor
{
    private IDocumentProvider _documentProvider;

    public GetAllMechanicalSystems(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    public string ExtractorName => "Mechanical Systems";

    /// <summary>
    /// Builds one record per mechanical system in the active document, holding its connection
    /// state, system type, element count and duct network size. Each record's Parent points to the
    /// system's type id, tagged with the same RevitType used for records of mechanical system
    /// types, so the two can be joined.
    /// </summary>
    public IEnumerable<Element> Extract()
    {
        var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument);

        var systems = collector.OfClass(typeof(MechanicalSystem))
            .Cast<MechanicalSystem>();
        var result = new HashSet<Element>();


        foreach (var system in systems)
        {
            var element = new Element(system.Id.GetId(), RevitType.MechanicalSystem, system.Name)
            {
                Parent = new RevitElementBase(system.GetTypeId().GetId(), RevitType.MechanicalSystemType)
            };
            element.Values.Add(nameof(system.IsWellConnected), system.IsWellConnected);
            element.Values.Add("SystemType", system.SystemType.ToString());
            // The value is read through null-conditional calls, so a missing parameter stores null
            // instead of a count.
            element.Values.Add("NumberOfElements", system.FindParameter(ParameterTypeId.RbsSystemNumElementsParam)?.AsInteger());
            // Only the number of elements in the duct network is kept, not the elements.
            element.Values.Add("DuctNetwork", system.DuctNetwork.Size);
            result.Add(element);
        }
        return result;
    }
}
