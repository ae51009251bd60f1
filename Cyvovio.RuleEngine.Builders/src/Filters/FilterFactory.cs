using Cyvovio.Core;
using Cyvovio.Json;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Filters;
using Serilog;

namespace Cyvovio.RuleEngine.Builders.Filters;

/// <summary>
/// Builds the filter that picks the elements a rule checks: "queryFilter" (a JSONata query on the
/// model data) or "assemblyCodeFilter" (elements whose assembly code matches a pattern, "*" for any
/// character).
/// </summary>
public class FilterFactory : IFilterFactory
{
    private readonly ICyvovioRuleConsoleLogger _consoleLogger;
    private readonly IJsonataEngine _jsonataEngine;

    public FilterFactory(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine)
    {
        _consoleLogger = consoleLogger;
        _jsonataEngine = jsonataEngine;
    }

    /// <summary>
    /// Returns null for a null config and, after logging, for an unknown type.
    /// </summary>
    public IFilter Build(RuleTypedValue config)
    {
        if (config == null) return null;

        if (config.Type.IsEqualIgnoreCase("queryFilter"))
        {
            return new QueryFilter(_consoleLogger, _jsonataEngine) { Query = config.GetPropertyValue<string>("Query") };
        }

        if (config.Type.IsEqualIgnoreCase("assemblyCodeFilter"))
        {
            return new AssemblyCodeFilter(_consoleLogger, _jsonataEngine) { AssemblyCode = config.GetPropertyValue<string>("AssemblyCode") };
        }

        Log.Error("No builder found for Filter type: {ConfigType}", config.Type);
        _consoleLogger.Error($"No builder found for Filter type: {config.Type}");
        return null;
    }
}
