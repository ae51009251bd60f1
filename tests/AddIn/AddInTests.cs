/*
 * Drives the started add-in through its shared services, in the Revit test host and against the
 * web-service fixture. Each test opens a model from JSON. The validation tests first write rules,
 * project data and a project entry into the fixture's data folder and sign in. They then run
 * ValidateRevitModel and wait for its done event, capturing progress, log and written files. The
 * view tests raise the crop, uncrop, zoom and overview handlers through RevitTask and read back
 * the section box and zoom corners. Providers and AssistData are shared across the collection, so
 * Dispose clears the rule selection after each test.
 */
using System.Net.Http.Headers;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Builders.Rules;
using Cyvovio.Tests.Extractor;
using Cyvovio.Tests.Provider;
using CYVOVIO.RevitDataExtractor.Providers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Revit.Async;
using Serilog.Events;
using VelleVia.Commands;
using VelleVia.Commands.RevitAsync;
using VelleVia.Commands.RevitAsync.Helpers;
using VelleVia.Provider;
using VelleVia.Provider.Models;
using VelleVia.Shared;
using VelleVia.Utils;
using VelleVia.Views.UserControls;

namespace Cyvovio.Tests.AddIn;

/// <summary>
/// The add-in's start, model validation and view commands, through the services the App builds,
/// in the Revit stand-in and against the web-service stand-in.
/// </summary>
[Collection("WebService")]
public class AddInTests : IDisposable
{
    // Two levels (one not a building story) with bounding boxes, a 3D view (active) and a plan view.
    private const string Model = """
    { "title": "Test house", "categories": [ { "Id": -2000240, "Name": "Levels", "CategoryType": "Annotation" } ],
      "elements": [
        { "class": "ProjectInfo", "id": 1, "name": "Project Information", "properties": { "UniqueId": "guid-test-house" } },
        { "class": "View3D", "id": 2, "name": "{3D}", "properties": { "ViewType": "ThreeD" } },
        { "class": "View", "id": 3, "name": "Level 0 plan", "properties": { "ViewType": "FloorPlan" } },
        { "class": "Level", "id": 10, "name": "Level 0", "category": -2000240, "properties": { "Elevation": 0, "BoundingBox": { "Min": [0, 0, 0], "Max": [10, 8, 0] } },
          "parameters": [ { "builtIn": "LEVEL_ELEV", "dataType": "Length", "value": 0 }, { "builtIn": "LEVEL_IS_BUILDING_STORY", "dataType": "Boolean.YesNo", "value": 1 } ] },
        { "class": "Level", "id": 11, "name": "Roof", "category": -2000240, "properties": { "Elevation": 3, "BoundingBox": { "Min": [0, 0, 3], "Max": [10, 8, 3] } },
          "parameters": [ { "builtIn": "LEVEL_ELEV", "dataType": "Length", "value": 3 }, { "builtIn": "LEVEL_IS_BUILDING_STORY", "dataType": "Boolean.YesNo", "value": 0 } ] }
      ] }
    """;

    /// <summary>
    /// Builds one rule JSON that applies to every Level: the filter query is always
    /// $[type='Level'], whatever query is given. The query only picks the value that is checked.
    /// The validator's type is the part before the colon, so "bool:Is" gives type "bool". expected
    /// is raw JSON for the expected-value selector.
    /// </summary>
    private static string LevelRule(string id, string name, string query, string validator, string expected) => $$"""
    { "id": "{{id}}", "analysisTypes": [ "Quality" ],
      "details": { "name": "{{name}}", "impact": "High", "priority": "Medium", "allDisciplines": true },
      "metadata": [], "filter": { "type": "queryFilter", "properties": [ { "name": "query", "value": "$[type='Level']" } ] },
      "validation": { "type": "validation", "name": "{{name}}", "errorMessage": "{{name}}: {{{name}}} fails",
        "properties": [ { "name": "valueToValidate", "value": { "type": "querySelector", "properties": [ { "name": "query", "value": "{{query}}" } ] } },
          { "name": "validator", "value": { "type": "validator", "properties": [ { "name": "value", "type": "{{validator.Split(':')[0]}}", "value": "{{validator}}" } ] } },
          { "name": "expectedValue", "value": {{expected}} } ] } }
    """;

