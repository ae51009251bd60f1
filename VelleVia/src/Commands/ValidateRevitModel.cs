/*
 * Runs a model validation on a BackgroundWorker: it loads the rules and the user's filter
 * selection, extracts the model data as JSON and runs each selected rule against it in name order.
 * Progress is counted in steps, one for each extraction report and one for each rule, and is
 * raised as ValidateRevitModelProgress. When the work ends, the results are written to a JSON
 * file, or the error is logged, and DoneProcessing fires. If the configuration enables it, a
 * summary is also sent to the server.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using CYVOVIO.RevitDataExtractor;
using CYVOVIO.RevitDataExtractor.DataExtractions;
using VelleVia.Shared;
using Cyvovio.Core;
using Cyvovio.RuleEngine;
using VelleVia.Provider;
using VelleVia.Provider.Api;
using VelleVia.Provider.Models;
using VelleVia.Utils;
using VelleVia.ViewModels.Models;
using Jsonata.Net.Native.Json;
using Microsoft.Extensions.Configuration;
using Serilog;
using Timer = System.Timers.Timer;

namespace VelleVia.Commands;

public class ValidateRevitModel
{
  private readonly IRuleProcessor _ruleProcessor;
  private readonly IRulesProvider _rulesProvider;
  private readonly ISimpleJsonWriter _simpleJsonWriter;
  private readonly ILogger _logger;
  private readonly ICyvovioApiProvider _cyvovioApiProvider;
  private readonly IRulesSelectionProvider _rulesSelectionProvider;
  private readonly IUserDataProvider _userDataProvider;

  private string _revitData;
  private int _currentProcess;
  private int _totalProcesses;
  private BackgroundWorker _backgroundWorker;

  public JToken RevitDataAsJToken { get; private set; }

  List<Rule> _rules = new();
  string _currentProcessName = string.Empty;
  readonly Stopwatch _stopwatch = new();

  public event EventHandler<ValidateRevitModelProgressEventArgs> ValidateRevitModelProgress;
  public event EventHandler DoneProcessing;

  public ValidateRevitModel(IRuleProcessor ruleProcessor, IRulesProvider rulesProvider, ISimpleJsonWriter simpleJsonWriter, ILogger logger, ICyvovioApiProvider cyvovioApiProvider, IRulesSelectionProvider rulesSelectionProvider, IUserDataProvider userDataProvider)
  {
    _ruleProcessor = ruleProcessor;
    _rulesProvider = rulesProvider;
    _simpleJsonWriter = simpleJsonWriter;
    _logger = logger;
    _cyvovioApiProvider = cyvovioApiProvider;
    _rulesSelectionProvider = rulesSelectionProvider;
    _userDataProvider = userDataProvider;
  }

  /// <summary>
  /// The ProgressChanged and RunWorkerCompleted handlers are raised through the synchronization
  /// context that is captured when RunWorkerAsync is called, so subscribers get them there rather
  /// than on the worker thread.
  /// </summary>
  public void Validate()
  {
    var worker = new BackgroundWorker { WorkerReportsProgress = true };
    worker.DoWork += DoValidationWork;
    worker.ProgressChanged += ValidationProgressChanged;
    worker.RunWorkerCompleted += ValidationCompleted;
    worker.RunWorkerAsync();
  }

  void ValidationCompleted(object sender, RunWorkerCompletedEventArgs e)
  {
    // Runs after the work finishes. A run that failed, in the extraction for one, is logged and
    // writes no results; DoneProcessing hands on the RunWorkerCompletedEventArgs with its Error.
    if (e.Error != null)
    {
      AssistData.Logger.Error(e.Error, "Error in model validation");
    }
    else
    {
      _simpleJsonWriter.Write(RuleResults, "Assist_ValidationsData.json");
    }

    DoneProcessing?.Invoke(this, e);
  }

  void ValidationProgressChanged(object sender, ProgressChangedEventArgs e)
  {
    // The step counter and the name are read when the event is handled, not when ReportProgress
    // was called, so they may already have moved on.
    ValidateRevitModelProgress?.Invoke(this, new ValidateRevitModelProgressEventArgs(_currentProcess, e.ProgressPercentage, _totalProcesses, _currentProcessName));
  }

  public List<RuleResult> RuleResults {get; private set;}

  /// <summary>
  /// This runs on the worker thread. An exception thrown here ends the run and reaches
  /// ValidationCompleted as e.Error.
  /// </summary>
  private void DoValidationWork(object sender, DoWorkEventArgs e)
  {
    _stopwatch.Reset();
    _stopwatch.Start();
    _backgroundWorker = sender as BackgroundWorker;
    RuleResults = new List<RuleResult>();

    _currentProcessName = "Loading Rules";

    _rules = _rulesProvider.Rules;
    var filtersCollections = _rulesSelectionProvider.Filters;
    var rulesNames = _rules.OrderBy(r => r.Name).Select(r => r.Name).ToArray();
    _logger.Information("Rules: {Join}", string.Join(", ", rulesNames));

    _currentProcess = 0;
    // The count is the distinct selected filter values plus one, and InitRevitExtraction then adds
    // the extractor count. For example, 3 values plus 1 plus 5 extractors gives 9 steps.
    _totalProcesses = filtersCollections.SelectMany(filterCollection => filterCollection.FilterData).Where(filterData => filterData.IsSelected).DistinctBy(filterData => filterData.Value).Count() + 1; // Plus 1 = Revit extraction

    if (_totalProcesses == 0)
    {
      _currentProcessName = "Done...";
      _backgroundWorker?.ReportProgress(100);
      return;
    }

    var command = InitRevitExtraction();
    ExtractRevitData(command);

    // Null when the extraction returned nothing; the rules are then skipped and RuleResults stays
    // empty. An extraction that threw has ended the work.
    if (_revitData != null)
    {
      RevitDataAsJToken = JToken.Parse(_revitData);
      _ruleProcessor.CompanyId = _userDataProvider.UserInfo?.Company?.Id;
      _ruleProcessor.ProjectId = AssistData.ActiveProject?.Id;
      // Filter values are matched against the rule Id as a string, so a rule runs at most once
      // even when its Id is selected in several collections.
      var enabledRules = filtersCollections.SelectMany(fc => fc.FilterData).Where(f => f.IsSelected).Select(f => f.Value).ToList();
      // Select is lazy, so ToList drives it. Each rule first reports one step, then sets its name,
      // then is processed, in order of rule name.
      RuleResults = _rules.Where(r => enabledRules.Contains(r.Id.ToString())).OrderBy(r => r.Name).Select(r => { _backgroundWorker.ReportProgress(UpdateProgress()); _currentProcessName = r.Name; return _ruleProcessor.Process(r, RevitDataAsJToken); }).ToList();
    }

    _stopwatch.Stop();

    if (AssistData.Config.GetValue<bool>("SendValidationSummary"))
    {
      var validationSummary = new ValidationSummary
      {
        AnalyseNames = AssistData.ActiveProject?.Analyses.Select(a => a.Name).ToList(),
        ModelGuid = AssistData.RevitModelGuid,
        ModelName = AssistData.RevitModelName,
        NumberOfElements = RuleResults.Sum(r => r.FoundElements),
        NumberOfErrors = RuleResults.Sum(r => r.ErrorCount),
        TotalValidationTimeInMs = _stopwatch.ElapsedMilliseconds,
        ImpactCounts = GetImpactCounts(RuleResults),
        PluginVersion = VelleViaConstants.Version,
        RevitVersion = AssistData.RevitVersion
      };
      // The send blocks the worker thread until the server answers. A failed send is only logged
      // and does not fail the validation.
      var result = _cyvovioApiProvider.SendValidationSummaryResults(TokenProvider.Token, validationSummary).ConfigureAwait(false).GetAwaiter().GetResult();
      if (!result.IsSuccessful)
      {
        Log.Error("Could not send validation summary to server...");
      }
    }

    _currentProcessName = "Done...";
  }

  static List<ImpactCount> GetImpactCounts(List<RuleResult> ruleResults)
  {
    // Produces one entry for each RuleImpact value that occurs, summing errors and found elements
    // over the rules in that group.
    return ruleResults.GroupBy(ri => ri.RuleImpact).Select(g => new ImpactCount { Name = g.Key.ToString(), NumberOfElementsFailed = g.Sum(ri => ri.ErrorCount), NumberOfElementsValidated = g.Sum(ri => ri.FoundElements) }).ToList();
  }

  int UpdateProgress()
  {
    _currentProcess++;
    // With 2 of 9 steps done, 2/9*100 is 22.2, which rounds to 22.
    int percentage = (int)Math.Round((double)_currentProcess / _totalProcesses * 100);
    return percentage;
  }

  void ExtractRevitData(Command command)
  {
    // Cleared first so that data from a previous run is never used if this extraction returns
    // null.
    _revitData = null;
    try
    {
      _revitData = command.RunDataExtraction(_simpleJsonWriter);

      if (_revitData == null)
      {
        AssistData.Logger.Error("Revit data is null");
      }
    }
    catch (Exception e)
    {
      AssistData.Logger.Fatal(e, "Error in data extraction");
      // Rethrown so that the worker ends and the error is reported as e.Error.
      throw;
    }
  }

  private Command InitRevitExtraction()
  {
    var command = new Command();

    // The mode is set in a static setting before InitCommand, from the user's
    // OnlyValidateActiveElements choice.
    CommandSettings.ValidationMode = _userDataProvider.Data.OnlyValidateActiveElements ? ValidationMode.OnlyActiveElements : ValidationMode.All;

    // Subscribed before InitCommand. DataExtractors is counted only after InitCommand has run.
    command.ReportProgress += OnReportProgress;
    command.InitCommand(AssistData.Services);
    _totalProcesses += command.DataExtractors.Count();
    return command;
  }

  void OnReportProgress(object sender, Command.ReportProgressEventArgs e)
  {
    // Each report from the extraction counts as one step toward _totalProcesses.
    _backgroundWorker.ReportProgress(UpdateProgress());
    _currentProcessName = e.Progress;
  }
}
