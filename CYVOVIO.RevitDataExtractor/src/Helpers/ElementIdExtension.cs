/*
 * Small ElementId helpers: a validity check against null, the invalid id and -1, and conversion to
 * and from long values.
 */
using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public static class ElementIdExtension
	{
		public static bool IsValidElementId(this ElementId elementId)
		{
			return elementId != null && !elementId.Equals(ElementId.InvalidElementId) && elementId.GetId() != -1L;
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
