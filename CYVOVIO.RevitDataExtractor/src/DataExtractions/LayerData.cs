/*
 * Data holders that are serialized with Newtonsoft.Json: one describes a single layer and one
 * summarises a solid. Their measured quantities, Thickness and Area, are held as CyvovioUnit
 * values.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using MoreLinq;
using Newtonsoft.Json;
using CYVOVIO.RevitDataExtractor.DataExtractions;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;


public class LayerData
{
    public string Function { get; set; }
    
    public long? MaterialId { get; set; }

    public bool IsCore { get; set; }
    
    public int Index { get; set; }
    
    public CyvovioUnit Thickness { get; set; }
}

public class SolidInfo
{
    /// <summary>
    /// The list has only a getter and starts empty, so callers add detail levels to it instead of
    /// replacing it.
    /// </summary>
    public List<string> ViewDetailLevels { get; } = new List<string>();
    
    /// <summary>
    /// JsonIgnore keeps Hash out of the serialized output, so its value exists only in memory.
    /// </summary>
    [JsonIgnore]
    public int Hash { get; set; }

    public int NumberOfFaces { get; set; }
    
    public CyvovioUnit Area { get; set; }
    
    public string GraphicsStyle { get; set; }
    
    public long? GraphicsStyleId { get; set; }
    
    public bool AllFacesHaveMaterial { get; set; }
    
    public long? GraphicsStyleCategoryId { get; set; }
}
