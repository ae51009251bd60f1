/*
 * Records each piping system type in the active document with its abbreviation, description,
 * calculation level and classification. These records are the parents that piping system records
 * point to by type id.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllPipingSystemsTypes : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;

   public GetAllPipingSystemsTypes(IDocumentProvider documentProvider)
   {
      _documentProvider = documentProvider;
   }

   public string ExtractorName => "Piping Systems";

   public IEnumerable<Element> Extract()
   {
      var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
         .OfClass(typeof(PipingSystemType))
         .ToElements()
         .Cast<PipingSystemType>();

      var elements = new HashSet<Element>();
      foreach (var pipingSystemType in collector)
      {
         var element = new Element(pipingSystemType.Id.GetId(), RevitType.PipingSystemType, pipingSystemType.Name);

         element.Values.Add("Abbreviation", pipingSystemType.FindParameter(ParameterTypeId.RbsSystemAbbreviationParam)
            ?.AsString());
         element.Values.Add("Description", pipingSystemType.FindParameter(ParameterTypeId.AllModelDescription)
            ?.AsString());
         // The parameter stores the calculation level as an integer, which is cast to
         // SystemCalculationLevel so the stored text is the enum member's name. A missing
         // parameter yields null. An integer with no matching member comes out as its digits,
         // because enum ToString falls back to the number.
         element.Values.Add("Calculations", (pipingSystemType.FindParameter(ParameterTypeId.RbsPipeSystemCalculationParam)
            ?.AsInteger() is { } calculationLevel
               ? (SystemCalculationLevel?)calculationLevel
               : null)?.ToString());
         // The classification is stored as the enum member's name, not its numeric value.
         element.Values.Add("SystemClassification", pipingSystemType.SystemClassification.ToString());
         elements.Add(element);
      }

      return elements;
   }
}
