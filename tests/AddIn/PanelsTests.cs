/*
 * Exercises the rules and reports view models, the report generator and sign-in through the
 * started add-in's services. Providers and AssistData are shared across the collection, so the
 * constructor resets the user data, signs out and sets project p-1 before every test. Tests that
 * need a user call SignIn. The rules-panel tests call ViewLoadedAction and poll with WaitFor until
 * disciplines and reloaded rules arrive. Report and token tests check files under
 * AssistData.UserFolder.
 */
using Cyvovio.Json;
using Cyvovio.Reports;
using Cyvovio.RuleEngine;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Serilog.Events;
using VelleVia.Provider;
using VelleVia.Provider.Api;
using VelleVia.Provider.Models;
using VelleVia.Ui;
using VelleVia.Utils;
using VelleVia.Utils.ReportGenerator;
using VelleVia.ViewModels;
using Cyvovio.Tests.Provider;

namespace Cyvovio.Tests.AddIn;

/// <summary>
/// The rules and reports panels' view models and the sign-in, through the services of
/// the started add-in, against the web-service stand-in.
/// </summary>
[Collection("WebService")]
public class PanelsTests
{
    private readonly IServiceProvider _services;

    public PanelsTests(WebServiceFixture service)
    {
        // Starts the add-in if this fixture's URL has not started it yet, then returns its service
        // provider.
        _services = AddInSession.Services(service);
        var userDataProvider = _services.GetRequiredService<IUserDataProvider>();
        // Fresh user data and a logout keep a stored discipline or token from an earlier test from
        // carrying over.
        userDataProvider.Data = new UserDataProvider.UserData();
        userDataProvider.Logout();
        // The same project that is written into the add-in's settings.
        AssistData.ActiveProject = new Project { Id = "p-1", Name = "Office tower", Analyses = { new Analyse { Id = "a-1", Name = "Quality" } } };
    }

    private IUserDataProvider SignIn()
    {
        var userDataProvider = _services.GetRequiredService<IUserDataProvider>();
        userDataProvider.Login("anna@example.com", "anna-secret");
        return userDataProvider;
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        // Polls up to 300 times at 50 ms, about 15 seconds, then asserts the condition, so a
        // timeout fails the test instead of hanging it.
        for (var attempt = 0; attempt < 300 && !condition(); attempt++)
        {
            await Task.Delay(50);
        }

        Assert.True(condition());
    }

    /// <summary>
    /// Runs the view-loaded action and waits until both the disciplines and the reloaded rules are in.
    /// </summary>
    private static async Task LoadPanel(RulesViewModel rulesViewModel)
    {
        // Filters are cleared first, so a count of 1 can only come from this load's reload and not
        // from an earlier one.
        rulesViewModel.RulesSelectionProvider.Filters.Clear();
        rulesViewModel.ViewLoadedAction();
        await WaitFor(() => rulesViewModel.SelectedDiscipline is not null && rulesViewModel.RulesSelectionProvider.Filters.Count == 1);
    }

    /// <summary>
    /// Maps each rule name to whether it is selected; two rules with the same name would make
    /// ToDictionary throw.
    /// </summary>
    private static Dictionary<string, bool> RuleSelection(RulesViewModel rulesViewModel) =>
        rulesViewModel.RulesSelectionProvider.Filters.SelectMany(f => f.FilterData).ToDictionary(f => f.Name, f => f.IsSelected);

    private const string FireRatingRule = "Door fire rating is a known rating";
    private const string ProjectNumberRule = "Project number matches the project";

