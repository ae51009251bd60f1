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
    /// Reloads the rules from the rules directory.
    /// </summary>
    Task ReloadRules();
    
    /// <summary>
    /// Rules currently loaded from the rules directory.
    /// </summary>
    List<Rule> Rules { get; set; }
}
