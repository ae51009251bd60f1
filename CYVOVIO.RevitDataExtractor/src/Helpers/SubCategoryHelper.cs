/*
 * Lists, for each element type in a document, the subcategories its geometry is drawn with. Each
 * type's geometry is read at four detail levels, including objects that are not visible. A
 * recursive walk through nested instance geometry collects the graphics style categories that have
 * a parent category. These are merged into one result per element id, with no subcategory id
 * repeated. A separate check tells whether a category's id is a defined built-in category value.
 */
using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public class SubCategoryHelper
{
    public IEnumerable<ElementSubCategoriesInfo> GetAllElementsWithSubCategories(Document document)
    {
        // Only element types are collected, not placed instances.
        var collector = new FilteredElementCollector(document).WhereElementIsElementType();

        List<ElementSubCategoriesInfo> results = [];

        List<Options> geomOptions =
        [
            new()
            {
                IncludeNonVisibleObjects = true,
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Coarse
            },
            new()
            {
                IncludeNonVisibleObjects = true,
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium
            },
            new()
            {
                IncludeNonVisibleObjects = true,
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Fine
            },
            new()
            {
                IncludeNonVisibleObjects = true,
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Undefined
            }
        ];

        foreach (var element in collector)
        {
            // An element gets one result entry, which later detail levels extend. A detail level
            // whose geometry cannot be read is skipped, and the next one is still read.
            foreach (var option in geomOptions)
            {
                try
                {
                    GeometryElement geomElem = element.get_Geometry(option);
                    if (geomElem == null) continue;

                    var subCatIdSet = new HashSet<ElementId>();
                    CollectSubCategories(geomElem, subCatIdSet, document);

                    // A level that yields no subcategories adds nothing, so an element with none
                    // at any level gets no entry.
                    if (subCatIdSet.Count > 0)
                    {
                        HashSet<SubCategoryData> subCatDataSet = [];
                        foreach (var id in subCatIdSet)
                        {
                            var category = Category.GetCategory(document, id);
                            // Ids that cannot be resolved to a category are dropped.
                            if (category == null) continue;

                            subCatDataSet.Add(new SubCategoryData
                            {
                                SubCategoryId = id.GetId(),
                                SubCategoryName = category.Name
                            });
                        }

                        // The results list is scanned for each level; it never holds two entries
                        // for one id, because later levels merge into the existing entry.
                        var existingInfo = results
                            .SingleOrDefault(x => x.ElementId == element.Id.GetId());

                        if (existingInfo is not null)
                        {
                            foreach (var subCategoryData in subCatDataSet)
                            {
                                // Matching is by id because SubCategoryData has no value equality,
                                // so the HashSet alone would keep repeats found at different
                                // levels.
                                if (!existingInfo.SubCategories.Any(x => x.SubCategoryId == subCategoryData.SubCategoryId))
                                {
                                    existingInfo.SubCategories.Add(subCategoryData);
                                }
                            }
                        }
                        else
                        {
                            results.Add(new ElementSubCategoriesInfo
                            {
                                ElementId = element.Id.GetId(),
                                ElementName = element.Name,
                                SubCategories = subCatDataSet
                            });
                        }
                    }
                }
                catch
                {
                    // Any exception at this level, including one from the lookups above, moves on
                    // to the next detail level.
                    continue;
                }
            }
        }
        return results;
    }

    private void CollectSubCategories(GeometryElement geom, HashSet<ElementId> subCategoryIds, Document document)
    {
        foreach (var geomObj in geom)
        {
            // Instance geometry is walked recursively, and the instance's own graphics style is
            // not read.
            if (geomObj is GeometryInstance gi)
            {
                GeometryElement instanceGeom = gi.GetInstanceGeometry();
                if (instanceGeom != null)
                {
                    CollectSubCategories(instanceGeom, subCategoryIds, document);
                }
                continue;
            }

            if (geomObj is null)
            {
                continue;
            }

            ElementId gsId = geomObj.GraphicsStyleId;
            // -1 is the invalid element id, meaning the object has no graphics style to read.
            if (gsId != null && gsId.GetId() != -1)
            {
                try
                {
                    if (document.GetElement(gsId) is GraphicsStyle gs && gs.GraphicsStyleCategory != null)
                    {
                        // Only categories that have a parent are subcategories; top-level
                        // categories are left out.
                        if (gs.GraphicsStyleCategory.Parent != null)
                        {
                            subCategoryIds.Add(gs.GraphicsStyleCategory.Id);
                        }
                    }
                }
                catch
                {
                    continue;
                }
            }

        }
    }

    public bool IsBuiltInSubCategory(Category subCategory)
    {
        try
        {
            // The id is cast to BuiltInCategory and checked against the enum's defined members; a
            // null category or any other failure returns false.
            BuiltInCategory builtInCategory = (BuiltInCategory)subCategory.Id.GetId();
            return Enum.IsDefined(typeof(BuiltInCategory), builtInCategory);
        }
        catch
        {
            return false;
        }
    }


    /// <summary>
    /// One element type's id and name, with the subcategories collected for it across all detail
    /// levels.
    /// </summary>
    public class ElementSubCategoriesInfo
    {
        public long? ElementId { get; set; }
        public string ElementName { get; set; }
        public HashSet<SubCategoryData> SubCategories { get; set; } = [];
    }

    public class SubCategoryData
    {
        public long? SubCategoryId { get; set; }
        public string SubCategoryName { get; set; }
    }
}
