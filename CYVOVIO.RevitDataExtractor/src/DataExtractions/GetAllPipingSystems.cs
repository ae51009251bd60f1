/*
 * Turns each piping system in the active document into an Element record. Each record points to
 * its system type as parent and holds connection state, system type, element count and network
 * size.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllPipingSystems : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;

   public GetAllPipingSystems(IDocumentProvider documentProvider)
   {
      _documentProvider = documentProvider;
   }

   public string ExtractorName => "Piping Systems";

   public IEnumerable<Element> Extract()
   {
      var collector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
         .OfClass(typeof(PipingSystem))
         .ToElements()
         .Cast<PipingSystem>();

      var elements = new HashSet<Element>();
      foreach (var pipingSystem in collector)
      {
         var element = new Element(pipingSystem.Id.GetId(), RevitType.PipingSystem, pipingSystem.Name);
         // The parent uses the type's id with RevitType.PipingSystemType, which matches the
         // records that GetAllPipingSystemsTypes builds, so the two can be joined.
         element.Parent = new RevitElementBase(pipingSystem.GetTypeId().GetId(), RevitType.PipingSystemType);

         element.Values.Add("IsWellConnected", pipingSystem.IsWellConnected);
         element.Values.Add("SystemType", pipingSystem.SystemType.ToString());
         // Two counts are kept: the element-count parameter, which is null if absent, and the size
         // of the PipingNetwork set below.
         element.Values.Add("NumberOfElements", pipingSystem.FindParameter(ParameterTypeId.RbsSystemNumElementsParam)
            ?.AsInteger());

         element.Values.Add("PipingNetwork", pipingSystem.PipingNetwork.Size);

         elements.Add(element);
      }

      return elements;
   }
}
