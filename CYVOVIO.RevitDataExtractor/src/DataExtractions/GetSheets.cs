/*
 * Exports each sheet in the active document as an Element holding its number, name, view type,
 * placeholder flag, placed view ids and shared parameters. Under the restrictive validation modes,
 * placeholder sheets and sheets without placed views are left out.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Cyvovio.Json;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Serilog;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetSheets : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;

    public string ExtractorName => "Sheet data";

    public GetSheets(IDocumentProvider documentProvider, IParameterHelper parameterHelper)
    {
        _documentProvider = documentProvider;
        _parameterHelper = parameterHelper;
    }

    public IEnumerable<Element> Extract()
    {
        var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument);
        var unresolvedSheets = collector.OfClass(typeof(ViewSheet)).Cast<ViewSheet>();
        var sheets = new HashSet<Element>();

        foreach (ViewSheet sheet in unresolvedSheets)
        {
            // A placeholder sheet, or one whose set of placed views is empty, counts as unused and
            // is skipped unless the mode is All.
            if ((CommandSettings.ValidationMode ==
                 ValidationMode.OnlyActiveElements ||
                 CommandSettings.ValidationMode ==
                 ValidationMode.OnlyVisibleElements) &&
                (sheet.IsPlaceholder || sheet.GetAllPlacedViews().Count == 0))
            {
                continue;
            }

            // The sheet's Title becomes the element name, while the plain Name is kept as a
            // separate value.
            var element = new Element(sheet.Id.GetId(), RevitType.ViewSheet, sheet.Title);
            element.Values.Add("Number", sheet.SheetNumber);
            element.Values.Add("Name", sheet.Name);
            element.Values.Add("ViewType", sheet.ViewType.ToString());
            element.Values.Add("IsPlaceHolder", sheet.IsPlaceholder);
            // The ids are projected lazily from the set returned by a second GetAllPlacedViews
            // call.
            element.Values.Add("PlacedViewIds", sheet.GetAllPlacedViews().Select(v => v.GetId()));

            _parameterHelper.AddSharedParametersFromRevitElementToElement(sheet, element);

            sheets.Add(element);
        }

        return sheets;
    }
}
