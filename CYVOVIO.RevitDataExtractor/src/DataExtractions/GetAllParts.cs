/*
 * Builds one Element record for each Revit Part in the active document. Each record holds the
 * part's level, phases, exclusion flag, material, origin parameters and the host ids of its source
 * elements. The IFC helper is then given the record to fill in before it joins the result set. If
 * processing any part fails, the error is logged and the loop stops, so the method returns the
 * records built so far instead of throwing.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using Serilog;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllParts : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;
   private readonly ILogger _logger;
   private readonly IIfcHelpers _ifcHelpers;

   public GetAllParts(
      IDocumentProvider documentProvider,
      IParameterHelper parameterHelper,
      IElementHelper elementHelper,
      ILogger logger,
      IIfcHelpers ifcHelpers)
   {
      _documentProvider = documentProvider;
      _logger = logger;
      _ifcHelpers = ifcHelpers;
   }

   public IEnumerable<Element> Extract()
   {
      var elements = new HashSet<Element>();
      // ToElements runs the collector right away, outside the try block, so a failure while
      // collecting reaches the caller rather than the logger.
      var filteredParts = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
         .OfClass(typeof(Part))
         .ToElements()
         .Cast<Part>();

      try
      {
         foreach (var part in filteredParts)
         {
            var e = new Element(part.Id.GetId(), RevitType.Part, part.Name);

            // When LevelId points to no element, GetElement gives null, and BaseLevel is then
            // stored as null.
            var baseLevel = _documentProvider.ActiveRevitDocument.GetElement(part.LevelId);
            e.Values.Add("BaseLevel", baseLevel?.Name);

            // FindParameter gives null when the part lacks the parameter, and the null-conditional
            // call then stores null instead of throwing.
            e.Values.Add("Excluded", part.FindParameter(ParameterTypeId.DpartExcluded)?.AsBool());

            e.Values.Add("SourceElements", GetSourceElementIds(part));
            e.Values.Add("Comments", part.FindParameter(ParameterTypeId.AllModelInstanceComments)
               ?.AsValueString());
            // Mark holds the name of the part maker, not a Mark parameter, and a part with no
            // maker gets null.
            e.Values.Add("Mark", part.PartMaker?.Name);
            e.Values.Add("OriginalCategory", part.FindParameter(ParameterTypeId.DpartOriginalCategory)
               ?.AsValueString());
            e.Values.Add("OriginalFamily", part.FindParameter(ParameterTypeId.DpartOriginalFamily)
               ?.AsValueString());
            e.Values.Add("OriginalType", part.FindParameter(ParameterTypeId.DpartOriginalType)
               ?.AsValueString());
            e.Values.Add("MaterialByOriginal", part.FindParameter(ParameterTypeId.DpartMaterialByOriginal)
               ?.AsBool());
            e.Values.Add("Material", part.FindParameter(ParameterTypeId.DpartMaterialIdParam)
               ?.AsElementId());
            e.Values.Add("Construction", part.FindParameter(ParameterTypeId.DpartLayerConstruction)
               ?.AsValueString());

            // Phases are resolved like the level: an id with no element behind it stores a null
            // name.
            var phaseCreated = _documentProvider.ActiveRevitDocument.GetElement(part.CreatedPhaseId);
            e.Values.Add("PhaseCreated", phaseCreated?.Name);

            var phaseDemolished = _documentProvider.ActiveRevitDocument.GetElement(part.DemolishedPhaseId);
            e.Values.Add("PhaseDemolished", phaseDemolished?.Name);

            e.Values.Add("PhaseCreatedByOriginal", part.FindParameter(ParameterTypeId.DpartPhaseCreatedByOriginal)
               ?.AsBool());

            e.Values.Add("PhaseDemolishedByOriginal", part.FindParameter(ParameterTypeId.DpartPhaseDemolishedByOriginal)
               ?.AsBool());



            // The IFC helper is called after all fixed values are in place and just before the
            // record is added to the set.
            _ifcHelpers.GetIfcProperties(part, e);
            elements.Add(e);
         }
      }
      catch (Exception ex)
      {
         _logger.Error(ex, "Error getting all parts");
      }
      return elements;
   }

   /// <summary>
   /// Wraps the host id of every source reference in one object, so the SourceElements entry holds
   /// one structured value. For example, a part cut from a single wall gives a list with that
   /// wall's id.
   /// </summary>
   private static SourceElements GetSourceElementIds(Part part)
   {
      var ids = part.GetSourceElementIds();

      var sourceElements = new SourceElements
      {
         HostElements = ids.Select(s => s.HostElementId.GetId()).ToList()
      };

      return sourceElements;
   }

   private class SourceElements
   {
      public List<long?> HostElements { get; set; }
   }

   public string ExtractorName => "Parts";
}
