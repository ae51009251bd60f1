/*
 * Reads per-element facts for extraction: phase, workset and system-type names, the host id, a
 * structural flag, and an identity and worksharing summary. It also sweeps the model categories to
 * gather every element that is not a type. Phase names come from the element's own document, while
 * workset and system-type lookups go through the provider's active document, so the two agree only
 * when the element belongs to that document. Each getter returns null, rather than failing, when
 * the data it needs is absent.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public class ElementHelper : IElementHelper
	{
		private readonly IDocumentProvider _documentProvider;
		private readonly IParameterHelper _parameterHelper;

		public ElementHelper(IDocumentProvider documentProvider, IParameterHelper parameterHelper)
		{
			_documentProvider = documentProvider;
			_parameterHelper = parameterHelper;
		}

		public string? GetCreatedPhaseName(Element element)
		{
			var phaseElement = element.Document.GetElement(element.CreatedPhaseId) as Phase;
			return phaseElement?.Name;
		}

		public string? GetDemolishedPhaseName(Element element)
		{
			var phaseElement = element.Document.GetElement(element.DemolishedPhaseId) as Phase;
			return phaseElement?.Name;
		}

		public string? GetWorksetName(Element element)
		{
			var workSetId = element.WorksetId;
			return _documentProvider.ActiveRevitDocument.GetWorksetTable().GetWorkset(workSetId)?.Name;
		}

		public string? GetSystemTypeDescription(Element element)
		{
			// Only MEP curves have a system; any other element, a curve with no system, or a
			// system whose type element is missing yields null.
			if (element is not MEPCurve mepCurve) return null;

			var mepSys = mepCurve.MEPSystem;
			if (mepSys == null) return null;

			var systemTypeElement = _documentProvider.ActiveRevitDocument.GetElement(mepSys.GetTypeId());
			if (systemTypeElement == null) return null;

			return systemTypeElement.FindParameter(ParameterTypeId.AllModelDescription)?.AsString();
		}

		/// <summary>
		/// Returns the host's element id; family instances use Host, other elements the host-id
		/// parameter.
		/// </summary>
		public long? GetHostId(Element element)
		{
			// A family instance with no host gives null and does not fall back to the host-id
			// parameter.
			if (element is FamilyInstance famInst) return famInst.Host?.Id.GetId();

			var parameter = element.FindParameter(ParameterTypeId.HostIdParam);

			return parameter?.AsElementId()?.GetId();
		}

		public bool? GetIsStructural(Element element)
		{
			if (element.Category != null)
			{
				// Floors and walls are matched by category name, ignoring case, and answer from
				// their own structural parameter. If that parameter is missing the result is null,
				// and the family-instance check is not tried.
				if (string.Compare(element.Category.Name, "Floors", StringComparison.InvariantCultureIgnoreCase) == 0)
					return element.FindParameter(ParameterTypeId.FloorParamIsStructural).IntToBool();

				if (string.Compare(element.Category.Name, "Walls", StringComparison.InvariantCultureIgnoreCase) == 0)
					return element.FindParameter(ParameterTypeId.WallStructuralSignificant).IntToBool();
			}

			if (element is FamilyInstance famInst)
				return famInst.StructuralType != Autodesk.Revit.DB.Structure.StructuralType.NonStructural;

			return null;
		}

		public List<Element> GetAllElements(Document document)
		{
			var categories = document.Settings.Categories;

			var allElements = new List<Element>();

			foreach (Category category in categories)
			{
				// Only model categories that can take subcategories are swept, and each category
				// id is cast straight to BuiltInCategory.
				if (category.CategoryType != CategoryType.Model || category.CanAddSubcategory == false) continue;

				using var collector = new FilteredElementCollector(document);

				var elementCat = category.Id.GetId();

				var elements = collector
					.OfCategory((BuiltInCategory)elementCat.Value)
					.WhereElementIsNotElementType()
					.ToElements();

				// Union drops repeated elements and keeps the order in which they were first seen.
				allElements = allElements.Union(elements).ToList();
			}

			return allElements;
		}

		public object? GetElementInfo(Document document, ElementId? elementId)
		{
			if (elementId == null) return null;

			// A missing element, a missing worksharing tooltip or any exception all give null.
			// Category is an empty string when the element has none, and IsInPlace stays null for
			// anything that is not a family instance.
			try
			{
				var elem = document.GetElement(elementId);

				if (elem == null) return null;

				var workSharingInfo = WorksharingUtils.GetWorksharingTooltipInfo(document, elementId);

				if (workSharingInfo == null) return null;

				bool? isInPlace = null;

				if (elem is FamilyInstance { } fi)
					isInPlace = fi.Symbol.Family?.IsInPlace;

				return new
				{
					Id = elem.Id.GetId(),
					UniqueId = elem.UniqueId,
					Name = elem.Name,
					Category = elem.Category == null ? "" : elem.Category.Name,
					Creator = workSharingInfo.Creator,
					LastChangedBy = workSharingInfo.LastChangedBy,
					Owner = workSharingInfo.Owner,
					IsInPlace = isInPlace
				};
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
