using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine;

public interface IRuleProcessor
{
    /// <summary>
    /// Checks the elements of <paramref name="data"/> that the rule's filter picks.
    /// </summary>
    RuleResult Process(Rule rule, JToken data);
}
