/*
 * Builds a Rule from a JSON rule config with factories that hold every builder, runs it over a
 * small model, and checks the error paths. The config is assembled from small string helpers, so
 * each sub-validation fits on one line. Factories wires one JsonataEngine, fake lookup and project
 * data providers and a recording logger into all factories. Config deserializes the JSON, and the
 * tests read the logger's Errors to show that a failed build is logged and returns null rather
 * than throwing.
 */
using Cyvovio.Core;
using Cyvovio.Json;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Builders.Filters;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Builders.Rules;
using Cyvovio.RuleEngine.Builders.Selectors;
using Cyvovio.RuleEngine.Builders.Validations;
using Cyvovio.RuleEngine.Builders.Validators;
using Cyvovio.RuleEngine.Filters;
using Cyvovio.RuleEngine.Providers;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Validators;
using Jsonata.Net.Native.Json;
using Newtonsoft.Json;
using System.Globalization;

namespace Cyvovio.Tests.Builders;

/// <summary>
/// A rule config as the web service sends it, built into a Rule by the factories with every builder
/// registered, and run by the RuleProcessor over a small model shaped as the extractor writes it.
/// </summary>
public class BuildersTests
{
    /// <summary>
    /// Walls 10 and 11 are the only elements the processor test expects to pass the 21.* filter,
    /// since FoundElements is 2. Wall 10 has every value the checks ask for. Wall 11 has no
    /// fireRating and no p_abc-1 shared parameter, and a width of 0.1. The door and window point
    /// back to the walls through parent and hostId, and the window's 21-40 code is the one that
    /// must not be matched.
    /// </summary>
    private const string Model = """
    [
      { "id": 1, "type": "Level", "name": "Level 1", "values": { "elevation": 0 }, "parent": null },
      { "id": 10, "type": "Wall", "name": "W_EXT_01", "parent": { "id": 1 }, "values": { "assemblyCode": "21.10", "fireRating": "EI60",
        "width": 0.3, "isStructural": true, "kind": "EXT", "discipline": "A", "projectCode": "P01", "p_abc-1": { "value": "A1" } } },
      { "id": 11, "type": "Wall", "name": "W_INT_02", "parent": { "id": 1 }, "values": { "assemblyCode": "21.22",
        "width": 0.1, "isStructural": false, "kind": "INT", "discipline": "A", "projectCode": "P01" } },
      { "id": 20, "type": "Door", "name": "D_01", "parent": { "id": 10 }, "values": { "assemblyCode": "31.20", "hostId": 10 } },
      { "id": 21, "type": "Window", "name": "WI_01", "parent": { "id": 11 }, "values": { "assemblyCode": "21-40", "hostId": 11 } }
    ]
    """;

    // Selector, validator, static value and validation configs, as the rule editor stores them.
    private static string Selector(string type, params string[] properties) =>
        $$"""{ "type": "{{type}}", "properties": [ {{string.Join(", ", properties.Select(Property))}} ] }""";
    /// <summary>
    /// Splits on the first '=' only, so a value that itself holds '=' is kept whole:
    /// "query=$count($[values.hostId = {{id}}])" gives the name "query" and the full expression as
    /// the value. The value is inserted without escaping, so every value passed here avoids double
    /// quotes.
    /// </summary>
    private static string Property(string nameAndValue) =>
        $$"""{ "name": "{{nameAndValue.Split('=', 2)[0]}}", "value": "{{nameAndValue.Split('=', 2)[1]}}" }""";
    /// <summary>
    /// Shorthand for a querySelector whose only property is the query.
    /// </summary>
    private static string Q(string query) => Selector("querySelector", "query=" + query);
    /// <summary>
    /// The type goes on the property itself: S("float", "0.2") gives type "float" and value "0.2".
    /// S("", "") is used where the validator, such as propertyShouldExist or null, has no expected
    /// value to compare.
    /// </summary>
    private static string S(string type, string value) => $$"""{ "type": "staticValueSelector", "properties": [ { "name": "value", "type": "{{type}}", "value": "{{value}}" } ] }""";
    /// <summary>
    /// The property type is the text before the first ':' and the value is the whole string.
    /// "int:EqualTo" gives type "int", and "propertyShouldExist:True" gives type
    /// "propertyShouldExist". The invalid-operator test builds its configs the same way.
    /// </summary>
    private static string V(string value) => $$"""{ "type": "validator", "properties": [ { "name": "value", "type": "{{value.Split(':')[0]}}", "value": "{{value}}" } ] }""";
    /// <summary>
    /// actual and expected are already JSON objects and go in unquoted. validator is the short
    /// "type:Operator" string, which V wraps.
    /// </summary>
    private static string Check(string name, string actual, string validator, string expected) =>
        $$"""{ "type": "validation", "name": "{{name}}", "properties": [ { "name": "valueToValidate", "value": {{actual}} }, { "name": "validator", "value": {{V(validator)}} }, { "name": "expectedValue", "value": {{expected}} } ] }""";

