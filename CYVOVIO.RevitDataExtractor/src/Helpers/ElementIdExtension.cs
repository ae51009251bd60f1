using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public static class ElementIdExtension
	{
		public static bool IsValidElementId(this ElementId element)
		{
			// Valid only when non-null, not the invalid id and not -1.
			return element != null && !element.Equals(ElementId.InvalidElementId) && element.GetId() != -1L;
		}


		public static long? GetId(this ElementId id)
		{
			return id?.Value;
		}


		public static ElementId CreateElementId(this long id)
		{
			return new ElementId(id);
		}
	}
}
