/*
 * Builds PartSelector instances from a query, a part index and a separator. It advertises these
 * three settings as required form fields, with the separator pre-filled as an underscore.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class PartSelectorBuilder : ISelectorBuilder
{
    private readonly IJsonataEngine _jsonataEngine;

    public PartSelectorBuilder(IJsonataEngine jsonataEngine)
    {
        _jsonataEngine = jsonataEngine;
    }
    
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Part",
            Value = "partSelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Query",
                    Name = "query",
                    Type = FieldType.Text,
                    Required = true
                },
                new()
                {
                    Label = "Part to check",
                    Name = "partToCheck",
                    Type = FieldType.Number,
                    Required = true
                },
                new()
                {
                    Label = "Separator",
                    Name = "separator",
                    Type = FieldType.Text,
                    Value = "_",
                    Required = true
                }
            }
        };

    /// <summary>
    /// CanBuild compares against "PartSelector" while ConfigType.Value is "partSelector". The two
    /// differ only in case, so matching depends on the comparison ignoring case.
    /// </summary>
    public bool CanBuild(RuleTypedValue config)
    {
        return config.Type.IsEqualIgnoreCase("PartSelector");
    }


    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        var query = config.GetPropertyValue<string>("Query");

        var partToCheck = 0;
        // The part index arrives as a string: absent means 0, "2" becomes 2, and int.Parse throws
        // FormatException on non-numeric text such as "two".
        var partToCheckValue = config.GetPropertyValue<string>("PartToCheck");
        if (partToCheckValue != null) partToCheck = int.Parse(partToCheckValue);
            
        // An absent separator falls back to "_", the same default the form offers.
        var separator = config.GetPropertyValue<string>("Separator");

        return new PartSelector(consoleLogger, _jsonataEngine)
        {
            PartToCheck = partToCheck,
            Query = query ?? "",
            Separator = separator ?? "_",
        };
    }
}