    /// <summary>
    /// The $$$ raw string makes {{{...}}} the interpolation. {{name}}, {{values.kind}} and {{id}}
    /// therefore stay as literal templates that are filled per element: the error message becomes
    /// "Wall W_INT_02 (INT) ...". partToCheck=1 with separator _ picks "W" from both wall names,
    /// and "NL:Disciplines" is read back as language NL and table Disciplines. The order of
    /// subValidations matters to the tests: index 4 is the nested OR collection and index 9 is the
    /// Discipline check.
    /// </summary>
    private static readonly string RuleConfigJson = $$$"""
    {
      "id": "5b1e7c3a-0d7e-4d0f-9c43-2f6f1b9e8a11", "analysisTypes": [ "Quality" ],
      "details": { "name": "Walls", "description": "Walls are complete", "helpUrl": null, "tags": [ "walls" ], "impact": "High",
        "priority": "Medium", "timeToSolve": 5, "allDisciplines": false, "disciplines": [ "2" ] },
      "filter": { "type": "assemblyCodeFilter", "properties": [ { "name": "assemblyCode", "value": "21.*" } ] },
      "metadata": [ { "label": "Name", "selector": {{{Q("name")}}} },
                    { "label": "Level", "selector": {{{Selector("parentSelector", "parentType=Level", "query=name")}}} } ],
      "validation": { "type": "validationCollection", "name": "Wall checks", "errorMessage": "Wall {{name}} ({{values.kind}}) fails the wall checks",
        "properties": [ { "name": "operator", "value": { "type": "select", "properties": [ { "name": "value", "value": "and" } ] } } ],
        "subValidations": [
          {{{Check("Prefix", Selector("partSelector", "query=name", "partToCheck=1", "separator=_"), "string:IsEqualTo", S("string", "W"))}}},
          {{{Check("Fire rating", Q("values.fireRating"), "propertyShouldExist:True", S("", ""))}}},
          {{{Check("Level elevation", Selector("parentSelector", "parentType=Level", "query=values.elevation"), "int:EqualTo", S("int", "0"))}}},
          {{{Check("Width", Q("values.width"), "float:GreaterThanOrEqualTo", S("float", "0.2"))}}},
          { "type": "validationCollection", "name": "Structural or listed",
            "properties": [ { "name": "operator", "value": { "type": "select", "properties": [ { "name": "value", "value": "or" } ] } } ],
            "subValidations": [ {{{Check("Structural", Q("values.isStructural"), "bool:Is", S("bool", "true"))}}},
                                {{{Check("Kind", Q("values.kind"), "list:IsIn", Selector("staticListValueSelector", "list=EXT, INT"))}}} ] },
          {{{Check("Openings", Selector("childQuerySelector", "query=type", "distinct=true"), "list:IsIn", Selector("staticListValueSelector", "list=Door,Window"))}}},
          {{{Check("On level", Selector("selectOnIdSelector", "itemQuery=parent.id", "contextQuery=.type"), "string:IsEqualTo", S("string", "Level"))}}},
          {{{Check("Hosted", Selector("contextQuerySelector", "query=$count($[values.hostId = {{id}}])"), "int:GreaterThanOrEqualTo", S("int", "1"))}}},
          {{{Check("Shared parameter", Selector("sharedParameterSelector", "guid=abc-1"), "null:ShouldNotBeNull", S("", ""))}}},
          {{{Check("Discipline", Selector("lookupDataSelector", "lookupTable=NL:Disciplines", "query=$[Code='{{values.discipline}}'].Title"), "string:InputContainsExpectedValue", S("string", "archi"))}}},
          {{{Check("Project", Q("values.projectCode"), "string:IsEqualTo", Selector("ProjectDataSelector", "query=code"))}}}
        ] }
    }
    """;