    /// <summary>
    /// Rule ids written into rules.json; ValidateInActiveProject matches them against each filter
    /// entry's Value to decide what is selected.
    /// </summary>
    private const string StoryRuleId = "00000000-0000-0000-0000-00000000a001";
    private const string NamedRuleId = "00000000-0000-0000-0000-00000000a002";

    private readonly WebServiceFixture _webService;
    private readonly UIApplication _uiApplication;
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets an empty output folder; the
    /// failed-extraction test relies on this to show that no results file was written.
    /// </summary>
    private readonly string _output = Directory.CreateTempSubdirectory("vellevia-output-").FullName;

    public AddInTests(WebServiceFixture webService)
    {
        _webService = webService;
        // Starts the add-in only on the first use of this fixture's URL and reuses it afterwards,
        // so state left by earlier tests in the collection carries over.
        AddInSession.Services(webService);
        _uiApplication = AddInSession.UIApplication;
    }

    /// <summary>
    /// The providers are shared with the other tests of the collection: the rules loaded here go.
    /// </summary>
    public void Dispose()
    {
        // An empty rule list and cleared filters keep this test's rules from being loaded or
        // selected in the next test.
        var selection = AddInSession.Get<IRulesSelectionProvider>();
        selection.Rules = new();
        selection.Filters.Clear();
    }

    [Fact]
    public void AppStartsWithTheProjectOfItsSettingsSignedInByTheStoredTokenAndFollowsTheActiveDocument()
    {
        // Signing in before the restart stores a token for the restarted add-in to use. The active
        // project is cleared so that the restart must take it from the settings AddInSession
        // wrote.
        AddInSession.Get<IUserDataProvider>().Login("anna@example.com", "anna-secret");
        AssistData.ActiveProject = null;
        AddInSession.Restart();
        var uiDocument = AddInSession.Open(Model);

        // p-1, with its single Quality analysis, is the project written into appsettings.json.
        Assert.Equal(("p-1", "Quality"), (AssistData.ActiveProject.Id, AssistData.ActiveProject.Analyses.Single().Name));
        Assert.Equal("Example Engineering", AddInSession.Get<IUserDataProvider>().UserInfo.Company.Name);

        Assert.Equal("2027", AssistData.RevitVersion);
        Assert.Equal("Test house", AssistData.RevitModelName);
        Assert.Equal("guid-test-house", AssistData.RevitModelGuid);
        // Same instance: the document provider must hold the document just opened.
        Assert.Same(uiDocument.Document, AddInSession.Get<IDocumentProvider>().ActiveRevitDocument);
        Assert.NotNull(AddInSession.Get<ValidateRevitModel>());
    }

    /// <summary>
    /// Loads the two rules for a project from the stand-in, selects the given ones and validates the
    /// open model; returns the results, the progress reports and the log.
    /// </summary>
    private async Task<(List<Cyvovio.RuleEngine.RuleResult> Results, List<ValidateRevitModelProgressEventArgs> Progress, AddInSession.LogCapture Log)> Validate(string model, params string[] selectedRuleIds)
    {
        // A project of its own keeps these two rules apart from the sample rules of p-1.
        var projectFolder = Path.Combine(_webService.DataFolder, "projects", "p-addin");
        Directory.CreateDirectory(projectFolder);
        File.WriteAllText(Path.Combine(projectFolder, "rules.json"), "[" +
            LevelRule(StoryRuleId, "Building story", "values.isBuildingStory", "bool:Is", """{ "type": "staticValueSelector", "properties": [ { "name": "value", "type": "bool", "value": "true" } ] }""") + "," +
            LevelRule(NamedRuleId, "Named", "name", "string:IsNotEqualTo", """{ "type": "ProjectDataSelector", "properties": [ { "name": "query", "value": "projectName" } ] }""") + "]");
        // The project data of the signed-in user's company, which the second rule compares with.
        File.WriteAllText(Path.Combine(projectFolder, "project-data.json"), """{ "projectName": "Test house" }""");
        // projects.json is shared by all tests, so the p-addin entry is added only when it is
        // missing; adding it on every run would list it several times.
        var projects = JArray.Parse(File.ReadAllText(Path.Combine(_webService.DataFolder, "projects.json")));
        if (!projects.Any(project => (string)project["id"] == "p-addin"))
            projects.Add(new JObject { ["id"] = "p-addin", ["companyId"] = "c-1" });
        File.WriteAllText(Path.Combine(_webService.DataFolder, "projects.json"), projects.ToString());
        // p-addin is filed under company c-1, so the project data written above is read under the
        // signed-in user.
        _webService.SignIn();
        AssistData.ActiveProject = new Project { Id = "p-addin", Analyses = [new Analyse { Name = "Quality" }] };
        return await ValidateInActiveProject(model, selectedRuleIds);
    }

