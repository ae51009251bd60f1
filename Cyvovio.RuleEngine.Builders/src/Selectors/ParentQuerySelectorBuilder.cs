/*
 * Builds ParentQuerySelector instances from a parent type and a query, and describes both as
 * required text fields for the rule configuration form.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class ParentQuerySelectorBuilder : ISelectorBuilder
{
    private readonly IJsonataEngine _jsonataEngine;

    public ParentQuerySelectorBuilder(IJsonataEngine jsonataEngine)
    {
        _jsonataEngine = jsonataEngine;
    }
    /// <summary>
    /// The advertised type string is "parentSelector", not "parentQuerySelector". CanBuild must
    /// keep matching this value, or configs produced from this form will find no builder.
    /// </summary>
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Parent",
            Value = "parentSelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Parent type",
                    Name = "parentType",
                    Type = FieldType.Text,
                    Required = true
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
        return config.Type.IsEqualIgnoreCase("parentSelector");
    }


    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        // Both settings fall back to empty strings when absent, so the selector never receives
        // null for Type or Query.
        var parentType = config.GetPropertyValue<string>("ParentType");
        var query = config.GetPropertyValue<string>("Query");

        return new ParentQuerySelector(consoleLogger, _jsonataEngine)
        {
            Type = parentType ?? "",
            Query = query ?? ""
        };
    }
}
