/*
 * Tests the provider layer against the web service that the collection fixture runs, covering rule
 * loading and building through the add-in's service container, rule processing on a sample model,
 * lookup tables, the project data selector, the ignore list calls and token storage. Most tests
 * call SignIn first because the providers read the static TokenProvider.Token that it sets. Tests
 * that pass a token explicitly use the value SignIn returns. Sharing the collection keeps these
 * tests from running at the same time as other tests that change that static token.
 */
using Cyvovio.Core;
using Cyvovio.Core.Models;
using Cyvovio.Json;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Providers;
using Cyvovio.RuleEngine.Selectors;
using Cyvovio.Tests.AddIn;
using Jsonata.Net.Native.Json;
using Microsoft.Extensions.DependencyInjection;
using VelleVia.Provider;
using VelleVia.Provider.Api;

namespace Cyvovio.Tests.Provider;

/// <summary>
/// xUnit creates one WebServiceFixture for every class in this collection and runs those classes
/// one after another, never in parallel.
/// </summary>
[Collection("WebService")]
public class ProviderTests
{
    private readonly WebServiceFixture _service;
    /// <summary>
    /// xUnit builds a new instance for each test, so both providers are recreated per test, each
    /// pointing at the fixture's ApiUrl.
    /// </summary>
    private readonly CyvovioApiProvider _api;
    private readonly CyvovioApiIgnoreListProvider _ignoreList;

    public ProviderTests(WebServiceFixture service)
    {
        _service = service;
        _api = new CyvovioApiProvider(service.ApiUrl, service.Logger);
        _ignoreList = new CyvovioApiIgnoreListProvider(service.ApiUrl, service.Logger);
    }

    /// <summary>
    /// The rules provider as the add-in's start registers it, with the rule factory and every builder.
    /// </summary>
    private IRulesProvider RulesProvider() => AddInSession.Services(_service).GetRequiredService<IRulesProvider>();

    [Fact]
    public async Task RulesProviderLoadsAndBuildsTheProjectsRules()
    {
        _service.SignIn();
        var provider = RulesProvider();

        // For p-1 the provider should return two named rules in a fixed order, each with a built
        // validation, and the returned list must be the same instance it keeps in Rules.
        var rules = await provider.GetRulesAsync("p-1");

        Assert.Equal(new[] { "Door fire rating is a known rating", "Project number matches the project" }, rules.Select(r => r.Name));
        Assert.Equal(RuleImpact.High, rules[0].RuleImpact);
        Assert.All(rules, r => Assert.NotNull(r.Validation));
        Assert.Same(provider.Rules, rules);
    }

    /// <summary>
    /// Each case first loads p-1 successfully, so Rules holds two rules, then breaks one input. A
    /// failed load must return an empty list without clearing the rules from the earlier load.
    /// </summary>
    [Theory]
    [InlineData("", "valid")]          // no project
    [InlineData("p-1", "none")]        // not signed in
    [InlineData("p-1", "expired")]     // 401
    [InlineData("p-2", "valid")]       // the body is an object, not an array
    public async Task RulesProviderGivesAnEmptyListAndKeepsItsRules(string projectId, string token)
    {
        _service.SignIn();
        var provider = RulesProvider();
        await provider.GetRulesAsync("p-1");
        // A "valid" case keeps the signed-in token, "none" clears it, and any other value becomes
        // "expired", which the service answers with 401.
        TokenProvider.Token = token == "valid" ? TokenProvider.Token : token == "none" ? "" : "expired";

        var rules = await provider.GetRulesAsync(projectId);

        Assert.Empty(rules);
        Assert.Equal(2, provider.Rules.Count);
    }

    [Fact]
    public async Task RulesCheckModelDataWithLookupAndProjectDataFromTheWebService()
    {
        _service.SignIn();
        var rules = await RulesProvider().GetRulesAsync("p-1");
        // The model holds the project info with number PRJ-001 and two door symbols: D1 with
        // rating EI60 and D2 with rating EI45.
        var model = JToken.Parse("""
            [ { "id": "1", "type": "ProjectInfo", "name": "Project Information", "values": { "number": "PRJ-001" } },
              { "id": "1001", "type": "FamilySymbol", "name": "D1", "values": { "category": { "label": "OST_Doors" }, "fireRating": "EI60" } },
              { "id": "1002", "type": "FamilySymbol", "name": "D2", "values": { "category": { "label": "OST_Doors" }, "fireRating": "EI45" } } ]
            """);
        // The company and project IDs let rules that read lookup or project data fetch them for
        // c-1 and p-1 from the service.
        var processor = new RuleProcessor { CompanyId = "c-1", ProjectId = "p-1" };

        var results = rules.Select(rule => processor.Process(rule, model)).ToList();

        // The first rule finds both doors and fails only D2. The second rule finds the single
        // project info record and passes it.
        Assert.Equal((2, 1), (results[0].FoundElements, results[0].ErrorCount));
        var failed = Assert.Single(results[0].ElementResults, e => !e.Success);
        Assert.Equal("Door D2 has fire rating EI45, which the lookup table does not know.", failed.ValidationResult.CustomErrorMessage);
        Assert.Equal("D2", failed.MetaData["Mark"]);
        Assert.Equal((1, 0), (results[1].FoundElements, results[1].ErrorCount));
    }