    /// <summary>
    /// Opens the model, reloads the active project's rules, selects the given ones (all when none
    /// are given) and validates.
    /// </summary>
    private async Task<(List<Cyvovio.RuleEngine.RuleResult> Results, List<ValidateRevitModelProgressEventArgs> Progress, AddInSession.LogCapture Log)> ValidateInActiveProject(string model, string[]? selectedRuleIds)
    {
        AddInSession.Open(model);

        var selection = AddInSession.Get<IRulesSelectionProvider>();
        await selection.ReloadRules();
        // A null list selects every rule. An empty list, which Validate(Model) passes through
        // params, selects none, because Contains on an empty array is false.
        foreach (var filter in selection.Filters.SelectMany(f => f.FilterData))
            filter.IsSelected = selectedRuleIds?.Contains(filter.Value) ?? true;

        var validateRevitModel = AddInSession.Get<ValidateRevitModel>();
        var progress = new List<ValidateRevitModelProgressEventArgs>();
        // Set by DoneProcessing; after Validate the test waits on it for at most 60 seconds, and
        // WaitAsync throws TimeoutException if it is not set by then.
        var done = new TaskCompletionSource();
        // Progress may be reported from another thread, hence this lock and the one taken when
        // copying the list at the end.
        EventHandler<ValidateRevitModelProgressEventArgs> onProgress = (_, e) => { lock (progress) progress.Add(e); };
        EventHandler onDone = (_, _) => done.SetResult();
        validateRevitModel.ValidateRevitModelProgress += onProgress;
        validateRevitModel.DoneProcessing += onDone;
        // The cast reaches Enabled and Location on the concrete writer; writing is switched on
        // only for this run and aimed at the per-test folder.
        var writer = (SimpleJsonWriter)AddInSession.Get<ISimpleJsonWriter>();
        (writer.Enabled, writer.Location) = (true, _output);
        // Disposing in finally restores the previous logger, but the capture keeps its events, so
        // callers can still read them afterwards.
        var log = AddInSession.CaptureLog();
        try
        {
            validateRevitModel.Validate();
            await done.Task.WaitAsync(TimeSpan.FromSeconds(60));
        }
        finally
        {
            log.Dispose();
            writer.Enabled = false;
            // The command is a shared service. Handlers left attached would add to another test's
            // list, and a later DoneProcessing would call SetResult a second time, which throws.
            validateRevitModel.ValidateRevitModelProgress -= onProgress;
            validateRevitModel.DoneProcessing -= onDone;
        }

        // Results are read from the results provider, not from an event, so after a failed
        // validation they are whatever the provider held before.
        lock (progress)
            return (AddInSession.Get<IRuleResultsProvider>().RuleResults, progress.ToList(), log);
    }

    private async Task<JArray> ValidationSummaries()
    {
        using var client = new HttpClient();
        // The summaries endpoint is read under the current token, so the caller must be signed in.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TokenProvider.Token);
        return JArray.Parse(await client.GetStringAsync(_webService.ApiUrl + "validation-summaries"));
    }

