/*
 * Picks the first registered ISelectorBuilder whose CanBuild accepts a config and lets it build
 * the Selector. It also lists every builder's config type, sorted by label.
 */
using System.Collections.Generic;
using System.Linq;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Serilog;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class SelectorFactory : ISelectorFactory
{
    private readonly ICyvovioRuleConsoleLogger _consoleLogger;
    private readonly IEnumerable<ISelectorBuilder> _selectorBuilders;

    public SelectorFactory(ICyvovioRuleConsoleLogger consoleLogger, IEnumerable<ISelectorBuilder> selectorBuilders)
    {
        _consoleLogger = consoleLogger;
        _selectorBuilders = selectorBuilders;
    }
    
    public Selector Build(RuleTypedValue config)
    {
        // Builders are tried in the order the enumerable yields them, so if two accept the same
        // type, the earlier one wins.
        foreach (var selectorBuilder in _selectorBuilders)
        {
            if (selectorBuilder.CanBuild(config))
            {
                return selectorBuilder.Build(config, _consoleLogger);
            }
        }

        // With no match, the error goes to both Serilog and the rule console, and the caller
        // receives null.
        Log.Error("No builder found for Selector type: {ConfigType}", config.Type);
        _consoleLogger.Error($"No builder found for Selector type: {config.Type}");
        return null;
    }

    public IEnumerable<RuleConfigType> GetConfigTypes()
    {
        return _selectorBuilders.Select(x => x.ConfigType).OrderBy(x => x.Label).ToList();
    }
}