    [Theory]
    [InlineData("Disciplines", LookUpLanguage.Default, "Architecture")]
    [InlineData("Disciplines", LookUpLanguage.NL, "Architectuur")]
    [InlineData("Materials", LookUpLanguage.Default, null)]
    public async Task LookupTablesLoadByNameAndLanguage(string table, LookUpLanguage language, string? firstTitle)
    {
        _service.SignIn();

        // The lookup provider comes from the same container as the rules provider and returns a
        // response and the table data as a tuple.
        var (result, data) = await AddInSession.Services(_service).GetRequiredService<ILookupDataProvider>().GetLookupDataAsync(table, language);

        // A null title marks a table that the service should fail to return, so no data is checked
        // for that case.
        Assert.Equal(firstTitle != null, result.IsSuccessful);
        if (firstTitle != null)
            Assert.Equal(firstTitle, new JsonataEngine().Evaluate("$[0].Title", data).GetAsString());
    }

    [Fact]
    public void ProjectDataSelectorUsesGivenDataAndFailsForAProjectOfAnotherCompany()
    {
        _service.SignIn();
        // The logger argument is null here. Query "projectNumber" is evaluated on the project
        // data.
        var selector = new ProjectDataSelector(new ProjectDataProvider(_api), null, new JsonataEngine()) { Query = "projectNumber" };
        var item = JToken.Parse("{}");

        // When the context already carries ProjectData, the query runs on that object, giving
        // "X-1".
        var given = selector.Execute(item, new RuleContext { ProjectData = JToken.Parse("""{ "projectNumber": "X-1" }""") });

        Assert.Equal("X-1", given.ValueAsString);
        // Project p-1 requested under company c-2 must throw rather than return a value.
        Assert.Throws<ProjectDataSelectorException>(() => selector.Execute(item, new RuleContext { CompanyId = "c-2", ProjectId = "p-1" }));
    }

    [Fact]
    public async Task IgnoreListOfARegisteredModelIsReadAddedToAndUpdated()
    {
        var token = _service.SignIn();

        // The model URN resolves to the dashboard's model, company and project IDs, which are then
        // used for the ignore list.
        var model = await _ignoreList.CheckModelExistsOnDashboard(token, "p-1", "urn-office-tower");
        var before = await _ignoreList.GetIgnoreListForModel(token, model.CompanyId, model.ProjectId, model.ModelId);
        var existing = Assert.Single(before);
        existing.Reason = "Wall is demolished";
        var added = new IgnoreListItem { CompanyId = "c-1", ProjectId = "p-1", ModelId = "m-1", RuleId = existing.RuleId, ElementId = "1002" };
        // One call sends the changed existing item and the new item for element 1002 under the
        // same rule. The service returns both, and the new item receives an Id.
        var stored = await _ignoreList.AddOrUpdateIgnoreListItem(token, new List<IgnoreListItem> { existing, added });
        var after = await _ignoreList.GetIgnoreListForModel(token, "c-1", "p-1", "m-1");

        Assert.True(model.ModelExists);
        Assert.Equal(("m-1", "c-1"), (model.ModelId, model.CompanyId));
        Assert.Equal(2, stored.Count);
        Assert.False(string.IsNullOrEmpty(stored[1].Id));
        // Reading the list again shows the reason stored on element 1001 and no reason on the new
        // element 1002.
        Assert.Equal(new[] { "Wall is demolished", null }, after.Select(i => i.Reason));
        Assert.Equal(new[] { "1001", "1002" }, after.Select(i => i.ElementId));
    }

    [Theory]
    [InlineData("", "urn-office-tower", true)]     // no call without a project
    [InlineData("p-1", "", true)]                  // no call without a model
    [InlineData("p-1", "urn-office-tower", false)] // 401
    public async Task ModelCheckAndIgnoreListGiveDefaultsOnFailure(string projectId, string modelUrn, bool signedIn)
    {
        // An unsigned case uses the token "expired", so every call gets a 401.
        var token = signedIn ? _service.SignIn() : "expired";

        var model = await _ignoreList.CheckModelExistsOnDashboard(token, projectId, modelUrn);

        // Whether the call is skipped or rejected, the model check falls back to ModelExists false
        // and an empty-GUID ModelId.
        Assert.False(model.ModelExists);
        Assert.Equal(Guid.Empty.ToString(), model.ModelId);
        if (!signedIn)
        {
            // On a 401, reading and saving the ignore list return empty lists instead of throwing.
            Assert.Empty(await _ignoreList.GetIgnoreListForModel(token, "c-1", "p-1", "m-1"));
            Assert.Empty(await _ignoreList.AddOrUpdateIgnoreListItem(token, new List<IgnoreListItem> { new() }));
        }
    }

    [Fact]
    public void TokenIsStoredAndKeptEncrypted()
    {
        // Setting Token also writes it to TokenStorage, and GetEncryptedToken returns a different
        // string that DecryptedToken turns back into the original.
        TokenProvider.Token = "4f2a-token";

        var encrypted = TokenProvider.GetEncryptedToken;

        Assert.Equal("4f2a-token", TokenStorage.GetToken("DAQSAPI"));
        Assert.NotEqual("4f2a-token", encrypted);
        Assert.Equal("4f2a-token", TokenProvider.DecryptedToken(encrypted));
    }
}
