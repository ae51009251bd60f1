/*
 * Reports each ImportInstance in the active document as an Element row named after its import
 * symbol; imports and linked CAD files are both ImportInstances. Extract reads workset, pin state,
 * view ownership, level and element info for each instance. It calls GetPath before GetLinkStatus
 * because the status falls back to the path text when the link lookup throws. Both helpers resolve
 * the instance's type element and read its external reference.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVOVIO.RevitDataExtractor.DataExtractions
{
    public class GetAllCadFiles : IDataExtractor
    {
        private readonly IDocumentProvider _documentProvider;
        private readonly IParameterHelper _parameterHelper;
        private readonly IElementHelper _elementHelper;

        private readonly IConversionMapper _conversionMapper;

        public string ExtractorName => "CAD files";

        public GetAllCadFiles(IDocumentProvider documentProvider, IParameterHelper parameterHelper, IElementHelper elementHelper, IConversionMapper conversionMapper)
        {
            _documentProvider = documentProvider;
            _parameterHelper = parameterHelper;
            _elementHelper = elementHelper;
            _conversionMapper = conversionMapper;
        }

        public IEnumerable<Element> Extract()
        {
            var doc = _documentProvider.ActiveRevitDocument;
            var cadFileEnumerable = new FilteredElementCollector(doc).OfClass(typeof(ImportInstance)).ToElements().Cast<ImportInstance>();
            // Fetched once so that each instance's workset is found by id in memory; an id with no
            // match gives a null WorkSetName.
            var worksets = new FilteredWorksetCollector(_documentProvider.ActiveRevitDocument)
                .ToList();
            HashSet<Element> rows = new HashSet<Element>();

            foreach (var cadFile in cadFileEnumerable)
            {
                var row = new Element(cadFile.Id.GetId(), RevitType.CadFile, cadFile.FindParameter(ParameterTypeId.ImportSymbolName)?.AsString());
                var worksetName = worksets
                .Where(w => w.Id == cadFile.WorksetId)
                .FirstOrDefault()?.Name;
                row.Values.Add("WorkSetName", worksetName);
                row.Values.Add("IsPinned", cadFile.Pinned);
                row.Values.Add("ViewSpecific", cadFile.ViewSpecific);
                var filePath = GetPath(cadFile);
                row.Values.Add("Path", filePath);
                row.Values.Add("LinkStatus", GetLinkStatus(cadFile, filePath));
                // An instance that is not view-specific gets the literal "N/A"; a view-specific
                // one whose owner view id resolves to no element gets null.
                row.Values.Add("OwnerView", cadFile.ViewSpecific ? doc.GetElement(cadFile.OwnerViewId)?.Name : "N/A");

                var level = doc.GetElement(cadFile.LevelId)?.Cast<Level>();
                row.Values.Add("LevelName", level?.Name);
                var levelParam = level?.FindParameter(ParameterTypeId.LevelElev);
                // Elevation is null when the instance has no level; otherwise the level's raw
                // elevation goes to the mapper together with its parameter definition.
                row.Values.Add("Elevation", level == null ? null : _conversionMapper.ConvertToCyvovioUnit(levelParam.Definition, levelParam.AsDouble()));

                row.Values.Add("ElementInfo", _elementHelper.GetElementInfo(doc, cadFile.Id));

                rows.Add(row);
            }

            return rows;
        }

        /// <summary>
        /// Returns "Not a Link" for a null instance, an unlinked import, a missing type, or a type
        /// without an external file reference. For a link it returns the name of its
        /// LinkedFileStatus value. If any step throws, it returns "N/A (E)", or a cloud label when
        /// the path starts with a known prefix; e.g. "Autodesk Docs:/plan.dwg" gives "Autodesk
        /// Docs".
        /// </summary>
        private string GetLinkStatus(ImportInstance el, string path)
        {
            string retval = "Not a Link";
            if (el == null)
            {
                return retval;
            }
            var isALink = el != null && el.IsLinked;
            try
            {
                if (isALink)
                {
                    var elementType = _documentProvider.ActiveRevitDocument.GetElement(el.GetTypeId());
                    if (elementType == null)
                    {
                        return retval;
                    }
                    ExternalFileReference extFileRef = elementType.GetExternalFileReference();
                    if (extFileRef == null)
                    {
                        return retval;
                    }
                    retval = extFileRef.GetLinkedFileStatus().ToString();
                }
            }
            catch (Exception)
            {
                retval = "N/A (E)";
                if (path.StartsWith("Autodesk Drive Internal:"))
                {
                    retval = "Autodesk Drive Internal";
                }
                else if (path.StartsWith("Autodesk Docs:"))
                {
                    retval = "Autodesk Docs";
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns null for a null instance. It returns "N/A" when the reference or resource map is
        /// null or any exception is thrown. Otherwise it returns a user-visible absolute path for a
        /// file reference.
        /// </summary>
        private string GetPath(ImportInstance importInstance)
        {
            if (importInstance == null)
            {
                return null;
            }
            var instanceType = _documentProvider.ActiveRevitDocument.GetElement(importInstance.GetTypeId());
            var filePath = string.Empty;
            try
            {
                if (instanceType.IsExternalFileReference())
                {
                    var externalFileReference = instanceType.GetExternalFileReference();
                    if (externalFileReference == null)
                    {
                        return "N/A";
                    }
                    filePath = ModelPathUtils.ConvertModelPathToUserVisiblePath(externalFileReference.GetAbsolutePath());
                }
                else
                {
                    var externalResources = instanceType.GetExternalResourceReferences();
                    if (externalResources == null)
                    {
                        return "N/A";
                    }
                    // Each pass overwrites filePath, so with several resource keys the last one
                    // enumerated wins. The category name is appended directly after the in-session
                    // path. An empty map leaves the empty string.
                    foreach (var item in externalResources.Keys)
                    {
                        filePath = externalResources[item].InSessionPath + importInstance.Category?.Name;
                    }
                }
            }
            catch (Exception)
            {
                filePath = "N/A";
            }
            return filePath;
        }
    }
}
