/*
 * Lists every shared parameter defined in the active document and marks whether any element
 * actually carries it. The helper first finds the elements that hold shared parameters, and their
 * GUIDs are pooled into one set. Each SharedParameterElement is then described by the helper and
 * checked against that set.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllSharedParameters : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;
   private readonly IParameterHelper _parameterHelper;

   public string ExtractorName => "Shared Parameters";

   public GetAllSharedParameters(IDocumentProvider documentProvider,
      IParameterHelper parameterHelper)
   {
      _documentProvider = documentProvider;
      _parameterHelper = parameterHelper;
   }

   public IEnumerable<Element> Extract()
   {
      var sharedParameters = new FilteredElementCollector(_documentProvider.ActiveRevitDocument).WhereElementIsNotElementType()
         .OfClass(typeof(SharedParameterElement))
         .Cast<SharedParameterElement>();

      var revitParameterBindings = _documentProvider.ActiveRevitDocument.ParameterBindings;
      // The list is built once before the loop, so the GUID set is computed a single time rather
      // than once for each parameter.
      var elementsInDocumentSharedParameters = _parameterHelper.GetAllElementsWithSharedParameters(_documentProvider.ActiveRevitDocument).ToList();
      var documentSharedParametersGuids = elementsInDocumentSharedParameters
         .SelectMany(e => e.SharedParameters)
         .Select(p => p.Guid).ToHashSet();

      var elements = new HashSet<Element>();
      foreach (var sharedParameter in sharedParameters)
      {
         // Name, GUID, parameter type, spec and the project-parameter flag all come from this
         // helper result, which uses the document's bindings.
         var sharedParameterInfo = _parameterHelper.GetAllSharedParamsInformation(sharedParameter, revitParameterBindings, _documentProvider.ActiveRevitDocument);

         var e = new Element(sharedParameter.Id.GetId(), RevitType.Parameter, sharedParameterInfo.Name);
         e.Values.Add("Guid", sharedParameterInfo.Guid);
         e.Values.Add("Name", sharedParameterInfo.Name);
         e.Values.Add("ParameterType", sharedParameterInfo.ParameterType);
         e.Values.Add("Spec", sharedParameterInfo.Spec);
         e.Values.Add("IsProjectParameter", sharedParameterInfo.IsProjectParameter);
         // A parameter that is defined in the document but held by no element gets false. The
         // lookup is a hash set, so each check costs the same however many GUIDs are in use.
         e.Values.Add("IsUsed", documentSharedParametersGuids.Contains(sharedParameterInfo.Guid));
         elements.Add(e);
      }

      return elements;
   }
}
