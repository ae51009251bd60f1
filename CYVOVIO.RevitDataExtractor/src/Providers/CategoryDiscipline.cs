/*
 * Pairs a built-in category name with a list of integer discipline values.
 */
using System.Collections.Generic;

namespace CYVOVIO.RevitDataExtractor.Providers
{
    public class CategoryDiscipline
    {
        public string BuiltInCategoryName { get; set; }
        public List<int> Discipline { get; set; }
    }
}
