/*
 * Builds ProjectDataSelector instances that query project data through the injected
 * IProjectDataDataProvider, passing both the provider and the JSONata engine into each selector it
 * creates.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Providers;
using Cyvovio.RuleEngine.Selectors;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class ProjectDataSelectorBuilder : ISelectorBuilder
{
    private readonly IProjectDataDataProvider _projectDataDataProvider;
    private readonly IJsonataEngine _jsonataEngine;

    public ProjectDataSelectorBuilder(IProjectDataDataProvider projectDataDataProvider, IJsonataEngine jsonataEngine)
    {
        _projectDataDataProvider = projectDataDataProvider;
        _jsonataEngine = jsonataEngine;
    }
    
    /// <summary>
    /// Advertises a distinct flag and a query. The value "ProjectDataSelector" is the type string
    /// that CanBuild matches.
    /// </summary>
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Project data",
            Value = "ProjectDataSelector",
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
        return config.Type.IsEqualIgnoreCase("ProjectDataSelector");
    }


    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        // The query is passed on without a fallback, so whatever GetPropertyValue returns for a
        // missing property reaches the selector unchanged.
        var query = config.GetPropertyValue<string>("Query");
        
        return new ProjectDataSelector(_projectDataDataProvider, consoleLogger, _jsonataEngine)
        {
            Query = query,
        };
    }
}
