/*
 * Turns a select-on-ID config into a SelectOnIdSelector, copying its "ItemQuery" and
 * "ContextQuery" values as they are and handing on the shared JSONata engine and the caller's
 * console logger. CanBuild checks only the config's Type; Build reads the two properties without
 * checking it, and ConfigType describes both fields for an editor.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Builders.Selectors;

/// <summary>
/// Builds a selector from two queries, one for the item and one for the context.
/// </summary>
public class SelectOnIdSelectorBuilder : ISelectorBuilder
{
    /// <summary>
    /// Injected once; the same engine instance is handed to every selector this builder creates.
    /// </summary>
    private readonly IJsonataEngine _jsonataEngine;

    public SelectOnIdSelectorBuilder(IJsonataEngine jsonataEngine)
    {
        _jsonataEngine = jsonataEngine;
    }
    
    /// <summary>
    /// Returns a fresh description on each read, listing both queries as required text fields.
    /// </summary>
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Select on ID",
            Value = "selectOnIdSelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Item Query",
                    Name = "itemQuery",
                    Type = FieldType.Text,
                    Required = true
                },
                new()
                {
                    Label = "Context Query",
                    Name = "contextQuery",
                    Type = FieldType.Text,
                    Required = true
                }
            }
        };

    public bool CanBuild(RuleTypedValue config)
    {
        // Compared in any casing, so "SelectOnIdSelector" matches the declared
        // "selectOnIdSelector" value too.
        return config.Type.IsEqualIgnoreCase("selectOnIdSelector");
    }


    /// <summary>
    /// Both queries are passed unchanged and are null when their property is absent.
    /// </summary>
    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        return new SelectOnIdSelector(consoleLogger, _jsonataEngine)
        {
            ContextQuery = config.GetPropertyValue<string>("ContextQuery"),
            ItemQuery = config.GetPropertyValue<string>("ItemQuery")
        };
    }
}