    /// <summary>
    /// Keeps only Error messages, because the tests assert on exactly which errors were logged.
    /// </summary>
    private sealed class RecordingLogger : ICyvovioRuleConsoleLogger
    {
        public List<string> Errors { get; } = new();
        public void Verbose(string message) { }
        public void Information(string message) { }
        public void Warning(string message) { }
        public void Error(string message) => Errors.Add(message);
    }

    /// <summary>
    /// Answers only the Disciplines table in NL; any other table or language gives a failed
    /// response and an empty array. The wall's discipline "A" maps to "Architectuur" while the
    /// expected text is "archi", so the passing wall relies on the contains check ignoring case.
    /// </summary>
    private sealed class LookupData : ILookupDataProvider
    {
        public Task<(ResponseMessage responseMessage, JToken data)> GetLookupDataAsync(string lookupTable, LookUpLanguage language = LookUpLanguage.Default) =>
            Task.FromResult(lookupTable == "Disciplines" && language == LookUpLanguage.NL
                ? (new ResponseMessage(true), JToken.Parse("""[ { "Code": "A", "Title": "Architectuur" }, { "Code": "S", "Title": "Constructie" } ]"""))
                : (new ResponseMessage(false), JToken.Parse("[]")));
    }

    /// <summary>
    /// The first overload succeeds only when the context's ProjectId is "p-1", which the processor
    /// test sets. Its code "P01" matches both walls' projectCode. The second overload hands back
    /// the token it is given.
    /// </summary>
    private sealed class ProjectData : IProjectDataDataProvider
    {
        public Task<(ResponseMessage responseMessage, JToken data)> GetProjectDataAsync(RuleContext context) =>
            Task.FromResult((new ResponseMessage(context.ProjectId == "p-1"), JToken.Parse("""{ "code": "P01" }""")));

        public Task<(ResponseMessage responseMessage, JToken data)> GetProjectDataAsync(JToken projectData) =>
            Task.FromResult((new ResponseMessage(true), projectData));
    }

    /// <summary>
    /// The factories with every builder registered, in the order the program registers them.
    /// </summary>
    private sealed class Factories
    {
        public readonly RecordingLogger Log = new();
        public readonly SelectorFactory Selectors;
        public readonly ValidatorFactory Validators;
        public readonly ValidationFactory Validations;
        public readonly FilterFactory Filters;
        public readonly RuleFactory Rules;

