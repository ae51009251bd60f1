/*
 * Reports every material in the active document with its ids, class, shared parameters and a count
 * of the elements using it. The first pass builds the records, keyed by element id. The second
 * pass walks every element the element helper returns and adds one to UsedCount for each material
 * id that element lists. The third pass uses the global validation mode to decide whether unused
 * materials are kept.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllMaterials : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;
    private readonly IElementHelper _elementHelper;
    private readonly IParameterHelper _parameterHelper;
    public string ExtractorName => "Materials";


    public GetAllMaterials(
        IDocumentProvider documentProvider,
        IElementHelper elementHelper,
        IParameterHelper parameterHelper)
    {
        _documentProvider = documentProvider;
        _elementHelper = elementHelper;
        _parameterHelper = parameterHelper;
    }


    public IEnumerable<Element> Extract()
    {
        var materials = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .OfClass(typeof(Material))
            .Cast<Material>();
        // Keying by id lets the counting pass find a material's record directly from the material
        // ids an element lists.
        var dict = new Dictionary<long?, Element>();
        // 1) Toate materialele din model - plus parametrii partajati ai acestora
        foreach (var material in materials)
        {
            var element = new Element(material.Id.GetId(), RevitType.Material, material.Name);
            element.Values.Add(nameof(Material.UniqueId), material.UniqueId);
            element.Values.Add(nameof(Material.Name), material.Name);
            element.Values.Add(nameof(Material.MaterialClass), material.MaterialClass);
            element.Values.Add(nameof(Material.StructuralAssetId), material.StructuralAssetId?.GetId());
            element.Values.Add(nameof(Material.ThermalAssetId), material.ThermalAssetId?.GetId());
            // It is seeded as a boxed int, which is what both the increment and the filter later
            // unbox.
            element.Values.Add("UsedCount", 0);
            _parameterHelper.AddSharedParametersFromRevitElementToElement(material, element);
            // A repeated id replaces the earlier record instead of throwing, as Add would.
            dict[element.Id] = element;
        }
        // 2) Calculare UsedCount (cate elemente folosesc materialul)
        foreach (var el in _elementHelper.GetAllElements(_documentProvider.ActiveRevitDocument))
        {
            // Passing false leaves out paint materials, so painted faces do not raise a material's
            // count.
            foreach (var matId in el.GetMaterialIds(false))
            {
                var id = matId.GetId();
                // Material ids without a record, such as those of materials outside this
                // collector, are skipped.
                if (dict.TryGetValue(id, out var item))
                {
                    item.Values["UsedCount"] = ((int)item.Values["UsedCount"]) + 1;
                }
            }
        }

        // 3) Filtrare in functie de modul de validare
        IEnumerable<Element> result = dict.Values;
        // In both restricted modes, materials used by no element are dropped; in any other mode
        // every material is returned, including those with a count of 0.
        if (CommandSettings.ValidationMode == ValidationMode.OnlyActiveElements ||
            CommandSettings.ValidationMode == ValidationMode.OnlyVisibleElements)
        {
            result = result.Where(r => (int)r.Values["UsedCount"] > 0).ToList();
        }

        return result;
    }
}
