/*
 * Builds StaticListValueSelector instances from a single list setting, which SplitCsv turns into
 * values. No JSONata engine is needed.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class StaticListValueSelectorBuilder : ISelectorBuilder
{
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Static list",
            Value = "staticListValueSelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Values",
                    Name = "list",
                    Type = FieldType.Array,
                    Required = true
                }
            }
        };

    public bool CanBuild(RuleTypedValue config)
    {
        return config.Type.IsEqualIgnoreCase("staticListValueSelector");
    }


    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        // The property is found by the name "list" through Properties.Find. SplitCsv splits its
        // raw string value before the resulting values reach the selector through its constructor.
        var listRaw = config.Properties.Find(x => x.Name.IsEqualIgnoreCase("list")).Value;
        var list = listRaw.SplitCsv();
        return new StaticListValueSelector(list, consoleLogger);
    }
}
