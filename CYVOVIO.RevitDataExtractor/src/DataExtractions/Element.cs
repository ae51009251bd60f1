/*
 * Holds extracted element data for JSON output: a base with a nullable id and a type, extended
 * with a name, a string-keyed value map and a reference to a parent element.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class RevitElementBase
{
    public RevitElementBase(long? id, RevitType type)
    {
        Id = id;
        Type = type;
    }

    public long? Id { get; set; }

    /// <summary>
    /// The type is written to JSON as the enum member's name instead of its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public RevitType Type { get; set; }
}

public class Element : RevitElementBase
{
    public Element(long? id, RevitType type, string name)
        : base(id, type)
    {
        Name = name;
    }

    public string Name { get; set; }

    public Dictionary<string, object> Values { get; set; } = [];

    public RevitElementBase Parent { get; set; }
}