    [Fact]
    public async Task ValidateRunsTheSelectedRulesOnTheExtractedModelWritesThemAndSendsTheSummary()
    {
        // Both levels pass the filter. The story rule fails only for Roof, whose
        // LEVEL_IS_BUILDING_STORY is 0, giving 2 found and 1 error. Neither level is named Test
        // house, the project name, so the IsNotEqualTo rule finds 2 with 0 errors.
        var (results, progress, _) = await Validate(Model, StoryRuleId, NamedRuleId);

        Assert.Equal([("Building story", 2, 1), ("Named", 2, 0)], results.Select(r => (r.RuleName, r.FoundElements, r.ErrorCount)));
        Assert.NotEmpty(progress);
        Assert.All(progress, p => Assert.InRange(p.ProgressPercentage, 0, 100));
        var written = JArray.Parse(File.ReadAllText(Path.Combine(_output, "Assist_ValidationsData.json")));
        // The written file keeps the rules in the order they were run.
        Assert.Equal([StoryRuleId, NamedRuleId], written.Select(result => (string)result["RuleId"]));

        // The newest summary is the one this run sent. 4 elements is 2 found by each rule, and
        // there is 1 error in all. Both rules are High impact, so the single High entry totals 4
        // with 1 failed.
        var summary = (await ValidationSummaries()).Last();
        Assert.Equal(("Test house", "guid-test-house", 4, 1, "Quality"), ((string)summary["modelName"], (string)summary["modelId"],
            (int)summary["numberOfElements"], (int)summary["numberOfErrors"], (string)summary["analysisTypeNames"]![0]));
        Assert.Equal(("High", 4, 1), ((string)summary["issueImpacts"]![0]!["name"], (int)summary["issueImpacts"]![0]!["total"], (int)summary["issueImpacts"]![0]!["failed"]));
        Assert.Equal(VelleViaConstants.Version, (string)summary["pluginVersion"]);
    }

    [Fact]
    public async Task TheSampleRulesFindElementsOfTheSampleModelAndErrors()
    {
        // p-1's sample rules are reloaded under the signed-in user, and passing null selects all
        // of them.
        _webService.SignIn();
        AssistData.ActiveProject = new Project { Id = "p-1" };

        var (results, _, _) = await ValidateInActiveProject(File.ReadAllText(ExtractorTests.SampleModel), null);

        Assert.Equal([("Door fire rating is a known rating", 2, 1), ("Project number matches the project", 1, 1)],
            results.Select(r => (r.RuleName, r.FoundElements, r.ErrorCount)));
    }

    [Fact]
    public void AFloatRuleShowsItsValueAsWritten()
    {
        // The rule is built and processed directly, without a model or the web service. 0.1 is
        // below 0.2, so the single level fails, and the message must show both numbers as they
        // were written.
        var config = JsonConvert.DeserializeObject<RuleConfig>(LevelRule(StoryRuleId, "Elevation", "values.elevation", "float:GreaterThanOrEqualTo",
            """{ "type": "staticValueSelector", "properties": [ { "name": "value", "type": "float", "value": "0.2" } ] }"""));

        var result = AddInSession.Get<IRuleProcessor>().Process(AddInSession.Get<IRuleFactory>().BuildRule(config),
            Jsonata.Net.Native.Json.JToken.Parse("""[ { "id": 10, "type": "Level", "name": "Level 0", "values": { "elevation": 0.1 } } ]"""));

        Assert.Equal("Value '0.1' should be greater than or equal to '0.2'.", result.ElementResults.Single().ValidationResult.DetailValidationMessage.Text);
    }

    [Fact]
    public async Task ValidateWithoutSelectedRulesExtractsTheModelAndGivesNoResults()
    {
        // No rule is selected, yet extraction still runs, reports more than one process and logs
        // nothing as fatal.
        var (results, progress, log) = await Validate(Model);

        Assert.Empty(results);
        Assert.Empty(log.Messages(LogEventLevel.Fatal));
        Assert.Contains(progress, p => p.TotalProcesses > 1);
    }

