/*
 * Holds a list of rule results and optional results data, and raises RuleResultsUpdated when they
 * change. AsJtoken returns them as a Jsonata JToken.
 */
using Cyvovio.RuleEngine;
using VelleVia.ViewModels.Models;
using Jsonata.Net.Native.Json;

namespace VelleVia.Utils;

public interface IRuleResultsProvider
{
    // Event that broadcasts changes in rule results.
    event EventHandler? RuleResultsUpdated;
    List<RuleResult>    RuleResults    { get; set; }
    ResultsData?        ResultsData    { get; set; }
    JToken              AsJtoken();
}
