using Cyvovio.Json;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Selectors;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Builders.MetaData;

/// <summary>
/// Metadata whose value a selector takes from the element (or the context).
/// </summary>
public class QuerySelectorMetaData : IMetaData
{
    public string Label { get; set; }

    public Selector QuerySelector { get; set; }

    public ValueToken Execute(JToken item, RuleContext context) => QuerySelector.Execute(item, context);
}
