/*
 * Tests rule engine selectors, validators, validations and the assembly-code filter directly
 * against an in-memory model, with no web service. Each test picks one record with Item and pairs
 * a selector for the actual value with one for the expected value. It then joins them through a
 * validator and its operator inside a Validation and checks the result's success flag and message
 * type. The model, rule context, jsonata engine and logger are static and shared by all tests.
 * Because the context carries the whole model as RootData, selectors that look beyond the current
 * record can find other records.
 */
using Cyvovio.Core;
using Cyvovio.Json;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Providers;
using Cyvovio.RuleEngine.Filters;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.RuleEngine.Validations;
using Cyvovio.RuleEngine.Validations.Operators;
using Cyvovio.RuleEngine.Validations.Validators;
using Jsonata.Net.Native.Json;

namespace Cyvovio.Tests.RuleEngine;

/// <summary>
/// Selectors, validators, validations and the assembly-code filter on a small model, shaped as the
/// extractor writes it, with every query evaluated by jsonata.
/// </summary>
public class RuleEngineTests
{
    /// <summary>
    /// Level 1 holds walls 10 and 11. Doors 20 and 21 sit in wall 10, both through parent and
    /// through hostId. Door 21 has no fireRating. Wall 10 has a null comment and a shared-parameter
    /// entry whose value is "NL-SfB 21". Ids are numbers, so queries such as $[id = 10] compare
    /// them numerically.
    /// </summary>
    private const string Model = """
    [
      { "id": 1, "type": "Level", "name": "Level 1", "values": { "elevation": 0 }, "parent": null },
      { "id": 10, "type": "Wall", "name": "BW_EXT_300", "parent": { "id": 1, "type": "Level" },
        "values": { "assemblyCode": "21.22", "height": 3000, "width": 0.3, "isStructural": true, "fireRating": "EI60", "comment": null, "p_6f0c-11": { "value": "NL-SfB 21" } } },
      { "id": 11, "type": "Wall", "name": "BW_INT_100", "parent": { "id": 1, "type": "Level" },
        "values": { "assemblyCode": "22.11", "height": 2800, "width": 0.1, "isStructural": false, "fireRating": "EI30" } },
      { "id": 20, "type": "Door", "name": "D_900", "parent": { "id": 10, "type": "Wall" }, "values": { "assemblyCode": "31.21", "hostId": 10, "fireRating": "EI30" } },
      { "id": 21, "type": "Door", "name": "D_800", "parent": { "id": 10, "type": "Wall" }, "values": { "assemblyCode": "31.21", "hostId": 10 } }
    ]
    """;

    private static readonly JToken Data = JToken.Parse(Model);
    /// <summary>
    /// RootData is the full model array, which is what context and select-on-id queries run
    /// against.
    /// </summary>
    private static readonly RuleContext Context = new RuleContext { RootData = Data, ProjectId = "p-1", CompanyId = "c-1" };
    private static readonly IJsonataEngine Engine = new JsonataEngine();
    /// <summary>
    /// The logger wraps Serilog's Logger.None, which discards every event.
    /// </summary>
    private static readonly ICyvovioRuleConsoleLogger Log = new CyvovioRuleConsoleLogger(Serilog.Core.Logger.None);

    /// <summary>
    /// With exactly one matching record, the jsonata filter yields that record object rather than a
    /// one-element array.
    /// </summary>
    private static JToken Item(int id) => Engine.Evaluate($"$[id = {id}]", Data);

    private static QuerySelector Query(string query) => new QuerySelector(Log, Engine) { Query = query };

    private static StaticValueSelector Static(object value) => new StaticValueSelector(value, Log);

    /// <summary>
    /// Every validation is named "check", so tests can assert ValidationName. The error message is
    /// an optional template with {{...}} placeholders.
    /// </summary>
    private static Validation Check(Selector actual, Selector expected, IValidator validator, string errorMessage = null) =>
        new Validation(Log, Serilog.Core.Logger.None) { Name = "check", ValueToValidate = actual, ExpectedValue = expected, Validator = validator, ErrorMessage = errorMessage };

    private static ValidationResult Run(int id, Selector actual, Selector expected, IValidator validator) => Check(actual, expected, validator).Validate(Item(id), Context);

