using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

/// <summary>
/// Emits one record per view that is not a sheet (sheets come from the sheet extractor): 3D views as
/// View3D, all others as View, with the view type and template flag.
/// </summary>
public class GetViews : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;

    public string ExtractorName => "Views";

    public GetViews(IDocumentProvider documentProvider, IParameterHelper parameterHelper)
    {
        _documentProvider = documentProvider;
        _parameterHelper = parameterHelper;
    }

    public IEnumerable<Element> Extract()
    {
        var views = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .OfClass(typeof(View))
            .Cast<View>()
            .Where(v => v is not ViewSheet);
        var elements = new HashSet<Element>();

        foreach (var view in views)
        {
            // In both filtered modes view templates are skipped, as they show no elements.
            if (CommandSettings.ValidationMode != ValidationMode.All && view.IsTemplate)
            {
                continue;
            }

            var element = new Element(view.Id.GetId(), view is View3D ? RevitType.View3D : RevitType.View, view.Name);
            element.Values.Add("Title", view.Title);
            element.Values.Add("ViewType", view.ViewType.ToString());
            element.Values.Add("IsTemplate", view.IsTemplate);
            if (view is View3D view3D)
            {
                element.Values.Add("IsPerspective", view3D.IsPerspective);
            }

            _parameterHelper.AddSharedParametersFromRevitElementToElement(view, element);

            elements.Add(element);
        }

        return elements;
    }
}
