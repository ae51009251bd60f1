/*
 * Copies the IFC export settings and the IFC GUID of a Revit element onto its extraction record as
 * display strings.
 */
using Autodesk.Revit.DB;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public class IfcHelpers : IIfcHelpers
	{
		public IfcHelpers(IParameterHelper parameterHelper)
		{
		}

		public void GetIfcProperties(Element element, DataExtractions.Element extractionElement)
		{
			// Element types read the type-level export parameters and instances read the
			// instance-level ones, but both write the same four keys, so every record has one
			// shape. IfcGuid is read from the same parameter in both branches, and a missing
			// parameter stores null.
			if (element is ElementType)
			{
				extractionElement.Values.Add("ExportedToIfc",
					element.FindParameter(ParameterTypeId.IfcExportElementType)?.AsValueString());
				extractionElement.Values.Add("ExportedToIfcAs",
					element.FindParameter(ParameterTypeId.IfcExportElementTypeAs)?.AsValueString());
				extractionElement.Values.Add("IfcPredefinedtype",
					element.FindParameter(ParameterTypeId.IfcExportPredefinedtypeType)?.AsValueString());
				extractionElement.Values.Add("IfcGuid",
					element.FindParameter(ParameterTypeId.IfcGuid)?.AsValueString());
			}
			else
			{
				extractionElement.Values.Add("ExportedToIfc",
					element.FindParameter(ParameterTypeId.IfcExportElement)?.AsValueString());
				extractionElement.Values.Add("ExportedToIfcAs",
					element.FindParameter(ParameterTypeId.IfcExportElementAs)?.AsValueString());
				extractionElement.Values.Add("IfcPredefinedtype",
					element.FindParameter(ParameterTypeId.IfcExportPredefinedtype)?.AsValueString());
				extractionElement.Values.Add("IfcGuid",
					element.FindParameter(ParameterTypeId.IfcGuid)?.AsValueString());
			}
		}
	}
}