    /// <summary>
    /// The name is "BW_EXT_300". IsEqualTo passes with "bw_ext_300" and contains passes with "ext",
    /// so those comparisons ignore case. ShouldBeEmpty fails on that name and ShouldNotBeEmpty
    /// passes, whatever the expected string is.
    /// </summary>
    [Theory]
    [InlineData(StringValidationOperator.IsEqualTo, "bw_ext_300", ValidationMessageType.Successful)]
    [InlineData(StringValidationOperator.IsNotEqualTo, "BW_EXT_300", ValidationMessageType.ValueShouldNotBeEqualTo)]
    [InlineData(StringValidationOperator.InputContainsExpectedValue, "ext", ValidationMessageType.Successful)]
    [InlineData(StringValidationOperator.InputNotContainsExpectedValue, "EXT", ValidationMessageType.ExpectedStringShouldNotBeAPartOfInputString)]
    [InlineData(StringValidationOperator.InputValueIsPartOfExpectedValue, "Type BW_EXT_300 (old)", ValidationMessageType.Successful)]
    [InlineData(StringValidationOperator.InputValueIsNotPartOfExpectedValue, "Type BW_EXT_300 (old)", ValidationMessageType.InputStringShouldNotBeAPartOfExpectedString)]
    [InlineData(StringValidationOperator.ShouldBeEmpty, "", ValidationMessageType.ValueShouldBeEmpty)]
    [InlineData(StringValidationOperator.ShouldNotBeEmpty, "", ValidationMessageType.Successful)]
    [InlineData(StringValidationOperator.Matches, @"^BW_\D+_\d+$", ValidationMessageType.Successful)]
    public void QuerySelectorAndStringValidatorApplyEachOperator(StringValidationOperator @operator, string expected, ValidationMessageType messageType)
    {
        var result = Run(10, Query("name"), Static(expected), new StringValidator(Log) { Operator = @operator });

        Assert.Equal(messageType == ValidationMessageType.Successful, result.Success);
        Assert.Equal(messageType, result.DetailValidationMessage.Type);
        Assert.Equal("check", result.ValidationName);
    }

    [Fact]
    public void FailedValidationFillsCustomErrorMessageFromTheItem()
    {
        // The height is 3000, and 3000 < 2900 is false, so the check fails. The detail text states
        // the comparison, while the custom message fills both placeholders from the item:
        // "BW_EXT_300 is 3000 high".
        var validation = Check(Query("values.height"), Static(2900), new IntegerValidator(Log) { Operator = NumberValidatorOperator.LessThan }, "{{name}} is {{values.height}} high");

        var result = validation.Validate(Item(10), Context);

        Assert.False(result.Success);
        Assert.Equal("Value '3000' should be less than '2900'.", result.DetailValidationMessage.Text);
        Assert.Equal("BW_EXT_300 is 3000 high", result.CustomErrorMessage);
    }

    /// <summary>
    /// Expected values arrive as int, string and double, and each is compared as a whole number
    /// against a height of 3000. For example, "3000" equals 3000, and 3000 &lt;= 2999 is false.
    /// </summary>
    [Theory]
    [InlineData(NumberValidatorOperator.GreaterThan, 2800, true)]
    [InlineData(NumberValidatorOperator.EqualTo, "3000", true)]
    [InlineData(NumberValidatorOperator.NotEqualTo, 3000.0, false)]
    [InlineData(NumberValidatorOperator.LessThanOrEqualTo, 2999, false)]
    public void IntegerValidatorComparesWholeNumbers(NumberValidatorOperator @operator, object expected, bool success)
    {
        Assert.Equal(success, Run(10, Query("values.height"), Static(expected), new IntegerValidator(Log) { Operator = @operator }).Success);
    }

    /// <summary>
    /// The width is 0.3, and a difference of 0.000001 still counts as equal. The string "0.31" is
    /// parsed, and 0.3 &gt;= 0.31 is false.
    /// </summary>
    [Theory]
    [InlineData(NumberValidatorOperator.EqualTo, 0.300001, true)]
    [InlineData(NumberValidatorOperator.NotEqualTo, 0.300001, false)]
    [InlineData(NumberValidatorOperator.LessThan, 1, true)]
    [InlineData(NumberValidatorOperator.GreaterThanOrEqualTo, "0.31", false)]
    public void FloatValidatorComparesWithinEpsilon(NumberValidatorOperator @operator, object expected, bool success)
    {
        Assert.Equal(success, Run(10, Query("values.width"), Static(expected), new FloatValidator(Log) { Operator = @operator }).Success);
    }

    /// <summary>
    /// isStructural is true, so IsNot against the string "false" passes once the string is parsed
    /// to a boolean.
    /// </summary>
    [Theory]
    [InlineData(BooleanValidatorOperator.Is, true, true)]
    [InlineData(BooleanValidatorOperator.IsNot, "false", true)]
    [InlineData(BooleanValidatorOperator.Is, false, false)]
    public void BooleanValidatorComparesFlags(BooleanValidatorOperator @operator, object expected, bool success)
    {
        Assert.Equal(success, Run(10, Query("values.isStructural"), Static(expected), new BooleanValidator(Log) { Operator = @operator }).Success);
    }