        /// <summary>
        /// One JsonataEngine is shared by every query-based builder. Selectors and Validators are
        /// built first because ValidationBuilder needs them, and Filters and Validations come
        /// before RuleFactory for the same reason.
        /// </summary>
        public Factories()
        {
            var engine = new JsonataEngine();
            Selectors = new SelectorFactory(Log, new ISelectorBuilder[]
            {
                new QuerySelectorBuilder(engine), new ChildQuerySelectorBuilder(engine), new ParentQuerySelectorBuilder(engine),
                new ContextQuerySelectorBuilder(engine), new SelectOnIdSelectorBuilder(engine), new PartSelectorBuilder(engine),
                new SharedParameterSelectorBuilder(engine), new StaticValueSelectorBuilder(), new StaticListValueSelectorBuilder(),
                new LookupDataSelectorBuilder(new LookupData(), engine), new ProjectDataSelectorBuilder(new ProjectData(), engine)
            });
            Validators = new ValidatorFactory(Log, new IValidatorBuilder[]
            {
                new StringValidatorBuilder(), new IntegerValidatorBuilder(), new FloatValidatorBuilder(), new BooleanValidatorBuilder(),
                new InListValidatorBuilder(), new NullValidatorBuilder(), new PropertyShouldExistValidatorBuilder()
            });
            // Logger.None discards the builder's own Serilog output, so only factory errors reach
            // Log. The same ValidationBuilder instance also goes to ValidationCollectionBuilder,
            // so leaves inside nested collections are built the same way.
            var validation = new ValidationBuilder(Selectors, Validators, Serilog.Core.Logger.None);
            Validations = new ValidationFactory(Log, new[] { validation }, new[] { new ValidationCollectionBuilder(new[] { validation }) });
            Filters = new FilterFactory(Log, engine);
            Rules = new RuleFactory(Log, Filters, Validations, new MetaDataFactory(Selectors));
        }
    }

    // Deserialized as RulesProvider does it: each config token flattened and read by Newtonsoft.
    private static RuleConfig Config(string json) => JsonConvert.DeserializeObject<RuleConfig>(JToken.Parse(json).ToFlatString());

    [Fact]
    public void RuleFactoryBuildsRuleWithEveryBuilder()
    {
        // Builds the rule without running it and checks that each config part was turned into the
        // expected builder type.
        var rule = new Factories().Rules.BuildRule(Config(RuleConfigJson));

        Assert.Equal(new Guid("5b1e7c3a-0d7e-4d0f-9c43-2f6f1b9e8a11"), rule.Id);
        // helpUrl is null in the config but comes back as an empty string.
        Assert.Equal(("Walls", "", RuleImpact.High, RulePriority.Medium, 5), (rule.Name, rule.HelpUrl, rule.RuleImpact, rule.Priority, rule.TimeToSolve));
        Assert.False(rule.AllDisciplines);
        Assert.Equal(["2"], rule.Disciplines);
        Assert.Equal("21.*", Assert.IsType<AssemblyCodeFilter>(rule.Filter).AssemblyCode);
        Assert.Equal(["Name", "Level"], rule.MetaData.Select(m => m.Label));

        var collection = Assert.IsType<ValidationCollection>(rule.Validation);
        Assert.Equal(ValidationOperator.AND, collection.Operator);
        // The nested "Structural or listed" collection at index 4 keeps its own "or" operator
        // under the outer "and".
        Assert.Equal(ValidationOperator.OR, Assert.IsType<ValidationCollection>(collection.Validations[4]).Operator);
        // OfType<Validation> skips the nested collection, so the list below has ten entries in
        // config order. The Project check shows that a data selector can also stand on the
        // expected side.
        var parts = collection.Validations.OfType<Validation>().Select(v => $"{v.ValueToValidate.GetType().Name}/{v.Validator.GetType().Name}/{v.ExpectedValue.GetType().Name}");
        Assert.Equal(new[]
        {
            "PartSelector/StringValidator/StaticValueSelector", "QuerySelector/PropertyShouldExistsValidator/StaticValueSelector",
            "ParentQuerySelector/IntegerValidator/StaticValueSelector", "QuerySelector/FloatValidator/StaticValueSelector",
            "ChildQuerySelector/InListValidator/StaticListValueSelector", "SelectOnIdSelector/StringValidator/StaticValueSelector",
            "ContextQuerySelector/IntegerValidator/StaticValueSelector", "SharedParameterSelector/NullValidator/StaticValueSelector",
            "LookupDataSelector/StringValidator/StaticValueSelector", "QuerySelector/StringValidator/ProjectDataSelector"
        }, parts);
        // Index 9 counts the nested collection, so this is the Discipline check.
        var lookup = (LookupDataSelector)((Validation)collection.Validations[9]).ValueToValidate;
        Assert.Equal((LookUpLanguage.NL, "Disciplines"), (lookup.Language, lookup.LookupTable));
    }

