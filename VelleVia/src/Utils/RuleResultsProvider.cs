using Cyvovio.RuleEngine;
using Jsonata.Net.Native.Json;
using Newtonsoft.Json;
using VelleVia.ViewModels.Models;

namespace VelleVia.Utils;

/// <summary>
/// Keeps the results of the last validation for the panels and reports.
/// </summary>
public class RuleResultsProvider : IRuleResultsProvider
{
    public event EventHandler? RuleResultsUpdated;

    /// <summary>
    /// Setting the results raises RuleResultsUpdated.
    /// </summary>
    public List<RuleResult> RuleResults
    {
        get;
        set
        {
            field = value;
            RuleResultsUpdated?.Invoke(this, EventArgs.Empty);
        }
    } = new();

    public ResultsData? ResultsData { get; set; }

    public JToken AsJtoken() => JToken.Parse(JsonConvert.SerializeObject(RuleResults));
}
