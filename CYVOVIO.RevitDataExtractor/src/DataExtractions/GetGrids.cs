/*
 * Turns each grid in the active document into an Element record. The record carries monitoring
 * data, workset, scope box, shared parameters, line geometry and pin state. Helpers write directly
 * into the record, while the scope box is resolved here from the grid's volume-of-interest
 * parameter.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetGrids : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;
   private readonly IParameterHelper _parameterHelper;
   private readonly IDatumPlaneHelpers _datumPlaneHelpers;
   private readonly IElementHelper _elementHelper;

   public string ExtractorName => "Grids";

   public GetGrids(IDocumentProvider documentProvider,
      IParameterHelper parameterHelper,
      IDatumPlaneHelpers datumPlaneHelpers,
      IElementHelper elementHelper)
   {
      _documentProvider = documentProvider;
      _parameterHelper = parameterHelper;
      _datumPlaneHelpers = datumPlaneHelpers;
      _elementHelper = elementHelper;
   }

   private object GetElementName(ElementId? elementId)
   {
      var doc = _documentProvider.ActiveRevitDocument;

      long? idValue = elementId == null ? null : elementId.GetId();
      if(!idValue.HasValue)
      {
         return null;
      }
      var id = new ElementId(idValue.Value);

      return new { ScopeBox = doc.GetElement(id).Name };
   }

   public IEnumerable<Element> Extract()
   {
      var elements = new HashSet<Element>();

      var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument);
      var grids = collector.OfClass(typeof(Grid)).Cast<Grid>();
      foreach (var grid in grids)
      {
         var element = new Element(grid.Id.GetId(), RevitType.Grid, grid.Name);
         
         _datumPlaneHelpers.SetMonitoringData(element, grid);
         // WorksetName is added only when the helper returns a name, so some records may lack that
         // key. ScopeBox, below, is always present.
         var worksetName = _elementHelper.GetWorksetName(grid);
         if(worksetName != null)
         {
            element.Values.Add("WorksetName", worksetName);
         }

         string scopeName = null;
         var volumeOfInterest = grid.FindParameter(ParameterTypeId.DatumVolumeOfInterest)?.AsElementId();


         // -1 is Revit's invalid element id, which the parameter holds when no scope box is
         // assigned. That case, a missing parameter, and an id with no element all leave ScopeBox
         // null.
         if (volumeOfInterest != null && volumeOfInterest.GetId() != -1)
         {
            scopeName = _documentProvider.ActiveRevitDocument.GetElement(volumeOfInterest)?.Name;
         }
         element.Values.Add("ScopeBox", scopeName);

         _parameterHelper.AddSharedParametersFromRevitElementToElement(grid, element);
         // Only straight grids have a Line curve, so arc grids get no Direction or Origin entries.
         if (grid.Curve is Line line)
         {
            element.Values.Add("Direction", line.Direction.CreateCyvovioXyzNormalVector());
            element.Values.Add("Origin", line.Origin.CreateCyvovioXyzInMeters());
         }

         element.Values.Add("IsPinned", grid.Pinned);

         elements.Add(element);
      }

      return elements;
   }
}
