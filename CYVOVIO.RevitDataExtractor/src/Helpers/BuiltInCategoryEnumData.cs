namespace CYVOVIO.RevitDataExtractor.Helpers;

/// <summary>
/// Serializable description of one category, with nullable ids so absent values stay
/// distinguishable from zero.
/// </summary>
public class BuiltInCategoryEnumData {
  /// <summary>
  /// The built-in category id
  /// </summary>
  public long? Id { get; set; }
  /// <summary>
  /// The built-in category name
  /// </summary>
  public string Label { get; set; }
  /// <summary>
  /// The category name
  /// </summary>
  public string Name { get; set; }
  /// <summary>
  /// "Model", "Annotation" or "AnalyticalModel"
  /// </summary>
  public string Type { get; set; }
  /// <summary>
  /// Optional id of the material of the category
  /// </summary>
  public long? MaterialId { get; set; }
  /// <summary>
  /// Disciplines
  /// </summary>
  public int[] Disciplines { get; set; }
}