    [Fact]
    public async Task AFailedExtractionEndsTheValidationWithNoResultsFileOrSummaryAndKeepsTheLastResults()
    {
        // The results held before this run; a failed extraction must leave this very list object
        // in the provider.
        var lastResults = AddInSession.Get<IRuleResultsProvider>().RuleResults;
        _webService.SignIn();
        // The summary count before the run, to show afterwards that no summary was sent.
        var summaries = (await ValidationSummaries()).Count;

        // A level whose project elevation is not a number makes the levels' extraction fail.
        var (results, _, log) = await Validate(Model.Replace("\"Elevation\": 3,", "\"Elevation\": 3, \"ProjectElevation\": \"n/a\","), StoryRuleId);

        // Same rather than Equal: the provider's list must not even be replaced by an empty one.
        Assert.Same(lastResults, results);
        Assert.Equal("Error in data extraction", Assert.Single(log.Messages(LogEventLevel.Fatal)));
        Assert.Equal("Error in model validation", Assert.Single(log.Messages(LogEventLevel.Error)));
        // _output is new for this test, so a file here could only have come from this run.
        Assert.False(File.Exists(Path.Combine(_output, "Assist_ValidationsData.json")));
        Assert.Equal(summaries, (await ValidationSummaries()).Count);
    }

    /// <summary>
    /// Flattens the first two corners, min then max, into one tuple so that a box is compared in a
    /// single assert; a list with fewer than two corners throws.
    /// </summary>
    private static (double, double, double, double, double, double) Box(IList<XYZ> corners) =>
        (corners[0].X, corners[0].Y, corners[0].Z, corners[1].X, corners[1].Y, corners[1].Z);

    [Fact]
    public async Task ViewCommandsCropUncropIsolateZoomAndOverviewThe3DViewInTransactions()
    {
        var uiDocument = AddInSession.Open(Model);
        var view = (View3D)uiDocument.ActiveView;
        var uiView = uiDocument.GetOpenUIViews().Single();

        // The section box encloses the roof plus the margin of 1, and the zoom fits it.
        Assert.True(await RevitTask.RaiseGlobal<CropElementCommandEventHandler, int, bool>(11));
        // Roof's box runs from (0,0,3) to (10,8,3); with a margin of 1 on every side, the section
        // box becomes (-1,-1,2) to (11,9,4).
        Assert.True(view.IsSectionBoxActive);
        var box = view.GetSectionBox();
        Assert.Equal((-1d, -1d, 2d, 11d, 9d, 4d), Box([box.Min, box.Max]));
        Assert.Equal((-1d, -1d, 2d, 11d, 9d, 4d), Box(uiView.GetZoomCorners()));

        // Uncropping zooms to the union of both level boxes, (0,0,0) to (10,8,3).
        Assert.True(await RevitTask.RaiseGlobal<UnCropElementCommandEventHandler, bool, bool>(true));
        Assert.False(view.IsSectionBoxActive);
        Assert.Equal((0d, 0d, 0d, 10d, 8d, 3d), Box(uiView.GetZoomCorners()));

        // Isolating level 10 hides Roof and selects level 10. The zoom goes to level 10's box,
        // (0,0,0) to (10,8,0), grown by 1, giving (-1,-1,-1) to (11,9,1).
        AddInSession.Get<IsolateInstancesHandler>().Handle(_uiApplication, view, [new ElementId(10)]);
        Assert.False(view.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, new ElementId(11)));
        Assert.Equal(10, uiDocument.Selection.GetElementIds().Single().Value);
        Assert.Equal((-1d, -1d, -1d, 11d, 9d, 1d), Box(uiView.GetZoomCorners()));

