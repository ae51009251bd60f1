/*
 * Produces a single record for the document's project information element, with its standard
 * fields and any shared parameters it holds. The record is returned inside a set, like the other
 * extractors' results.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using System.Collections.Generic;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetProjectInfo : IDataExtractor
{
   private readonly IDocumentProvider _documentProvider;
   private readonly IParameterHelper _parameterHelper;

   public string ExtractorName => "Project data";

   public GetProjectInfo(IDocumentProvider documentProvider,
      IParameterHelper parameterHelper)
   {
      _documentProvider = documentProvider;
      _parameterHelper = parameterHelper;
   }

   public IEnumerable<Element> Extract()
   {
      var projectInfo = _documentProvider.ActiveRevitDocument.ProjectInformation;

      var elements = new HashSet<Element>();

      var element = new Element(projectInfo.Id.GetId(), RevitType.ProjectInfo, projectInfo.Name);
      // The fields are copied as ProjectInfo exposes them, as plain strings, so IssueDate is not
      // parsed as a date.
      element.Values.Add("Address", projectInfo.Address);
      element.Values.Add("Author", projectInfo.Author);
      element.Values.Add("BuildingName", projectInfo.BuildingName);
      element.Values.Add("ClientName", projectInfo.ClientName);
      element.Values.Add("IssueDate", projectInfo.IssueDate);
      element.Values.Add("Number", projectInfo.Number);
      element.Values.Add("OrganizationDescription", projectInfo.OrganizationDescription);
      element.Values.Add("OrganizationName", projectInfo.OrganizationName);
      element.Values.Add("Status", projectInfo.Status);

      // Shared parameters go into the same Values collection after the fixed fields.
      _parameterHelper.AddSharedParametersFromRevitElementToElement(projectInfo, element);
      elements.Add(element);
      return elements;
   }
}
