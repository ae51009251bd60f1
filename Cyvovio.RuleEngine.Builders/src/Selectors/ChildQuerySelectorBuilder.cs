/*
 * Builds ChildQuerySelector instances from typed rule config and describes the form fields such a
 * selector needs: an optional distinct flag and a required query. A selector factory calls
 * CanBuild to choose this builder and then calls Build.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class ChildQuerySelectorBuilder : ISelectorBuilder
{
    private readonly IJsonataEngine _jsonataEngine;

    public ChildQuerySelectorBuilder(IJsonataEngine jsonataEngine)
    {
        _jsonataEngine = jsonataEngine;
    }

    /// <summary>
    /// A new RuleConfigType is created on every read, so callers may change the result without
    /// affecting later reads.
    /// </summary>
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Child query",
            Value = "childQuerySelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Distinct",
                    Name = "distinct",
                    Type = FieldType.Bool,
                    Required = false
                },
                new()
                {
                    Label = "Query",
                    Name = "query",
                    Type = FieldType.Text,
                    Required = true
                }
            }
        };

    public bool CanBuild(RuleTypedValue config)
    {
        return config.Type.IsEqualIgnoreCase("childQuerySelector");
    }

    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        var query = config.GetPropertyValue<string>("query");
        var distinct = config.GetPropertyValue<string>("distinct");
        bool distinctList = false;

        // The flag arrives as a string. Null or empty leaves it false, while bool.Parse accepts
        // "true" or "False" in any case and throws FormatException on anything else, such as
        // "yes".
        if (!string.IsNullOrEmpty(distinct))
        {
            distinctList = bool.Parse(distinct);
        }
        

        return new ChildQuerySelector(consoleLogger, _jsonataEngine)
        {
            DistinctList = distinctList,
            Query = query
        };
    }
}
