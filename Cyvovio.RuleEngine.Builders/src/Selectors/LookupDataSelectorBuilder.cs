/*
 * Builds LookupDataSelector instances that run a query against a lookup table served by the
 * injected lookup data provider. The lookupTable setting may carry a language prefix separated by
 * a colon, which Build splits into a LookUpLanguage value and a table name.
 */
using System.Collections.Generic;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Extensions;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Providers;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Json;

namespace Cyvovio.RuleEngine.Builders.Selectors;

public class LookupDataSelectorBuilder : ISelectorBuilder
{
    private readonly ILookupDataProvider _lookupDataProvider;
    private readonly IJsonataEngine _jsonataEngine;
    /// <summary>
    /// Indexes into the colon-split lookupTable value: the language comes first and the table name
    /// second.
    /// </summary>
    private static int _languagePart = 0;
    private static int _tableNamePart = 1;

    public LookupDataSelectorBuilder(ILookupDataProvider lookupDataProvider, IJsonataEngine jsonataEngine)
    {
        _lookupDataProvider = lookupDataProvider;
        _jsonataEngine = jsonataEngine;
    }
    
    public RuleConfigType ConfigType =>
        new()
        {
            Label = "Lookup data",
            Value = "lookupDataSelector",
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
                },
                new()
                {
                    Label = "Lookup table",
                    Name = "lookupTable",
                    Type = FieldType.Text,
                    Required = true
                }
            }
        };

    public bool CanBuild(RuleTypedValue config)
    {
        return config.Type.IsEqualIgnoreCase("lookupDataSelector");
    }


    public Selector Build(RuleTypedValue config, ICyvovioRuleConsoleLogger consoleLogger)
    {
        var lookupTable = config.GetPropertyValue<string>("LookupTable");
        var lookupParts = lookupTable?.Split(':');
        var language = LookUpLanguage.Undefined;
        string tableName;
        
        // Only exactly two parts are treated as language and table. "Rooms" stays Undefined with
        // table "Rooms". "a:b:c" splits into three parts, so the whole string becomes the table
        // name and the language stays Undefined.
        if (lookupParts?.Length == 2)
        {
            // Enum.Parse throws ArgumentException when the prefix is neither a LookUpLanguage
            // member name nor a number.
            language = (LookUpLanguage)Enum.Parse(typeof(LookUpLanguage), lookupParts[_languagePart] ?? "Undefined");
            tableName = lookupParts[_tableNamePart];
        }
        else
        {
            tableName = lookupTable ?? "";
        }
        
        var query = config.GetPropertyValue<string>("Query");
        
        return new LookupDataSelector(_lookupDataProvider, consoleLogger, _jsonataEngine)
        {
            Language = language,
            LookupTable = tableName ?? "",
            Query = query ?? ""
        };
    }
}
