using Cyvovio.RuleEngine;
using VelleVia.Core;
using VelleVia.ViewModels.Models;

namespace VelleVia.Utils;

// Event handler delegate raised when the rule filter changes
public delegate void RuleFilterChangedEventHandler ( object source , EventArgs args );

/// <summary>
/// Interface for provider with rule selection.
/// </summary>
public interface IRulesSelectionProvider
{
    // Event that broadcasts changes in selected rules.
    event RuleFilterChangedEventHandler? RuleFilterChangedEvent;
    /// <summary>
    /// Rule filters; changes are reported through RuleFilterChangedEvent.
    /// </summary>
    TrulyObservableCollection<FilterCollection> Filters     { get; set; }

    /// <summary>
    /// Reloads the active project's rules from the web service.
    /// </summary>
    Task ReloadRules();
    
    /// <summary>
    /// The rules last loaded for the active project.
    /// </summary>
    List<Rule> Rules { get; set; }
}
