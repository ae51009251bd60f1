/*
 * Declares the parameter-reading operations used on Revit elements. These cover fetching
 * parameters, converting values to CyvovioUnit, and collecting shared-parameter data per element
 * and per document.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.DataExtractions;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public interface IParameterHelper
{
    IEnumerable<ElementSharedParametersInfo> GetAllElementsWithSharedParameters(Document document);

    Parameter? GetParameter(BuiltInParameter param, Autodesk.Revit.DB.Element element);

    /// <summary>
    /// The two overloads find the parameter either by BuiltInParameter or by ForgeTypeId; both
    /// return a nullable unit.
    /// </summary>
    CyvovioUnit? GetAsCyvovioUnit(BuiltInParameter param, Autodesk.Revit.DB.Element element);

    CyvovioUnit? GetAsCyvovioUnit(ForgeTypeId forgeTypeId, Autodesk.Revit.DB.Element element);

    string GetValueFromSharedParam(Parameter p);

    SharedParameterInfo GetAllSharedParamsInformation(SharedParameterElement sharedParameterElement, BindingMap parameterBindings, Document document);

    ParameterValue GetParameterValue(Parameter parameter);

    /// <summary>
    /// Writes into the passed extraction element instead of returning a result.
    /// </summary>
    void AddSharedParametersFromRevitElementToElement(
        Autodesk.Revit.DB.Element revitElement,
        DataExtractions.Element element);

    ParameterInfo GetParamsInformation(ParameterElement parameterElement);

    DefinitionInfo GetDefinitionInformation(Definition definition);

    List<ParameterValue> GetOrderedParameters(Autodesk.Revit.DB.Element element);
}