    /// <summary>
    /// The child selector on wall 10 yields the names of doors 20 and 21 as ["D_900","D_800"]. IsIn
    /// fails for "D_900" alone because D_800 is left out. IsEqual ignores order, and a repeated
    /// D_900 does not make the lists unequal.
    /// </summary>
    [Theory]
    [InlineData(ValueListValidatorOperator.IsIn, "D_900,D_800,D_700", true)]
    [InlineData(ValueListValidatorOperator.IsIn, "D_900", false)]
    [InlineData(ValueListValidatorOperator.IsNotIn, "D_700", true)]
    [InlineData(ValueListValidatorOperator.IsEqual, "D_800,D_900", true)]
    [InlineData(ValueListValidatorOperator.IsNotEqual, "D_800,D_900,D_900", false)]
    [InlineData(ValueListValidatorOperator.AnyWordIsContainedInList, "X,D_800", true)]
    [InlineData(ValueListValidatorOperator.NoWordIsContainedInList, "D_800", false)]
    public void ChildQuerySelectorAndInListValidatorApplyEachOperator(ValueListValidatorOperator @operator, string list, bool success)
    {
        var children = new ChildQuerySelector(Log, Engine) { Query = "name" };

        var result = Run(10, children, new StaticListValueSelector(list.Split(','), Log), new InListValidator(Log) { Operator = @operator });

        Assert.Equal(success, result.Success);
        Assert.Equal("[\"D_900\",\"D_800\"]", result.ActualValue.ToString());
    }

    [Fact]
    public void DistinctChildQueryGivesEachValueOnce()
    {
        // Both doors carry 31.21. With DistinctList the single remaining value prints as a plain
        // value, not as a list.
        var children = new ChildQuerySelector(Log, Engine) { Query = "values.assemblyCode", DistinctList = true };

        Assert.Equal("31.21", children.Execute(Item(10), Context).ToString());
    }

    /// <summary>
    /// A JSON null, such as comment on wall 10, counts as null. A present string such as EI60 does
    /// not.
    /// </summary>
    [Theory]
    [InlineData(NullValidationOperator.ShouldBeNull, "values.comment", true, ValidationMessageType.Successful)]
    [InlineData(NullValidationOperator.ShouldNotBeNull, "values.comment", false, ValidationMessageType.ValueShouldNotBeNull)]
    [InlineData(NullValidationOperator.ShouldBeNull, "values.fireRating", false, ValidationMessageType.ValueShouldBeNull)]
    public void NullValidatorChecksForNull(NullValidationOperator @operator, string query, bool success, ValidationMessageType messageType)
    {
        var result = Run(10, Query(query), Static(null), new NullValidator(Log) { Operator = @operator });

        Assert.Equal(success, result.Success);
        Assert.Equal(messageType, result.DetailValidationMessage.Type);
    }

    /// <summary>
    /// Door 20 has a fireRating and door 21 does not. Setting ShouldExistOperator to false turns
    /// the check around, so the missing property passes.
    /// </summary>
    [Theory]
    [InlineData(20, true, true)]
    [InlineData(21, true, false)]
    [InlineData(21, false, true)]
    public void PropertyShouldExistValidatorJudgesMissingProperties(int id, bool shouldExist, bool success)
    {
        var result = Run(id, Query("values.fireRating"), Static(""), new PropertyShouldExistsValidator(Log) { ShouldExistOperator = shouldExist });

        Assert.Equal(success, result.Success);
    }

    [Fact]
    public void ParentQuerySelectorWalksUpToTheAncestorOfTheType()
    {
        // "level" matches the record type "Level", so the type compare ignores case. From door 20
        // the walk goes through wall 10 to level 1. Level 1 has no parent, so it gives a Null
        // token.
        var parent = new ParentQuerySelector(Log, Engine) { Type = "level", Query = "name" };

        Assert.Equal("Level 1", parent.Execute(Item(20), Context).ToString());
        Assert.Equal(ValueTokenType.Null, parent.Execute(Item(1), Context).Type);
    }

