/*
 * Extension helpers that turn Revit categories into export data. A shared multicategory filter
 * selects elements from a fixed set of built-in categories. GetLabel names a category's enum
 * member. BuiltInCategoryData combines the category's id, enum label, name, type and material id
 * with discipline codes looked up from the injected provider by that label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public static class CategoryExtensions {
  
  /// <summary>
  /// Static and shared by all callers; an element passes when its category is any one of the listed
  /// entries.
  /// </summary>
  public static readonly ElementMulticategoryFilter UsedBuiltInCategoriesFilter = new(new List<BuiltInCategory> {
      BuiltInCategory.OST_CableTray,
      BuiltInCategory.OST_Ceilings,
      BuiltInCategory.OST_Conduit,
      BuiltInCategory.OST_CurtaSystem,
      BuiltInCategory.OST_DuctCurves,
      (BuiltInCategory)(-2001390),
      BuiltInCategory.OST_FlexDuctCurves,
      BuiltInCategory.OST_FlexPipeCurves,
      BuiltInCategory.OST_Floors,
      BuiltInCategory.OST_StructuralFoundation,
      (BuiltInCategory)(-2001391),
      (BuiltInCategory)(-2000947),
      BuiltInCategory.OST_DuctSystem,
      BuiltInCategory.OST_CurtainWallPanels,
      BuiltInCategory.OST_PipeCurves,
      BuiltInCategory.OST_PipingSystem,
      BuiltInCategory.OST_StairsRailing,
      BuiltInCategory.OST_Roofs,
      BuiltInCategory.OST_Ramps,
      (BuiltInCategory)(-2001392),
      (BuiltInCategory)(-2000920),
      (BuiltInCategory)(-2000919),
      BuiltInCategory.OST_Stairs,
      (BuiltInCategory)(-2000946),
      BuiltInCategory.OST_Walls,
      BuiltInCategory.OST_StructuralFoundation,
      BuiltInCategory.OST_Wire
    }
  );

  public static string GetLabel(this Category category) {
    // Enum.GetName returns null when the id matches no named BuiltInCategory member.
    return Enum.GetName(typeof(BuiltInCategory), Enum.ToObject(typeof(BuiltInCategory), category.Id.Value));
  }
  
  public static BuiltInCategoryEnumData BuiltInCategoryData(this Category category,
    IDisciplineTypeIdProvider disciplineTypeIdProvider
  ) {
    // Either a null category or a null id result makes the method return null instead of data.
    if (category?.Id.GetId() == null) {
      return null;
    }
    
    BuiltInCategory bic = (BuiltInCategory)Enum.ToObject(typeof(BuiltInCategory), category.Id.GetId()!.Value);
    // When the id has no named member, ToString yields its digits, and those digits become both
    // the label and the lookup key.
    string label = bic.ToString();
    
    // The first entry whose name equals the label wins. With no match, Disciplines becomes an
    // empty array, never null.
    CategoryDiscipline categoryDiscipline = disciplineTypeIdProvider.CategoryDisciplines()
      .FirstOrDefault(cd => cd.BuiltInCategoryName == label);

    return new BuiltInCategoryEnumData {
      Id = category.Id.GetId(),
      Label = label, Name =
        category.Name,
      Type = category.CategoryType.ToString(),
      MaterialId = category.Material?.Id.GetId(),
      Disciplines = categoryDiscipline?.Discipline.ToArray() ?? Array.Empty<int>()
    };
  }
}
