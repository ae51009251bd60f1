/*
 * Builds StaticValueSelector instances that hold one constant, typed by the value property's Type.
 * Bool, int and float strings are parsed, and anything else, including a failed parse, is kept as
 * the original string.
 */
using System.Collections.Generic;
using System.Globalization;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Selectors;
using Serilog;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class StaticValueSelectorBuilder : ISelectorBuilder
{
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Static value",
            Value = "staticValueSelector",
            Fields = new List<RuleField>
            {
                new()
                {
                    Label = "Value",
                    Name = "value",
                    Type = FieldType.Text,
                    Required = false
                }
            }
        };

    public bool CanBuild(RuleTypedValue config)
    {
        return config.Type.IsEqualIgnoreCase("staticValueSelector");
    }


    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        var valueProperty = config.Properties.Find(x => x.Name.IsEqualIgnoreCase("Value"));
        // Without a value property, the selector is still built and holds the text "NO DATA",
        // after the problem is logged to both the rule console and Serilog.
        if (valueProperty == null)
        {
            consoleLogger.Error("No value property found for static value selector");
            Log.Error("No value property found for static value selector {Config}", config.Type);
            return new StaticValueSelector("NO DATA", consoleLogger);
        }
        
        var type = valueProperty.Type;
        // An empty or null type is treated as a plain string, which skips every parse below.
        if (string.IsNullOrEmpty(type))
        {
            type = "string";
        }
        
        var value = valueProperty.Value;
        // A failed parse only logs and falls through. Because the later checks compare against the
        // same type, it ends at the string case: type "int" with value "12a" logs an error and
        // yields the string "12a".
        if (type.IsEqualIgnoreCase("bool"))
        {
            // bool.TryParse accepts "true" or "false" in any case, so "TRUE" becomes true.
            if (bool.TryParse(value, out var boolValue))
            {
                return new StaticValueSelector(boolValue, consoleLogger);
            }

            consoleLogger.Error("Tried to parse `" + value + "` as a bool but failed.");
        }
        
        if (type.IsEqualIgnoreCase("int"))
        {
            if (int.TryParse(value, out var intValue))
            {
                return new StaticValueSelector(intValue, consoleLogger);
            }

            consoleLogger.Error("Tried to parse `" + value + "` as a integer but failed.");
        }
        
        // Stored values are written with a dot as decimal separator, so they are read with the
        // invariant culture on every machine.
        if (type.IsEqualIgnoreCase("float"))
        {
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var floatValue))
            {
                return new StaticValueSelector(floatValue, consoleLogger);
            }

            consoleLogger.Error("Tried to parse `" + value + "` as a float but failed.");
        }

        return new StaticValueSelector(value, consoleLogger);
    }
}