    [Fact]
    public void RuleProcessorChecksFilteredElementsAndCountsErrors()
    {
        var factories = new Factories();
        var rule = factories.Rules.BuildRule(Config(RuleConfigJson));

        // ProjectId "p-1" makes the fake project data succeed, so the Project check can compare
        // "P01".
        var result = new RuleProcessor { ProjectId = "p-1" }.Process(rule, JToken.Parse(Model));

        // ErrorCount counts failed elements, not failed checks: wall 11 fails three checks but
        // adds 1.
        Assert.Equal((2, 1, RuleImpact.High, "Walls"), (result.FoundElements, result.ErrorCount, result.RuleImpact, result.RuleName));
        var passed = result.ElementResults[0];
        Assert.Equal(("10", "W_EXT_01", true), (passed.ElementId, passed.Name, passed.Success));
        // The second argument names the failing validation in the assertion message.
        Assert.All(passed.ValidationResult.SubValidationResults.Results, r => Assert.True(r.Success, r.ValidationName));
        // Metadata is filled only for failing elements; compare the failed element below.
        Assert.Empty(passed.MetaData);

        var failed = result.ElementResults[1];
        Assert.Equal(("11", "Wall", false), (failed.ElementId, failed.Type, failed.Success));
        Assert.Equal("Wall W_INT_02 (INT) fails the wall checks", failed.ValidationResult.CustomErrorMessage);
        // Wall 11 still passes the OR group through Kind, because INT is in the list "EXT, INT"
        // even though isStructural is false.
        Assert.Equal(["Fire rating", "Width", "Shared parameter"],
            failed.ValidationResult.SubValidationResults.Results.Where(r => !r.Success).Select(r => r.ValidationName));
        // Level comes from the parentSelector walking to the Level ancestor, element 1.
        Assert.Equal(new Dictionary<string, string> { ["Name"] = "W_INT_02", ["Level"] = "Level 1" }, failed.MetaData);
        // Nothing is logged across the whole build and run, which shows every builder and selector
        // resolved.
        Assert.Empty(factories.Log.Errors);
    }

    [Fact]
    public void FactoriesListConfigTypesSortedByLabel()
    {
        var factories = new Factories();

        // Labels are sorted by label and not by registration order: "Parent" sorts before "Part",
        // and "Child query" before "Context Query".
        Assert.Equal(["Child query", "Context Query", "Lookup data", "Parent", "Part", "Project data", "Query", "Select on ID", "Shared parameter", "Static list", "Static value"],
            factories.Selectors.GetConfigTypes().Select(t => t.Label));
        Assert.Equal(["Boolean", "Float", "Integer", "List", "Null", "Property", "String"], factories.Validators.GetConfigTypes().Select(t => t.Label));
        var validationTypes = factories.Validations.GetConfigTypes().ToList();
        Assert.Equal(["Collection", "Validation"], validationTypes.Select(t => t.Label));
        var validatorField = validationTypes[1].Fields.Single(f => f.Name == "Validator");
        // The Validator field offers one option group per validator builder, 7 in all, in the same
        // sorted order. Options[2] is therefore the Integer group, and its second item is
        // int:LessThan.
        Assert.Equal((FieldType.Autocomplete, 7, "int:LessThan"), (validatorField.Type, validatorField.Options.Count, validatorField.Options[2].Items[1].Value));
    }

    [Theory]
    [InlineData("selector", "No builder found for Selector type: bogus")]
    [InlineData("validation", "No builder found for Validation type: bogus")]
    [InlineData("validator", "No builder found for Validator type: bogus")]
    [InlineData("filter", "No builder found for Filter type: bogus")]
    public void UnknownTypeGivesNullAndLogsError(string kind, string error)
    {
        var factories = new Factories();
        // Both the config type and the validator value prefix are "bogus", so the selector,
        // validator and filter factories all find no builder. The validation factory takes its own
        // config type, which is built separately below.
        var config = new RuleTypedValue { Type = "bogus", Properties = [new RuleProperty { Name = "value", Type = "bogus", Value = "bogus:IsIn" }] };

        object built = kind switch
        {
            "selector" => factories.Selectors.Build(config),
            "validation" => factories.Validations.Build(new RuleValidationItem { Type = "bogus" }),
            "validator" => factories.Validators.Build(config),
            _ => factories.Filters.Build(config)
        };

        Assert.Null(built);
        // Exactly one error is logged and nothing is thrown.
        Assert.Equal([error], factories.Log.Errors);
    }

