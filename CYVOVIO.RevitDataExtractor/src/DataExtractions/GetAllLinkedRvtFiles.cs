/*
 * Reports the Revit links in the active document as two kinds of records: one per link type and
 * one per placed link instance. The worksets are read once and shared by both passes, which look
 * up each link's workset by id. Types are added before instances, and each instance's Parent holds
 * the id of its link type so the two can be joined. For types, the record also holds the
 * attachment type, whether the name ends in .rvt, and the saved path.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllLinkedRvtFiles : IDataExtractor
{
    public string ExtractorName => "Linked RVT files";

    private readonly IDocumentProvider _documentProvider;

    public GetAllLinkedRvtFiles(IDocumentProvider documentProvider)
    {
        _documentProvider = documentProvider;
    }


    public IEnumerable<Element> Extract()
    {
        // Listing the worksets once up front avoids a new collector for every link.
        var worksets = new FilteredWorksetCollector(_documentProvider.ActiveRevitDocument).ToList();
        var result = new HashSet<Element>();
        GetLinkTypes(result, worksets);
        GetLinkInstances(result, worksets);
        return result;
    }

    private void GetLinkInstances(HashSet<Element> result, List<Workset> workSets)
    {
        if (result == null)
        {
            throw new ArgumentNullException(nameof(result));
        }

        if (workSets == null)
        {
            throw new ArgumentNullException(nameof(workSets));
        }

        // In the links category, non-type elements are the placed instances, so the cast to
        // RevitLinkInstance matches this filter.
        var instances = new FilteredElementCollector(_documentProvider.ActiveRevitDocument).OfCategory(BuiltInCategory.OST_RvtLinks).WhereElementIsNotElementType().ToElements().Cast<RevitLinkInstance>();
        foreach (RevitLinkInstance link in instances)
        {
            var instance = new Element(link.Id.GetId(), RevitType.LinkInstance, link.Name)
            {
                Parent = new RevitElementBase(link.GetTypeId().GetId(), RevitType.LinkType)
            };
            // When no workset has the link's WorksetId, the lookup gives null and WorkSetName is
            // stored as null.
            var workset = workSets.FirstOrDefault(w => w.Id == link.WorksetId);
            instance.Values.Add("WorkSetName", workset?.Name);
            instance.Values.Add("IsPinned", link.Pinned);
            result.Add(instance);
        }
    }

    private void GetLinkTypes(HashSet<Element> result, IReadOnlyCollection<Workset> workSets)
    {
        if (result == null)
        {
            throw new ArgumentNullException(nameof(result));
        }

        if (workSets == null)
        {
            throw new ArgumentNullException(nameof(workSets));
        }

        // The class filter keeps only RevitLinkType entries from the links category, leaving out
        // the instances handled in GetLinkInstances.
        var links = new FilteredElementCollector(_documentProvider.ActiveRevitDocument).OfCategory(BuiltInCategory.OST_RvtLinks)
            .OfClass(typeof(RevitLinkType))
            .ToElements()
            .Cast<RevitLinkType>();
        foreach (RevitLinkType link in links)
        {
            var type = new Element(link.Id.GetId(), RevitType.LinkType, link.Name);
            Workset workset = workSets.FirstOrDefault(w => w.Id == link.WorksetId);
            // The enum is stored by name, such as Overlay or Attachment.
            type.Values.Add("ReferenceType", link.AttachmentType.ToString());
            type.Values.Add("WorkSetName", workset?.Name);
            type.Values.Add("IsRvtFile", IsRevitFile(link));
            type.Values.Add("Path", GetRevitLinkTypeSavedPath(link));
            result.Add(type);
        }
    }

    /// <summary>
    /// The result is the absolute user-visible path for links that reference an external file and
    /// "N/A" for those that don't. If any Revit call throws, the result is an empty string, so
    /// callers never see an exception from a path lookup.
    /// </summary>
    public string GetRevitLinkTypeSavedPath(RevitLinkType linkType)
    {
        if (linkType == null)
        {
            throw new ArgumentNullException(nameof(linkType));
        }

        try
        {
            if (linkType.IsExternalFileReference())
            {
                return ModelPathUtils.ConvertModelPathToUserVisiblePath(linkType.GetExternalFileReference().GetAbsolutePath());
            }
            else
            {
                return "N/A";
            }
        }
        catch (Exception)
        {
            return "";
        }
    }

    private static bool IsRevitFile(RevitLinkType link)
    {
        if (link == null)
        {
            throw new ArgumentNullException(nameof(link));
        }

        // Only the extension of the link's name is compared, case-insensitively: "Site.RVT" gives
        // true and "Site.nwc" gives false.
        var fileInfo = new System.IO.FileInfo(link.Name);
        return string.Compare(fileInfo.Extension, ".rvt", StringComparison.InvariantCultureIgnoreCase) == 0;
    }
}