    [Fact]
    public void ContextQuerySelectorFillsPlaceholdersFromTheItem()
    {
        // For door 20 the placeholder becomes 10, giving $[id = 10].values.fireRating evaluated on
        // the root data, which is EI60.
        var host = new ContextQuerySelector(Log, Engine) { Query = "$[id = {{values.hostId}}].values.fireRating" };

        Assert.True(Run(20, host, Static("EI60"), new StringValidator(Log) { Operator = StringValidationOperator.IsEqualTo }).Success);
    }

    [Fact]
    public void SelectOnIdSelectorFindsTheEntryWithTheItemsId()
    {
        // The hostId of door 21 is 10, so the record with id 10 is found and ".name" gives
        // BW_EXT_300. The name D_800 is no record's id, so the second selector gives Null.
        var host = new SelectOnIdSelector(Log, Engine) { ItemQuery = "values.hostId", ContextQuery = ".name" };

        Assert.Equal("BW_EXT_300", host.Execute(Item(21), Context).ToString());
        Assert.Equal(ValueTokenType.Null, new SelectOnIdSelector(Log, Engine) { ItemQuery = "name", ContextQuery = ".name" }.Execute(Item(21), Context).Type);
    }

    [Fact]
    public void SharedParameterSelectorReadsTheParameterByGuid()
    {
        // The Guid picks the entry keyed by "p_" plus the Guid and reads its value. Without a
        // Guid, Execute throws ArgumentNullException.
        var shared = new SharedParameterSelector(Log, Engine) { Guid = "6f0c-11" };

        Assert.Equal("NL-SfB 21", shared.Execute(Item(10), Context).ToString());
        Assert.Throws<ArgumentNullException>(() => new SharedParameterSelector(Log, Engine).Execute(Item(10), Context));
    }

    [Theory]
    [InlineData(2, "EXT")]
    [InlineData(9, "null")]
    public void PartSelectorReturnsThePartOrNullWhenThereAreTooFew(int part, string expected)
    {
        // Parts of BW_EXT_300 are counted from one, so part 2 is EXT. Asking for part 9, beyond
        // the last part, gives a null token that prints as "null".
        var selector = new PartSelector(Log, Engine) { Query = "name", PartToCheck = part };

        Assert.Equal(expected, selector.Execute(Item(10), Context).ToString());
    }

    [Theory]
    [InlineData(ValidationOperator.AND, false)]
    [InlineData(ValidationOperator.OR, true)]
    public void ValidationCollectionJoinsSubValidations(ValidationOperator @operator, bool success)
    {
        // On wall 10, the rating EI60 check passes and 3000 < 2800 fails. AND therefore fails and
        // OR passes, and ActualValue reports the one success.
        var collection = new ValidationCollection(Log)
        {
            Name = "wall",
            Operator = @operator,
            Validations =
            {
                Check(Query("values.fireRating"), Static("EI60"), new StringValidator(Log) { Operator = StringValidationOperator.IsEqualTo }),
                Check(Query("values.height"), Static(2800), new IntegerValidator(Log) { Operator = NumberValidatorOperator.LessThan })
            }
        };

        var result = collection.Validate(Item(10), Context);

        Assert.Equal(success, result.Success);
        Assert.Equal("Sub validations succeed: 1.", result.ActualValue.ToString());
        Assert.Equal(new[] { true, false }, result.SubValidationResults.Results.Select(r => r.Success));
    }

    [Theory]
    [InlineData("31.*", new[] { 20, 21 })]
    [InlineData("21.*", new[] { 10 })]
    [InlineData("99", new int[0])]
    public void AssemblyCodeFilterPicksMatchingRecords(string code, int[] ids)
    {
        // A trailing ".*" matches any code with that prefix: 31.* finds both doors and 21.* finds
        // wall 10 but not 22.11. "99" matches nothing and gives an empty list. Matches keep model
        // order.
        IFilter filter = new AssemblyCodeFilter(Log, Engine) { AssemblyCode = code };

        Assert.Equal(ids, filter.Execute(Data).ChildrenTokens.Select(t => (int)Engine.Evaluate("id", t)));
    }

    [Fact]
    public void BadJsonataQueryGivesJsonataErrorResult()
    {
        // "values.[" is not valid jsonata. The parse error becomes a failed JsonataError result
        // instead of an exception.
        var result = Run(10, Query("values.["), Static("x"), new StringValidator(Log));

        Assert.False(result.Success);
        Assert.Equal(ValidationMessageType.JsonataError, result.DetailValidationMessage.Type);
    }

