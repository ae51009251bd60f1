// A stand-in for Revit's FilteredElementCollector and element filters (not the real thing): they
// select from the elements the model file holds, in file order.
using System.Collections;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document) => _elements = document.Elements;

        /// <summary>
        /// Only the non-type elements the view shows (the view's "VisibleElementIds").
        /// </summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            var visible = ((View)document.GetElement(viewId)).VisibleElementIds.ToHashSet();
            _elements = document.Elements.Where(e => e is not ElementType && visible.Contains(e.Id));
        }

        /// <summary>
        /// Narrows this collector itself, as Revit does, and returns it.
        /// </summary>
        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            _elements = _elements.Where(filter.PassesFilter).ToList();
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector WhereElementIsElementType() => WherePasses(new ElementIsElementTypeFilter());
        public FilteredElementCollector WhereElementIsNotElementType() => WherePasses(new ElementIsElementTypeFilter(true));
        /// <summary>
        /// Enumerating a collector that has no filter applied gives every element here, whereas
        /// Revit throws an InvalidOperationException.
        /// </summary>
        public IList<Element> ToElements() => _elements.ToList();
        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Releases nothing here, unlike Revit, whose collector frees native resources when
        /// disposed.
        /// </summary>
        public void Dispose() { }
    }

    public abstract partial class ElementFilter
    {
        internal abstract bool PassesFilter(Element element);
    }

    public partial class ElementClassFilter(Type type, bool inverted = false) : ElementFilter
    {
        internal override bool PassesFilter(Element element) => type.IsInstanceOfType(element) != inverted;
    }

    public partial class ElementCategoryFilter(ElementId categoryId, bool inverted = false) : ElementFilter
    {
        public ElementCategoryFilter(BuiltInCategory category, bool inverted = false) : this(new ElementId(category), inverted) { }
        internal override bool PassesFilter(Element element) => (element.Category?.Id == categoryId) != inverted;
    }

    public partial class ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted = false) : ElementFilter
    {
        internal override bool PassesFilter(Element element) =>
            (element.Category is { } category && categories.Contains(category.BuiltInCategory)) != inverted;
    }

    public partial class ElementIsElementTypeFilter(bool inverted = false) : ElementFilter
    {
        internal override bool PassesFilter(Element element) => element is ElementType != inverted;
    }

    public partial class LogicalOrFilter(IList<ElementFilter> filters) : ElementFilter
    {
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : this([filter1, filter2]) { }
        internal override bool PassesFilter(Element element) => filters.Any(f => f.PassesFilter(element));
    }
}
