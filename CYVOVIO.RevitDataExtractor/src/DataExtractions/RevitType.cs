/*
 * Lists the kinds of Revit object that extracted records are tagged with. The attribute on the
 * enum makes Newtonsoft.Json write and read members as names rather than numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

/// <summary>
/// StringEnumConverter uses the member name, or an EnumMember value, and ignores the Description
/// attributes here, so renaming a member changes the JSON text.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum RevitType
{
    /// <summary>
    /// Zero is the default of an unset RevitType field, so a record never given a kind serializes
    /// as Unknown.
    /// </summary>
    [Description("Unknown")]
    Unknown = 0,

    [Description("Family")]
    Family,

    [Description("FamilySymbol")]
    FamilySymbol,

    [Description("FamilyInstance")]
    FamilyInstance,

    [Description("Parameter")]
    Parameter,

    [Description("Material")]
    Material,

    [Description("Level")]
    Level,

    [Description("CadFile")]
    CadFile,

    [Description("BasePoints")]
    BasePoints,

    [Description("SurveyPoints")]
    SurveyPoints,

    [Description("LinkType")]
    LinkType,

    [Description("LinkInstance")]
    LinkInstance,

    [Description("ProjectSurveyPoint")]
    ProjectSurveyPoint,

    [Description("ProjectBasePoint")]
    ProjectBasePoint,

    [Description("MechanicalSystem")]
    MechanicalSystem,

    [Description("ElectricalSystem")]
    ElectricalSystem,

    [Description("PipingSystem")]
    PipingSystem,

    [Description("Room")]
    Room,

    [Description("Space")]
    Space,

    [Description("View3D")]
    View3D,

    [Description("Workset")]
    Workset,

    [Description("Grid")]
    Grid,

    [Description("ViewSheet")]
    ViewSheet,

    [Description("ProjectInfo")]
    ProjectInfo,
    
    [Description("View")]
    View,

    [Description("ParameterData")]
    ParameterData,

    [Description("InternalElementData")]
    InternalElementData,

    [Description("MechanicalSystemType")]
    MechanicalSystemType,

    [Description("Part")]
    Part,

    [Description("Category")]
    Category,

    [Description("SubCategory")]
    SubCategory,

    [Description("Discipline")]
    Discipline,

    [Description("GroupType")]
    GroupType,

    [Description("GroupInstance")]
    GroupInstance,

    [Description("Area")]
    Area,

    /// <summary>
    /// Members after Unknown are numbered implicitly in declaration order. Adding a member anywhere
    /// but the end shifts the numeric value of each later one.
    /// </summary>
    [Description("PipingSystemType")]
    PipingSystemType

}
