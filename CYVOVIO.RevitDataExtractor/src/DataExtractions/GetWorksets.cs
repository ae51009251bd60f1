/*
 * Exports every user workset of the active document as an Element with its id, name and a fixed
 * Kind value.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetWorksets : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;

    public string ExtractorName => "Worksets";

    public GetWorksets(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    public IEnumerable<Element> Extract()
    {
        // OfKind limits the collector to user worksets, so worksets of other kinds are never
        // exported.
        var unresolvedWorkSets =
            new FilteredWorksetCollector(_documentProvider.ActiveRevitDocument).OfKind(WorksetKind.UserWorkset);

        var workSets = new HashSet<Element>();

        foreach (var unresolvedWorkSet in unresolvedWorkSets)
        {
            var element = new Element(unresolvedWorkSet.Id.IntegerValue, RevitType.Workset, unresolvedWorkSet.Name);
            // Kind can be a constant because the collector already guarantees that every workset
            // here is a user workset.
            element.Values.Add("Kind", nameof(WorksetKind.UserWorkset));

            workSets.Add(element);
        }

        return workSets;
    }
}
