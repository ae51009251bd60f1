/*
 * Emits one Element row per ElectricalSystem in the active document, named after the system, with
 * its SystemType stored as the enum value's name.
 */
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllElectricalSystems : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;

    public string ExtractorName => "Electrical Systems";

    public GetAllElectricalSystems(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    public IEnumerable<Element> Extract()
    {
        var systems = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
           .OfClass(typeof(ElectricalSystem))
           .ToElements()
           .Cast<ElectricalSystem>();

        // Rows are collected in a HashSet and returned as the extractor's sequence.
        HashSet<Element> elements = new();

        foreach (var system in systems)
        {
            // Parent points at the system's type element id, tagged as a FamilySymbol, which ties
            // the row to its type row.
            var row = new Element(system.Id.GetId(), RevitType.ElectricalSystem, system.Name)
            {
                Parent = new RevitElementBase(system.GetTypeId().GetId(), RevitType.FamilySymbol)
            };

            row.Values.Add("SystemType", system.SystemType.ToString());

            elements.Add(row);
        }

        return elements;
    }
}
