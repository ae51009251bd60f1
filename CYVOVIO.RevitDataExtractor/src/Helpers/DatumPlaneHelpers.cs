/*
 * Records a datum plane's monitoring state on an extracted element: two flags, plus the names of
 * the linked and local elements it monitors, looked up in the provider's active document.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public class DatumPlaneHelpers : IDatumPlaneHelpers
	{
		private readonly IDocumentProvider _documentProvider;

		public DatumPlaneHelpers(IDocumentProvider documentProvider)
		{
			_documentProvider = documentProvider;
		}

		public void SetMonitoringData(DataExtractions.Element element, DatumPlane datumPlane)
		{
			element.Values.Add("IsMonitoringLinkElement", datumPlane.IsMonitoringLinkElement());
			element.Values.Add("IsMonitoringLocalElement", datumPlane.IsMonitoringLocalElement());
			// Select is deferred, so the names are looked up when the stored sequence is
			// enumerated, not during this call.
			element.Values.Add("MonitoredLinkElementNames",
				datumPlane.GetMonitoredLinkElementIds().Select(s => GetElementName(s)));
			element.Values.Add("MonitoredLocalElementNames",
				datumPlane.GetMonitoredLocalElementIds().Select(s => GetElementName(s)));
		}

		/// <summary>
		/// Copies the id into a new ElementId and wraps the name in an object with a single name
		/// property; a null id yields null.
		/// </summary>
		private object? GetElementName(ElementId monitoredElementId)
		{
			var id = monitoredElementId?.GetId();

			if (!id.HasValue) return null;

			var elementId = new ElementId(id.Value);

			var name = _documentProvider.ActiveRevitDocument.GetElement(elementId).Name;

			return new { name };
		}
	}
}
