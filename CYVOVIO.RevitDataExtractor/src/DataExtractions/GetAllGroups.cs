/*
 * Turns each group instance and group type in the active Revit document into an Element record
 * whose Values dictionary holds the extracted fields. Both extractors work the same way: they
 * collect their Revit objects with a FilteredElementCollector, read the workset list once, fill
 * each record's values in a loop and return the HashSet they filled. An instance points to its
 * type through Parent, using the same id and GroupType tag that the type extractor writes, so the
 * two outputs can be joined on that pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MoreLinq;
using CYVOVIO.RevitDataExtractor.Providers;
using CYVOVIO.RevitDataExtractor.Helpers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllGroupInstances : IDataExtractor
{
    private IDocumentProvider _documentProvider;
    private IConversionMapper _conversionMapper;
    
    public GetAllGroupInstances(IDocumentProvider documentProvider, IConversionMapper conversionMapper)
    {
        _documentProvider = documentProvider;
        _conversionMapper = conversionMapper;
    }

    public IEnumerable<Element> Extract()
    {
        var instances = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .OfClass(typeof(Group))
            .Cast<Group>();

        var cyvovioGroupInstances = new HashSet<Element>();
        var activeDoc = _documentProvider.ActiveRevitDocument;
        // Worksets are read once, before the loop, so each group is matched by id against this
        // in-memory list; where no workset matches, FirstOrDefault gives null and WorkSetName is
        // stored as null.
        var worksets = new FilteredWorksetCollector(activeDoc).ToList();
        
        foreach (var groupInstance in instances)
        {
            var groupInstanceAsCyvovioElement = new Element(groupInstance.Id.GetId(), RevitType.GroupInstance, groupInstance.Name);
            var typeElement = activeDoc.GetElement(groupInstance.GetTypeId());
            // Parent carries only the type's id and the GroupType tag, not the type's values,
            // which come from GetAllGroupTypes.
            groupInstanceAsCyvovioElement.Parent = new RevitElementBase(typeElement.Id.GetId(), RevitType.GroupType);
            
            var workset = worksets.FirstOrDefault(w => w.Id == groupInstance.WorksetId);
            groupInstanceAsCyvovioElement.Values.Add("WorkSetName", workset?.Name);
            groupInstanceAsCyvovioElement.Values.Add("NumberOfMembers", groupInstance.GetMemberIds().Count);
            // Excluded members are found only from the instance name; for example "Group 1
            // (members excluded)" gives true. Contains is an ordinal, case-sensitive match, so any
            // other spelling gives false.
            groupInstanceAsCyvovioElement.Values.Add("HasExcludedElements", groupInstance.Name.Contains("(members excluded)"));
            
            // When LevelId does not resolve to an element, level is null, and both LevelName and
            // Elevation are stored as null.
            var level = activeDoc.GetElement(groupInstance.LevelId);
            var levelElevation = level?.FindParameter(ParameterTypeId.LevelElev);
            groupInstanceAsCyvovioElement.Values.Add("LevelName", level?.Name);
            // The raw double, in Revit internal units, is passed to the mapper together with the
            // parameter's definition; the key is still added with null when the elevation
            // parameter is missing.
            groupInstanceAsCyvovioElement.Values.Add("Elevation", levelElevation is null
                ? null
                : _conversionMapper.ConvertToCyvovioUnit(levelElevation.Definition, levelElevation.AsDouble()));
            
            cyvovioGroupInstances.Add(groupInstanceAsCyvovioElement);
        }

        return cyvovioGroupInstances;
    }

    public string ExtractorName => "Group instances";
}

public class GetAllGroupTypes : IDataExtractor
{
    private IDocumentProvider _documentProvider;
    private IDisciplineTypeIdProvider _disciplineTypeIdProvider;
    
    public GetAllGroupTypes(IDocumentProvider documentProvider, IConversionMapper conversionMapper, IDisciplineTypeIdProvider disciplineTypeIdProvider)
    {
        _documentProvider = documentProvider;
        _disciplineTypeIdProvider = disciplineTypeIdProvider;
    }

    public IEnumerable<Element> Extract()
    {
        var groups = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .OfClass(typeof(GroupType))
            .Cast<GroupType>();

        var cyvovioGroupTypes = new HashSet<Element>();
        var activeDoc = _documentProvider.ActiveRevitDocument;
        var worksets = new FilteredWorksetCollector(activeDoc).ToList();
        
        foreach (var groupType in groups)
        {
            var groupTypeAsCyvovioElement = new Element(groupType.Id.GetId(), RevitType.GroupType, groupType.Name);
            var workset = worksets.FirstOrDefault(w => w.Id == groupType.WorksetId);
            groupTypeAsCyvovioElement.Values.Add("WorkSetName", workset?.Name);
            // FindParameter may find no parameter, so each assembly value is null in that case
            // instead of an empty string.
            groupTypeAsCyvovioElement.Values.Add("AssemblyCode", groupType.FindParameter(ParameterTypeId.AssemblyCode)?.AsString());
            groupTypeAsCyvovioElement.Values.Add("AssemblyDescription", groupType.FindParameter(ParameterTypeId.AssemblyDescription)?.AsString());
            // The category is stored in the form that BuiltInCategoryData builds with the
            // discipline provider, not as the raw Revit Category.
            groupTypeAsCyvovioElement.Values.Add("Category", groupType.Category.BuiltInCategoryData(_disciplineTypeIdProvider));
            cyvovioGroupTypes.Add(groupTypeAsCyvovioElement);
        }

        return cyvovioGroupTypes;
    }

    public string ExtractorName => "Group types";
}
