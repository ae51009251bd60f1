/*
 * Categories a drill-down can target. The EnumMember values set the serialized names, so renaming
 * a member leaves its serialized text unchanged.
 */
using Autodesk.Revit.DB;
using VelleVia.Utils;
using VelleVia.ViewModels.RevitContent.DrillDownProviders;
using System.Runtime.Serialization;
using Cyvovio.RuleEngine;
using VelleVia.ViewModels.RevitContent.DrillDownData;

namespace VelleVia.ViewModels.RevitContent;

public enum DrillIntoType
{
    /// <summary>
    /// Unknown is zero, the default for an unset value, and has no EnumMember name.
    /// </summary>
    Unknown = 0,
    
    [EnumMember ( Value = "Families" )]
    Families,
    
    [EnumMember(Value = "FamilySymbols")]
    FamilySymbols,
    
    [EnumMember(Value = "Family Instances")]
    FamilyInstances
}
