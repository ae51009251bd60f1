/*
 * Builds one result record per group type in the active Revit document by scanning every category
 * of Internal type and keeping only element types that are GroupType. Each record holds the type's
 * id, name, instance count, placed flag, workset name and its placed groups with their offset from
 * level. Offsets come from the injected parameter helper.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions
{
    public class GetAllModelGroups: IDataExtractor
    {
        private readonly IDocumentProvider _documentProvider;
        private readonly IParameterHelper _parameterHelper;
        public string ExtractorName => "Model Groups";
        public GetAllModelGroups(IDocumentProvider documentProvider, IParameterHelper parameterHelper)
        {
            _documentProvider = documentProvider;
            _parameterHelper = parameterHelper;
        }
        public IEnumerable<Element> Extract()
        {
            // Only categories whose CategoryType is Internal are searched for group types.
            var categories = GetFilteredCategories(new List<CategoryType> {CategoryType.Internal});
            var allElements = new HashSet<Element>();
            var worksetCollector = new FilteredWorksetCollector(_documentProvider.ActiveRevitDocument);
            // Worksets are listed once here, so each group type's workset name is found by
            // scanning this list rather than querying the document again.
            var allWorksets = worksetCollector.ToList();

            foreach (var category in categories)
            {
                var catFilter = new ElementCategoryFilter(category.Id);
                // A new collector for each category, as WherePasses narrows the collector itself;
                // only the group types among the category's element types are kept.
                var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument);
                var categoryElTypes = collector.WherePasses(catFilter).WhereElementIsElementType().ToElements().OfType<GroupType>();
                foreach (var groupType in categoryElTypes)
                {
                    
                    var element = new Element(groupType.Id.GetId(), RevitType.Group, groupType.Name);
                    element.Values.Add("Size", groupType.Groups.Size );
                    // True when the type has at least one placed instance, so a count of 0 gives
                    // false.
                    element.Values.Add("IsPlaced", groupType.Groups.Size != 0 );
                    // If no workset has a matching id, the name is null rather than an exception.
                    element.Values.Add("Workset", allWorksets.FirstOrDefault( w => w.Id == groupType.WorksetId )?.Name );
                    
                    // Select is deferred, so group ids, names and offsets are read only when the
                    // stored "Groups" value is enumerated, and again on each enumeration.
                    var groupTypesInstance = groupType.Groups.Cast<Group>()
                                                                .Select( group => new
                                                                        {
                                                                            ElementId = group.Id.GetId(), 
                                                                            Name = group.Name,
                                                                            GroupOffsetFromLevel = _parameterHelper.GetAsCyvovioUnit(ParameterTypeId.GroupOffsetFromLevel, group)
                                                                        });
                    element.Values.Add("Groups", groupTypesInstance );
                                       
                    allElements.Add(element);
                    
                }
               
                
            }

            return allElements;
        }

        /// <summary>
        /// Returns categories whose CategoryType is in the given list; an empty list yields none,
        /// and the filter runs only when the result is enumerated.
        /// </summary>
        public IEnumerable<Category> GetFilteredCategories(List<CategoryType> categoryTypes)
        {
            return _documentProvider.ActiveRevitDocument.Settings.Categories
                                    .Cast<Category>()
                                    .Where(c => categoryTypes.Contains(c.CategoryType));
        }
    }
}
