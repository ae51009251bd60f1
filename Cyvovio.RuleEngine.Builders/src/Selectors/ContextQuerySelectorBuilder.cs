/*
 * Builds ContextQuerySelector instances that evaluate a single JSONata query, and advertises that
 * query as a required field of Jsonata type.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class ContextQuerySelectorBuilder : ISelectorBuilder
{
    private readonly IJsonataEngine _jsonataEngine;
    public ContextQuerySelectorBuilder(IJsonataEngine jsonataEngine)
    {
        _jsonataEngine = jsonataEngine;
    }
    /// <summary>
    /// Rebuilt on every access, so each caller gets its own field list.
    /// </summary>
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Context Query",
            Value = "contextQuerySelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Query",
                    Name = "query",
                    Type = FieldType.Jsonata,
                    Required = true
                }
            }
        };

    public bool CanBuild(RuleTypedValue config)
    {
        return config.Type.IsEqualIgnoreCase("contextQuerySelector");
    }


    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        // Reads the property directly from Properties, taking the first whose name matches
        // "Query". When no such property exists, the null result becomes an empty query.
        var query = config.Properties.Find(x => x.Name.IsEqualIgnoreCase("Query"))?.Value;

        return new ContextQuerySelector(consoleLogger, _jsonataEngine)
        {
            Query = query ?? ""
        };
    }
}