    [Fact]
    public async Task RulesPanelLoadsDisciplinesAndADisciplineSelectsItsRules()
    {
        // The stored discipline id 3 must be restored when the panel loads.
        SignIn().Data.LastSelectedDisciplineId = "3";
        var rulesViewModel = _services.GetRequiredService<RulesViewModel>();

        await LoadPanel(rulesViewModel);

        Assert.Equal(["Custom", "Architecture", "Building services", "Structure"], rulesViewModel.Disciplines.Select(d => d.Title));
        Assert.Equal("3", rulesViewModel.SelectedDiscipline.Id);

        // Structure: only the rule for all disciplines; Architecture: the fire-rating rule too.
        rulesViewModel.SelectedDiscipline = rulesViewModel.Disciplines.Single(d => d.Title == "Structure");
        Assert.Equal(new Dictionary<string, bool> { [FireRatingRule] = false, [ProjectNumberRule] = true }, RuleSelection(rulesViewModel));
        rulesViewModel.SelectedDiscipline = rulesViewModel.Disciplines.Single(d => d.Title == "Architecture");
        Assert.Equal(new Dictionary<string, bool> { [FireRatingRule] = true, [ProjectNumberRule] = true }, RuleSelection(rulesViewModel));
        // Choosing Architecture stores its id, 1, as the last selected discipline.
        Assert.Equal("1", _services.GetRequiredService<IUserDataProvider>().Data.LastSelectedDisciplineId);

        // Shown again (the lookup table is kept): the discipline selects among the reloaded rules,
        // however the two loads are timed.
        rulesViewModel.SelectedDiscipline = rulesViewModel.Disciplines.Single(d => d.Title == "Structure");
        // Each pass remembers the current filter group and discipline object, shows the panel
        // again and waits until both are replaced. The extra 100 ms lets a late load land before
        // the Structure selection is checked.
        for (var shown = 0; shown < 10; shown++)
        {
            var (filters, discipline) = (rulesViewModel.RulesSelectionProvider.Filters[0], rulesViewModel.SelectedDiscipline);
            rulesViewModel.ViewLoadedAction();
            await WaitFor(() => rulesViewModel.RulesSelectionProvider.Filters.Single() != filters && rulesViewModel.SelectedDiscipline != discipline);
            await Task.Delay(100);
            Assert.Equal(new Dictionary<string, bool> { [FireRatingRule] = false, [ProjectNumberRule] = true }, RuleSelection(rulesViewModel));
        }
        rulesViewModel.Dispose();
    }

    [Fact]
    public async Task RulesPanelAHandMadeSelectionTurnsToCustomWhichKeepsIt()
    {
        SignIn();
        var rulesViewModel = _services.GetRequiredService<RulesViewModel>();
        await LoadPanel(rulesViewModel);
        rulesViewModel.SelectedDiscipline = rulesViewModel.Disciplines.Single(d => d.Title == "Architecture");

        // Unselecting one rule by hand no longer matches Architecture's selection, so the
        // discipline turns to Custom while the hand-made selection stays.
        rulesViewModel.RulesSelectionProvider.Filters.SelectMany(f => f.FilterData).Single(f => f.Name == FireRatingRule).IsSelected = false;

        Assert.Equal("Custom", rulesViewModel.SelectedDiscipline.Title);
        Assert.Equal(new Dictionary<string, bool> { [FireRatingRule] = false, [ProjectNumberRule] = true }, RuleSelection(rulesViewModel));
        rulesViewModel.Dispose();
    }

    [Theory]
    [InlineData(null, "Custom")]
    [InlineData("no-longer-there", "Custom")]
    public async Task RulesPanelSelectsTheStoredDisciplineOrTheFirst(string? storedId, string expectedTitle)
    {
        // With no stored id, or one that is no longer among the disciplines, the first discipline,
        // Custom, is chosen.
        SignIn().Data.LastSelectedDisciplineId = storedId;
        var rulesViewModel = _services.GetRequiredService<RulesViewModel>();

        await LoadPanel(rulesViewModel);

        Assert.Equal(expectedTitle, rulesViewModel.SelectedDiscipline.Title);
        rulesViewModel.Dispose();
    }

    [Fact]
    public async Task RulesPanelReloadWithoutAProjectWarns()
    {
        SignIn();
        // With no active project, reloading must warn and leave the rule list empty.
        AssistData.ActiveProject = null;
        var rulesViewModel = _services.GetRequiredService<RulesViewModel>();
        rulesViewModel.RulesSelectionProvider.Rules = new List<Rule>();
        using var log = AddInSession.CaptureLog();

        await rulesViewModel.ReloadRulesCommand.ExecuteAsync(null);

        Assert.Empty(rulesViewModel.RulesSelectionProvider.Rules);
        Assert.Equal("\"No project selected\": \"Please select a project first.\"", Assert.Single(log.Messages(LogEventLevel.Warning)));
        rulesViewModel.Dispose();
    }

    [Fact]
    public async Task RulesPanelInfoDialogReachesTheDialogService()
    {
        var dialogs = new RecordingContentDialogService();
        // The recording service is passed explicitly, so it is used in place of the registered
        // dialog service.
        var rulesViewModel = ActivatorUtilities.CreateInstance<RulesViewModel>(_services, (IContentDialogService)dialogs);

        await rulesViewModel.ShowInfoDialogCommand.ExecuteAsync("How rules are chosen");

        var options = Assert.Single(dialogs.Shown);
        Assert.Equal(("Info", "How rules are chosen", "Close"), (options.Title, options.Content, options.CloseButtonText));
    }

