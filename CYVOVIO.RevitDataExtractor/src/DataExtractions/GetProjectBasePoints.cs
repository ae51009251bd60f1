/*
 * Records the project base point and the survey point of the active document. Both are found by
 * one category filter and read as BasePoint. The category decides each record's type and fixed
 * name, and only the project base point stores its angle. Both kinds store position, shared
 * position, sharing state, category, elevation and clip state.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetProjectBasePoints : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;
   private readonly IParameterHelper _parameterHelper;
   private readonly IConversionMapper _conversionMapper;

   public string ExtractorName => "Project Base Points";

   public GetProjectBasePoints(IDocumentProvider documentProvider,
      IParameterHelper parameterHelper,
      IConversionMapper conversionMapper)
   {
      _documentProvider = documentProvider;
      _parameterHelper = parameterHelper;
      _conversionMapper = conversionMapper;
   }

   public IEnumerable<Element> Extract()
   {
      var elements = new HashSet<Element>();
      // Filtering by category rather than by class fetches both points with one collector. The
      // cast below expects every match to be a BasePoint.
      var categories = new ElementMulticategoryFilter(new[]
      {
         BuiltInCategory.OST_ProjectBasePoint,
         BuiltInCategory.OST_SharedBasePoint
      });

      var filteredCollector = new FilteredElementCollector(_documentProvider.ActiveRevitDocument);
      var elementCollector = filteredCollector.WherePasses(categories).ToElements().Cast<BasePoint>();
      foreach (var basePoint in elementCollector)
      {

         Element element;
         // OST_SharedBasePoint is the survey point category, so only it takes the survey branch,
         // and every other match is treated as the project base point.
         if (basePoint.Category.Id.GetId() == (int)BuiltInCategory.OST_SharedBasePoint)
         {
            element = new Element(basePoint.Id.GetId(), RevitType.ProjectSurveyPoint, "Project Survey Point");
         }
         else
         {
            element = new Element(basePoint.Id.GetId(), RevitType.ProjectBasePoint, "Project Base Point");
            var angleParam = basePoint.FindParameter(ParameterTypeId.BasepointAngletonParam);
            // The raw double is in Revit's internal units, and the mapper uses the parameter's
            // definition to choose the conversion.
            element.Values.Add("Angle", _conversionMapper.ConvertToCyvovioUnit(angleParam.Definition, angleParam.AsDouble()));
         }

         element.Values.Add("Position", basePoint.Position.CreateCyvovioXyzInMeters());
         element.Values.Add("SharedPosition", basePoint.SharedPosition.CreateCyvovioXyzInMeters());
         element.Values.Add("IsShared", basePoint.IsShared);
         element.Values.Add("Category", basePoint.Category.Name);

         var elevationParam = basePoint.FindParameter(ParameterTypeId.BasepointElevationParam);
         // Elevation goes through the same definition-based conversion as Angle, for both kinds of
         // point.
         element.Values.Add("Elevation", _conversionMapper.ConvertToCyvovioUnit(elevationParam.Definition, elevationParam.AsDouble()));
         element.Values.Add("Clipped", basePoint.Clipped);

         elements.Add(element);
      }

      return elements;
   }
}
