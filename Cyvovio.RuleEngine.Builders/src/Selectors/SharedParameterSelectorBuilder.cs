/*
 * Builds SharedParameterSelector instances from one required setting that holds a shared parameter
 * GUID. The selector receives the console logger and the JSONata engine along with the GUID text.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class SharedParameterSelectorBuilder : ISelectorBuilder
{
    private readonly IJsonataEngine _jsonataEngine;

    public SharedParameterSelectorBuilder(IJsonataEngine jsonataEngine)
    {
        _jsonataEngine = jsonataEngine;
    }
    
    /// <summary>
    /// Rebuilt on every read, so each caller gets a separate instance with its single GUID field.
    /// </summary>
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Shared parameter",
            Value = "sharedParameterSelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Shared parameter GUID",
                    Name = "guid",
                    Type = FieldType.Text,
                    Required = true
                }
            }
        };

    public bool CanBuild(RuleTypedValue config)
    {
        return config.Type.IsEqualIgnoreCase("sharedParameterSelector");
    }


    /// <summary>
    /// The GUID stays a string: it is neither parsed nor checked here, and no fallback is applied
    /// when it is absent.
    /// </summary>
    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        return new SharedParameterSelector(consoleLogger, _jsonataEngine)
        {
            Guid = config.GetPropertyValue<string>("Guid")
        };
    }
}