        var parameters = new ViewElementsInView3dParameters { View3D = view, ElementIds = [new ElementId(10)] };
        // ZoomTo fits the element's box exactly, with no margin.
        Assert.True(await RevitTask.RaiseGlobal<ZoomToCommandEventHandler, ViewElementsInView3dParameters, bool>(parameters));
        Assert.Equal((0d, 0d, 0d, 10d, 8d, 0d), Box(uiView.GetZoomCorners()));
        // The overview undoes isolation, section box and selection and zooms back to the whole
        // model. The document is not modifiable afterwards, so no command left its transaction
        // open.
        Assert.True(await RevitTask.RaiseGlobal<ShowOverviewCommandEventHandler, ViewElementsInView3dParameters, bool>(parameters));
        Assert.False(view.IsInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate));
        Assert.False(view.IsSectionBoxActive);
        Assert.Empty(uiDocument.Selection.GetElementIds());
        Assert.Equal((0d, 0d, 0d, 10d, 8d, 3d), Box(uiView.GetZoomCorners()));
        Assert.False(uiDocument.Document.IsModifiable);
    }

    /// <summary>
    /// In each case there is nothing to enclose: a plan view is active, element 99 does not exist,
    /// or element 1, the project information, has no bounding box. The handler still reports
    /// success and logs no error.
    /// </summary>
    [Theory]
    [InlineData(3, 11)]  // a plan view is active
    [InlineData(2, 99)]  // no such element
    [InlineData(2, 1)]   // an element without a bounding box
    public async Task CropWithNoBoxToEncloseChangesNoSectionBox(int activeViewId, int elementId)
    {
        var uiDocument = AddInSession.Open(Model);
        // The 3D view is kept before the active view is switched, so the plan-view case can check
        // that the 3D view stays uncropped.
        var view3D = (View3D)uiDocument.ActiveView;
        uiDocument.ActiveView = (View)uiDocument.Document.GetElement(new ElementId(activeViewId));
        using var log = AddInSession.CaptureLog();

        Assert.True(await RevitTask.RaiseGlobal<CropElementCommandEventHandler, int, bool>(elementId));
        Assert.False(view3D.IsSectionBoxActive);
        Assert.Null(view3D.GetSectionBox());
        Assert.Empty(log.Messages(LogEventLevel.Error));
    }

    [Fact]
    public void ATransactionLogsEachFailureOfItsCommitAndRollsBackAFailingAction()
    {
        var uiDocument = AddInSession.Open(Model);
        var view = (View3D)uiDocument.ActiveView;
        // A warning failure definition registered for this test and posted inside the first
        // transaction.
        var failureId = new FailureDefinitionId(new Guid("0a1b2c3d-4e5f-6071-8293-a4b5c6d7e8f9"));
        FailureDefinition.CreateFailureDefinition(failureId, FailureSeverity.Warning, "Section box is very small");
        using var log = AddInSession.CaptureLog();

        // The action only posts the warning. Committing logs it as one error that names the
        // definition's id and its description.
        TransactionManager.CreateTransaction(_uiApplication, "Post", () => uiDocument.Document.PostFailure(new FailureMessage(failureId)), null);
        Assert.Equal("\"0x0a1b2c3d, 0x4e5f, 0x6071, 0x82, 0x93, 0xa4, 0xb5, 0xc6, 0xd7, 0xe8, 0xf9\" - \"Section box is very small\"",
            Assert.Single(log.Messages(LogEventLevel.Error)));

        var postActionRan = false;
        // The action changes the section box and then throws. The change is rolled back, the
        // post-action is skipped, and the exception is attached to the last logged event.
        TransactionManager.CreateTransaction(_uiApplication, "Fail", () =>
        {
            view.SetSectionBox(new BoundingBoxXYZ { Min = XYZ.Zero, Max = new XYZ(1, 1, 1) });
            throw new InvalidOperationException("Fails after the change");
        }, () => postActionRan = true);
        Assert.False(view.IsSectionBoxActive);
        Assert.False(postActionRan);
        Assert.Equal("Fails after the change", log.Events.Last().Exception?.Message);
    }

    [Theory]
    [InlineData("FloorPlan", true)]
    [InlineData("Unknown", false)]
    [InlineData(null, false)]
    public void ViewTypesThatMayOpen(string? viewType, bool canOpen)
    {
        // Only a known view type may open; an unknown name or null gives false.
        Assert.Equal(canOpen, CanOpenViewSheetProvider.CheckCanOpenViewSheet(viewType));
    }
}