    [Fact]
    public void UndefinedValueOrExpectedValueFails()
    {
        // A query that finds nothing is undefined, not null, and gives ValueIsUndefined for both
        // the query and the part selector. An undefined expected value gives TechnicalError
        // instead.
        var result = Run(10, Query("values.missing"), Static("x"), new StringValidator(Log));
        var undefinedExpected = Run(10, Query("name"), Query("values.missing"), new NullValidator(Log) { Operator = NullValidationOperator.ShouldNotBeNull });
        var undefinedPart = Run(10, new PartSelector(Log, Engine) { Query = "values.missing", PartToCheck = 1 }, Static("x"), new StringValidator(Log));

        Assert.False(result.Success);
        Assert.Equal(ValidationMessageType.ValueIsUndefined, result.DetailValidationMessage.Type);
        Assert.Equal(ValidationMessageType.ValueIsUndefined, undefinedPart.DetailValidationMessage.Type);
        Assert.False(undefinedExpected.Success);
        Assert.Equal(ValidationMessageType.TechnicalError, undefinedExpected.DetailValidationMessage.Type);
    }

    [Theory]
    [InlineData("values.isStructural", 1)]
    [InlineData("values.width", 1)]
    [InlineData("values", "[]")]
    public void MismatchedTypesGiveUnsupportedType(string query, object expected)
    {
        // The "[]" marker stands for an empty list selector. A boolean, a fractional number or an
        // object checked against the integer validator each give UnsupportedType.
        var expectedSelector = expected is "[]" ? (Selector)new StaticListValueSelector(new string[0], Log) : Static(expected);

        var result = Run(10, Query(query), expectedSelector, new IntegerValidator(Log));

        Assert.False(result.Success);
        Assert.Equal(ValidationMessageType.UnsupportedType, result.DetailValidationMessage.Type);
    }

    [Fact]
    public void PartNumberBelowOneIsATechnicalErrorInACollection()
    {
        // A part number of 0 throws when executed alone. Inside a collection, even with OR, the
        // exception becomes a failed TechnicalError result.
        var part = new PartSelector(Log, Engine) { Query = "name", PartToCheck = 0 };
        var collection = new ValidationCollection(Log) { Operator = ValidationOperator.OR, Validations = { Check(part, Static("BW"), new StringValidator(Log)) } };

        Assert.Throws<InvalidJsonTypeException>(() => part.Execute(Item(10), Context));
        var result = collection.Validate(Item(10), Context);
        Assert.False(result.Success);
        Assert.Equal(ValidationMessageType.TechnicalError, result.DetailValidationMessage.Type);
    }

    /// <summary>
    /// With found true, the fake returns a ratings table mapping EI60 to 60. With found false, it
    /// returns an unsuccessful response and null data. The overload taking a JToken throws
    /// NotSupportedException, so any test that reaches it fails.
    /// </summary>
    private class ProjectData(bool found) : IProjectDataDataProvider
    {
        public Task<(ResponseMessage responseMessage, JToken data)> GetProjectDataAsync(RuleContext context) =>
            Task.FromResult((new ResponseMessage(found), found ? JToken.Parse("""{ "ratings": { "EI60": 60 } }""") : null));

        public Task<(ResponseMessage responseMessage, JToken data)> GetProjectDataAsync(JToken projectData) => throw new NotSupportedException();
    }

    [Fact]
    public void ProjectDataWithoutTheQueriedValueGivesExpectedValueException()
    {
        // The placeholder makes the query ratings.EI60 for wall 10, which gives 60 and matches the
        // literal 60. For wall 11 it becomes ratings.EI30, which the data lacks, giving
        // ExpectedValueException with the resolved query in its text.
        var expected = new ProjectDataSelector(new ProjectData(true), Log, Engine) { Query = "ratings.{{values.fireRating}}" };

        Assert.True(Run(10, Query("60"), expected, new IntegerValidator(Log)).Success);
        var result = Run(11, Query("30"), expected, new IntegerValidator(Log));
        Assert.False(result.Success);
        Assert.Equal(ValidationMessageType.ExpectedValueException, result.DetailValidationMessage.Type);
        Assert.Contains("ratings.EI30", result.DetailValidationMessage.Text);
    }

    [Fact]
    public void MissingProjectDataIsFatalEvenInACollection()
    {
        // When no project data is found, ProjectDataSelectorException escapes the collection,
        // unlike the part-number error that the collection turns into a result.
        var expected = new ProjectDataSelector(new ProjectData(false), Log, Engine) { Query = "ratings" };
        var collection = new ValidationCollection(Log) { Operator = ValidationOperator.AND, Validations = { Check(Query("1"), expected, new IntegerValidator(Log)) } };

        Assert.Throws<ProjectDataSelectorException>(() => collection.Validate(Item(10), Context));
    }
}
