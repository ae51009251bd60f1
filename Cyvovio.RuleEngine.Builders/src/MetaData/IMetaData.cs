using Cyvovio.Json;
using Cyvovio.RuleEngine;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Builders.MetaData;

/// <summary>
/// A labelled value reported with each element that fails a rule.
/// </summary>
public interface IMetaData
{
    string Label { get; set; }

    ValueToken Execute(JToken item, RuleContext context);
}