    [Theory]
    [InlineData("int:Bogus", "EqualTo")]
    [InlineData("float:Bogus", "EqualTo")]
    [InlineData("bool:Bogus", "Is")]
    [InlineData("list:NotIn", "IsIn")]
    [InlineData("null:Bogus", "ShouldNotBeNull")]
    [InlineData("string:Bogus", "IsEqualTo")]
    [InlineData("string:IsEqualTo:x", null)]
    [InlineData("propertyShouldExist", null)]
    public void InvalidValidatorOperatorFallsBackOrGivesNull(string value, string? fallback)
    {
        var factories = new Factories();

        // Type is the text before the first ':', as V does. An unknown operator falls back to the
        // type's default. NotIn is not an accepted list operator, so it falls back to IsIn. An
        // extra ":x" segment or a missing operator gives no validator at all.
        var config = new RuleTypedValue { Properties = [new RuleProperty { Name = "value", Type = value.Split(':')[0], Value = value }] };

        var validator = factories.Validators.Build(config);

        // The validator types differ, so Operator is read by reflection. A null validator leaves
        // @operator null.
        var @operator = validator?.GetType().GetProperty("Operator")!.GetValue(validator);
        // The fallback name is parsed against the validator's own enum type.
        Assert.Equal(fallback is null ? null : Enum.Parse(@operator!.GetType(), fallback), @operator);
        Assert.Single(factories.Log.Errors);
        // The logged error quotes the raw value so it can be traced to the config.
        Assert.Contains(value, factories.Log.Errors[0]);
    }

    [Fact]
    public void FloatValueAndEpsilonWithADotAreReadAlikeUnderACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as the decimal separator, so a culture-dependent parse of "0.2" or
        // "0.05" would not give 0.2 and 0.05.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // The factories are created inside the culture switch so that every parse happens
            // under de-DE.
            var factories = new Factories();
            var value = factories.Selectors.Build(JsonConvert.DeserializeObject<RuleTypedValue>(S("float", "0.2")));
            var validator = (FloatValidator)factories.Validators.Build(new RuleTypedValue
                { Properties = [new RuleProperty { Name = "value", Type = "float", Value = "float:EqualTo" }, new RuleProperty { Name = "epsilon", Value = "0.05" }] });

            // A static value selector needs neither element nor context, so both arguments are
            // null.
            Assert.Equal(0.2, value.Execute(null, null).Value);
            Assert.Equal(0.05f, validator.Epsilon);
        }
        finally
        {
            // CurrentCulture belongs to the thread, so it is restored even when an assertion
            // fails; otherwise it would leak into later tests on the same thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ConfigWithoutDetailsGivesPlaceholderRule()
    {
        // No id, analysisTypes, details or validation is given; only the filter and empty metadata
        // are set.
        var rule = new Factories().Rules.BuildRule(Config($$"""{ "filter": {{Selector("queryFilter", "query=$[type='Door']")}}, "metadata": [] }"""));

        // Missing details give empty and None values, and AllDisciplines defaults to true.
        Assert.Equal((Guid.Empty, "", RuleImpact.None, RulePriority.None, true), (rule.Id, rule.Name, rule.RuleImpact, rule.Priority, rule.AllDisciplines));
        Assert.Empty(rule.AnalyseType);
        Assert.Equal("$[type='Door']", Assert.IsType<QueryFilter>(rule.Filter).Query);
        // A missing validation gives null without logging an error.
        Assert.Null(rule.Validation);
    }
}
