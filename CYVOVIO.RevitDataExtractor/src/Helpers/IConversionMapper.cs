using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers;
/// <summary>
/// Maps Revit parameter values and specs into this tool's unit system; every method is keyed on the
/// parameter definition rather than the value alone.
/// </summary>
public interface IConversionMapper
{
    /// <summary>
    /// Converts a value to a CYVOVIO internal unit, the metric unit of its spec.
    /// For instance, converts Revit's internal unit of feet
    /// to meters.
    /// </summary>
    /// <param name="definition">
    /// Source parameter definition in Revit.
    /// </param>
    /// <param name="value">
    /// Source value in Revit's internal unit.
    /// </param>
    /// <returns>
    /// Value in CYVOVIO's internal unit.
    /// </returns>
    double ConvertToCyvovioInternalUnit(Definition definition, double value);

    /// <summary>
    /// Converts a value to a CYVOVIO unit object with unit and
    /// value and info.
    /// </summary>
    /// <param name="definition">
    /// Source parameter definition in Revit.
    /// </param>
    /// <param name="value">
    /// Source value in Revit's internal unit.
    /// </param>
    /// <returns>
    /// <see cref="CyvovioUnit"/> object containing the following info:
    ///     <list type="bullet">
    ///         <item><see cref="CyvovioUnit.Spec"/></item>
    ///         <item><see cref="CyvovioUnit.Value"/></item>
    ///     </list>
    /// </returns>
    CyvovioUnit ConvertToCyvovioUnit(Definition definition, double value);

    /// <summary>
    /// Maps Revit spec to CYVOVIO spec.
    /// </summary>
    /// <param name="definition">
    /// Source parameter definition from Revit.
    /// </param>
    /// <returns>
    /// CYVOVIO spec as a string.
    /// </returns>
    string ConvertRevitSpecToCyvovioSpec(Definition definition);
}
