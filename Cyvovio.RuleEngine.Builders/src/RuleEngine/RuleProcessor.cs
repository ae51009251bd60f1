using System.Collections.Generic;
using Cyvovio.RuleEngine.Builders.MetaData;
using Cyvovio.Json;
using Jsonata.Net.Native.Json;
using Serilog;

namespace Cyvovio.RuleEngine;

/// <summary>
/// Runs a rule over model data (a list of element records with id, type, name, values and parent):
/// the rule's filter picks the elements, its validation checks each one with the whole data as
/// context, and the metadata of each failing element is filled.
/// </summary>
public class RuleProcessor : IRuleProcessor
{
    /// <summary>
    /// The company and project the model belongs to, handed to the selectors (project data) in
    /// the rule context.
    /// </summary>
    public string CompanyId { get; set; }
    public string ProjectId { get; set; }

    /// <summary>
    /// A rule without filter or validation (its config could not be built) is logged and gives a
    /// result without elements.
    /// </summary>
    public RuleResult Process(Rule rule, JToken data)
    {
        var consoleLogger = rule.ConsoleLogger;
        var result = new RuleResult
        {
            RuleId = rule.Id,
            RuleName = rule.Name,
            Description = rule.Description,
            HelpUrl = rule.HelpUrl,
            Tags = rule.Tags,
            AnalyseType = rule.AnalyseType,
            RuleImpact = rule.RuleImpact,
            Priority = rule.Priority,
            TimeToSolve = rule.TimeToSolve
        };

        consoleLogger?.Information($"Process rule '{rule.Name}'");
        if (rule.Filter == null || rule.Validation == null)
        {
            consoleLogger?.Error($"Rule '{rule.Name}' has no filter or no validation and is skipped.");
            Log.Error("Rule {RuleName} ({RuleId}) has no filter or no validation and is skipped", rule.Name, rule.Id);
            return result;
        }

        var context = new RuleContext { RootData = data, CompanyId = CompanyId, ProjectId = ProjectId };
        var elements = rule.Filter.Execute(data);
        consoleLogger?.Information($"Filter found {elements.Count} elements");

        foreach (var element in elements.ChildrenTokens)
        {
            var validationResult = rule.Validation.Validate(element, context);
            var elementResult = new RuleElementResult
            {
                ElementId = GetField(element, "id"),
                Name = GetField(element, "name"),
                Type = GetField(element, "type"),
                Success = validationResult.Success,
                ValidationResult = validationResult
            };

            if (!validationResult.Success)
            {
                result.ErrorCount++;
                foreach (var metaData in rule.MetaData ?? new List<IMetaData>())
                {
                    elementResult.MetaData[metaData.Label] = metaData.Execute(element, context).ValueAsString;
                }
            }

            result.ElementResults.Add(elementResult);
        }

        result.FoundElements = elements.Count;
        consoleLogger?.Information($"Rule '{rule.Name}': {result.ErrorCount} of {result.FoundElements} elements failed");
        return result;
    }

    private static string GetField(JToken element, string name) =>
        element is JObject record && record.Properties.TryGetValue(name, out var value) ? value.GetAsString() : null;
}