    /// <summary>
    /// Records each dialog's options and completes at once, so the command can be awaited with no
    /// UI.
    /// </summary>
    private class RecordingContentDialogService : IContentDialogService
    {
        public List<SimpleContentDialogCreateOptions> Shown { get; } = new();

        public Task ShowSimpleDialogAsync(SimpleContentDialogCreateOptions options, CancellationToken cancellationToken)
        {
            Shown.Add(options);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// 3 + 4 = 7 elements found, 2 errors, and one rule with errors: the numbers the template test
    /// expects.
    /// </summary>
    private static List<RuleResult> SomeRuleResults() =>
    [
        new() { RuleName = "Doors", RuleImpact = RuleImpact.High, FoundElements = 3, ErrorCount = 2 },
        new() { RuleName = "Walls", RuleImpact = RuleImpact.Low, FoundElements = 4, ErrorCount = 0 }
    ];

    [Fact]
    public async Task ReportsPanelWritesAPdfFromTemplateMetadataAndTheme()
    {
        SignIn();
        AssistData.RevitModelName = "Tower.rvt";
        _services.GetRequiredService<IRuleResultsProvider>().RuleResults = SomeRuleResults();
        var reportsViewModel = _services.GetRequiredService<ReportsViewModel>();
        var reportFolder = Path.Combine(AssistData.UserFolder, "BrowserTemp");
        // Files already present are noted, so the single new PDF can be found by difference.
        var before = Directory.GetFiles(AssistData.UserFolder, "*.pdf", SearchOption.AllDirectories);
        using var log = AddInSession.CaptureLog();

        await reportsViewModel.LoadProjectTemplatesCommand.ExecuteAsync(null);
        Assert.Equal(["Issue list", "Validation summary"], reportsViewModel.ReportTemplates.Select(t => t.Name));
        Assert.Equal("Issue list", reportsViewModel.SelectedReport.Name);

        await reportsViewModel.GenerateReportCommand.ExecuteAsync(null);

        Assert.Empty(log.Messages(LogEventLevel.Error));
        // Generating the report puts the plain theme into the user folder.
        Assert.True(File.Exists(Path.Combine(AssistData.UserFolder, "Themes", "plain", "style.css")));
        var report = Assert.Single(Directory.GetFiles(AssistData.UserFolder, "*.pdf", SearchOption.AllDirectories).Except(before));
        Assert.StartsWith(reportFolder, report);
        Assert.Contains("Report Issue list - ", report);
        // A PDF file starts with the bytes %PDF.
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(report), 0, 4));
        File.Delete(report);
    }

    [Fact]
    public async Task ReportsFillTheTemplateFromTheValidationMetadataWithTheTheme()
    {
        var themeFolder = Directory.CreateTempSubdirectory("themes-").FullName;
        Directory.CreateDirectory(Path.Combine(themeFolder, "plain"));
        File.WriteAllText(Path.Combine(themeFolder, "plain", "style.css"), "h1 { color: navy; }");
        AssistData.RevitModelName = "Tower.rvt";
        _services.GetRequiredService<IRuleResultsProvider>().RuleResults = SomeRuleResults();
        var metadataProvider = _services.GetRequiredService<IMetadataProvider>();
        // Builds the metadata from the current rule results and the active project before the
        // template is filled.
        await metadataProvider.CreateMetaData();
        // Uses project name, model name, totals and a JSONata count of rules with errors, which
        // should render as Office tower, Tower.rvt, 2 errors in 7 elements and 1 failing rule.
        var template = "# {{ProjectName}}\n\nModel {{ModelName}}: {{ErrorCount}} errors in {{FoundElements}} elements, {{$count(Rules[ErrorCount > 0])}} failing rule.";

        // No browser path is given; the Markdown report's content is read back as UTF-8 HTML with
        // the theme's CSS in a style element.
        var report = await new ReportGenerator(themeFolder, null).Generate(new ReportRequest
        {
            Template = new ReportMdTemplate(template, "plain", ""),
            Data = new ReportRequestJTokenData(metadataProvider.MetaData),
            Type = ReportType.Markdown
        });

        var html = System.Text.Encoding.UTF8.GetString(report.Content);
        Assert.Contains("<style>h1 { color: navy; }</style>", html);
        Assert.Contains("<h1 id=\"office-tower\">Office tower</h1>", html);
        Assert.Contains("<p>Model Tower.rvt: 2 errors in 7 elements, 1 failing rule.</p>", html);
        // AllData holds both rule results while MetaData holds none of them, so the counts are 2
        // and 0.
        Assert.Equal((2, 0), (metadataProvider.AllData.GetValue<int>("$count(RuleResults)"), metadataProvider.MetaData.GetValue<int>("$count(RuleResults)")));
        Directory.Delete(themeFolder, true);
    }

