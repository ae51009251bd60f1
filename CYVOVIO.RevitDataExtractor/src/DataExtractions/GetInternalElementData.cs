/*
 * Collects every non-type element in the active document whose category is of the internal kind.
 * It records only the id, name and InternalElementData tag, with no parameter values.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetInternalElementData : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;

   public string ExtractorName => "GetParameterData";

   public GetInternalElementData(IDocumentProvider documentProvider)
   {
      _documentProvider = documentProvider;
   }

   public IEnumerable<Element> Extract()
   {
      var elements = new HashSet<Element>();

      var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument).WhereElementIsNotElementType();
      // Elements without a category give null here, which never equals Internal, so they are left
      // out.
      var elementsWithCategories = collector.Where(e => e.Category?.CategoryType == CategoryType.Internal);
      foreach (var revitElement in elementsWithCategories)
      {
         var e = new Element(revitElement.Id.GetId(), RevitType.InternalElementData, revitElement.Name);

         elements.Add(e);
      }

      return elements;
   }
}
