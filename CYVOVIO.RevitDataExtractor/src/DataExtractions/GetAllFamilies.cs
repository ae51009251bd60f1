/*
 * Turns the families of the active Revit document into exported Element records, choosing which
 * families by the current validation mode. Extract sends the work to one of three collectors. Two
 * of them walk placed family instances, across the document or in the active view, and keep each
 * distinct family once by id. The third takes every Family element, placed or not. All three paths
 * end in CreateListOfFamilyElements, which fills one record per family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class GetAllFamilies  : IDataExtractor
{
    public string ExtractorName => "Families";
    
    private readonly IDocumentProvider _documentProvider;
    private readonly IParameterHelper _parameterHelper;
    private readonly IFamilyHelper _familyHelper;
    private readonly IDisciplineTypeIdProvider _disciplineTypeIdProvider;
    
    public GetAllFamilies(IDocumentProvider documentProvider, IParameterHelper parameterHelper, IFamilyHelper familyHelper, IDisciplineTypeIdProvider disciplineTypeIdProvider)
    {
        _documentProvider = documentProvider;
        _parameterHelper = parameterHelper;
        _familyHelper = familyHelper;
        _disciplineTypeIdProvider = disciplineTypeIdProvider;
    }

    public IEnumerable<Element> Extract()
    {
        // Any mode other than the three handled here throws ArgumentOutOfRangeException instead of
        // returning an empty result.
        return CommandSettings.ValidationMode switch
        {
            ValidationMode.All => GetAllTheFamilies(),
            ValidationMode.OnlyActiveElements => GetAllTheActiveFamilies(),
            ValidationMode.OnlyVisibleElements => GetVisibleFamilies(),
            _ => throw new ArgumentOutOfRangeException()
        };
    }
    
    private IEnumerable<Element> GetVisibleFamilies()
    {
        // Keyed on family id so a family placed many times appears once; for example, five
        // instances of two types of one family leave a single entry.
        var families = new Dictionary<long?, Family>();
        
        var view = CommandSettings.CurrentActiveView;
        // Limits the instance search to the elements of the current active view, so families with
        // no instance in that view are left out.
        var familyInstances = new FilteredElementCollector(_documentProvider.ActiveRevitDocument, view?.Id)
            .OfClass(typeof(FamilyInstance));
        
        foreach (FamilyInstance familyInstance in familyInstances)
        {
            if (!families.ContainsKey(familyInstance.Symbol.Family.Id.GetId()))
                families.Add(familyInstance.Symbol.Family.Id.GetId(), familyInstance.Symbol.Family);
        }

        return CreateListOfFamilyElements(families.Values.ToList());
    }

    /// <summary>
    /// Uses the same de-duplication as the view-scoped version but over the whole document, so
    /// families that are loaded but never placed are not returned.
    /// </summary>
    private IEnumerable<Element> GetAllTheActiveFamilies()
    {
        var families = new Dictionary<long?, Family>();

        var familyInstances =
            new FilteredElementCollector(_documentProvider.ActiveRevitDocument).OfClass(typeof(FamilyInstance));
        foreach (FamilyInstance familyInstance in familyInstances)
        {
            if (!families.ContainsKey(familyInstance.Symbol.Family.Id.GetId()))
                families.Add(familyInstance.Symbol.Family.Id.GetId(), familyInstance.Symbol.Family);
        }

        return CreateListOfFamilyElements(families.Values.ToList());
    }

    private HashSet<Element> CreateListOfFamilyElements(List<Family> families)
    {
        var result = new HashSet<Element>();

        
        foreach (var family in families)
        {
            // Each record starts with the family id, the Family type tag and the family name, and
            // is then given a fixed set of keyed values.
            var element = new Element(family.Id.GetId(), RevitType.Family, family.Name);
            element.Values.Add("IsEditable", family.IsEditable);
            element.Values.Add("FamilyCategory", family.FamilyCategory.BuiltInCategoryData(_disciplineTypeIdProvider));
            element.Values.Add("IsInPlace", family.IsInPlace);
            element.Values.Add("FamilyPlacementType", family.FamilyPlacementType.ToString());
            element.Values.Add("IsWorkPlaneBased", family.FindParameter(ParameterTypeId.FamilyWorkPlaneBased).IntToBool());
            element.Values.Add("Host", _familyHelper.GetFamilyHost(family));
            // MaterialForModelBehaviour and AlwaysVertical use null-conditional access, so they
            // hold null when the family has no such parameter.
            element.Values.Add("MaterialForModelBehaviour", family.FindParameter(ParameterTypeId.FamilyStructMaterialType)?.AsValueString());
            element.Values.Add("IsCurtainPanelFamily", family.IsCurtainPanelFamily);
            element.Values.Add("AlwaysVertical", family.FindParameter(ParameterTypeId.FamilyAlwaysVertical)?.IntToBool()); 
            element.Values.Add("ShowSpatialElementCalculationPoint",family.ShowSpatialElementCalculationPoint);
            
            // Shared parameters are added after the fixed values, once per family.
            _parameterHelper.AddSharedParametersFromRevitElementToElement(family, element);
            result.Add(element);
        }
        return result;
    }

    private IEnumerable<Element> GetAllTheFamilies()
    {
        // Unlike the two instance-based paths, this takes every Family element in the document,
        // including ones with no placed instance.
        var families = new FilteredElementCollector(_documentProvider.ActiveRevitDocument)
            .OfClass(typeof(Family)).ToElements().Cast<Family>();
        return CreateListOfFamilyElements(families.ToList());
    }

}
