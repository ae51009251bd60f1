using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine;

public interface IRuleProcessor
{
    /// <summary>
    /// The company and project the model belongs to, handed to the selectors (project data).
    /// </summary>
    string CompanyId { get; set; }
    string ProjectId { get; set; }

    /// <summary>
    /// Checks the elements of <paramref name="data"/> that the rule's filter picks.
    /// </summary>
    RuleResult Process(Rule rule, JToken data);
}
