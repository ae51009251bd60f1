/*
 * Lists the active document's model categories and their non-built-in subcategories as Element
 * rows, and marks each subcategory with whether any element uses it. Ids of used subcategories go
 * into a hash set once, before the loop, so each check is a set lookup.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllCategories : IDataExtractor
{
    private readonly IDocumentProvider _documentProvider;

    public GetAllCategories(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }

    public string ExtractorName { get => "Categories"; }

    public IEnumerable<Element> Extract()
    {
        var currentDocument = _documentProvider.ActiveRevitDocument;
        var categories = currentDocument.Settings.Categories;

        var elements = new HashSet<Element>();

        var subCategoryHelper = new SubCategoryHelper();

        var usedSubCategoryIds = subCategoryHelper.GetAllElementsWithSubCategories(_documentProvider.ActiveRevitDocument)
            .SelectMany(s => s.SubCategories)
            .Select(d => d.SubCategoryId)
            .ToHashSet();

        foreach (Category revitCategory in categories)
        {
            // Annotation and other non-model categories are skipped together with their
            // subcategories, so each category row gets the Type "Model".
            if (revitCategory.CategoryType != CategoryType.Model)
                continue;

            var category = new Element(revitCategory.Id.GetId(), RevitType.Category, revitCategory.Name);
            category.Values.Add("Type", revitCategory.CategoryType.ToString());
            elements.Add(category);

            foreach (Category subcategory in revitCategory.SubCategories)
            {
                if (subCategoryHelper.IsBuiltInSubCategory(subcategory))
                    continue;

                var row = new Element(subcategory.Id.GetId(), RevitType.SubCategory, subcategory.Name);
                // Parent links the subcategory row back to its category by id.
                row.Parent = new RevitElementBase(revitCategory.Id.GetId(), RevitType.Category);
                // A null subcategory id is looked up as -1.
                row.Values.Add("IsUsed", usedSubCategoryIds.Contains(subcategory.Id.GetId() ?? -1));
                elements.Add(row);
            }
        }
        return elements;
    }
}
