/*
 * Supplies discipline records as an Element set and the category-to-discipline list.
 */
using CYVOVIO.RevitDataExtractor.DataExtractions;

namespace CYVOVIO.RevitDataExtractor.Providers
{
    public interface IDisciplineTypeIdProvider
    {
        HashSet<Element> GetDisciplineTypeIds();
        
        List<CategoryDiscipline> CategoryDisciplines();
    }
}