    [Fact]
    public async Task ReportsPanelShowsTheErrorWhenAStepFails()
    {
        SignIn();
        // A browser path that does not exist makes generation fail; the panel must log one error
        // and write no PDF.
        var reportsViewModel = ActivatorUtilities.CreateInstance<ReportsViewModel>(_services,
            (IReportGenerator)new ReportGenerator(Path.Combine(AssistData.UserFolder, "Themes"), "/nonexistent/chromium"));
        var before = Directory.GetFiles(AssistData.UserFolder, "*.pdf", SearchOption.AllDirectories);
        await reportsViewModel.LoadProjectTemplatesCommand.ExecuteAsync(null);
        using var log = AddInSession.CaptureLog();

        await reportsViewModel.GenerateReportCommand.ExecuteAsync(null);

        Assert.StartsWith("\"Error\": \"Error generating report.", Assert.Single(log.Messages(LogEventLevel.Error)));
        Assert.Equal(before, Directory.GetFiles(AssistData.UserFolder, "*.pdf", SearchOption.AllDirectories));
    }

    [Theory]
    [InlineData("anna@example.com", "anna-secret", "Example Engineering")]
    [InlineData("anna@example.com", "wrong", null)]
    public void SignInWithRightAndWrongCredentials(string email, string password, string? company)
    {
        var userDataProvider = _services.GetRequiredService<IUserDataProvider>();

        // A wrong password leaves UserInfo null and the token empty; the right one sets both.
        userDataProvider.Login(email, password);

        Assert.Equal(company, userDataProvider.UserInfo?.Company.Name);
        Assert.Equal(company is not null, TokenProvider.Token.Length > 0);
    }

    [Fact]
    public void SignInTokenIsKeptEncryptedUsedAgainAndClearedByLogout()
    {
        SignIn();
        var token = TokenProvider.Token;
        // The token on disk must differ from the one in memory and decrypt back to it.
        var stored = (string)JObject.Parse(File.ReadAllText(Path.Combine(AssistData.UserFolder, "UserData.json")))["Token"];
        Assert.NotEqual(token, stored);
        Assert.Equal(token, TokenProvider.DecryptedToken(stored));

        // The in-memory token is cleared and a new provider is used, so signing in can only come
        // from the stored file.
        TokenProvider.Token = string.Empty;
        var restarted = ActivatorUtilities.CreateInstance<UserDataProvider>(_services);
        restarted.LoadData();
        restarted.TryLoginWithToken();
        Assert.Equal((token, "Example Engineering"), (TokenProvider.Token, restarted.UserInfo.Company.Name));

        restarted.Logout();
        Assert.Equal((string.Empty, null), (TokenProvider.Token, restarted.UserInfo));
        // Logging out also clears the stored token, so a new provider loads none.
        var afterLogout = ActivatorUtilities.CreateInstance<UserDataProvider>(_services);
        afterLogout.LoadData();
        Assert.Null(afterLogout.Data.Token);
    }

    [Fact]
    public void SignInWithAStoredTokenTheServiceDoesNotKnowOrWithoutTheServiceStaysSignedOut()
    {
        var userDataProvider = _services.GetRequiredService<IUserDataProvider>();
        // A token the web service never issued is saved to the user data file, then cleared from
        // memory so that only the file carries it.
        TokenProvider.Token = "not-handed-out";
        userDataProvider.SaveData();
        TokenProvider.Token = string.Empty;
        // Nothing listens on this port.
        var offline = new UserDataProvider(new CyvovioApiProvider("http://127.0.0.1:9/api/", Serilog.Core.Logger.None), Serilog.Core.Logger.None);
        offline.LoadData();

        userDataProvider.TryLoginWithToken();
        offline.TryLoginWithToken();

        // Neither provider signs in: the rejected token leaves no token and no user info, and the
        // unreachable service leaves no user info.
        Assert.Equal((string.Empty, null), (TokenProvider.Token, userDataProvider.UserInfo));
        Assert.Null(offline.UserInfo);
    }
}
