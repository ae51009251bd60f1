using Cyvovio.RuleEngine;
using VelleVia.Core;
using VelleVia.Provider;
using VelleVia.ViewModels.Models;

namespace VelleVia.Utils;

/// <summary>
/// Holds the rules of the active project and which of them the user selected for validation: one
/// filter collection of all rules, one entry per rule with the rule id as its value.
/// </summary>
public class RulesSelectionProvider : IRulesSelectionProvider
{
    private readonly IRulesProvider _rulesProvider;

    public event RuleFilterChangedEventHandler? RuleFilterChangedEvent;

    public TrulyObservableCollection<FilterCollection> Filters { get; set; } = new();

    public List<Rule> Rules { get; set; } = new();

    public RulesSelectionProvider(IRulesProvider rulesProvider)
    {
        _rulesProvider = rulesProvider;
    }

    /// <summary>
    /// Loads the active project's rules and rebuilds the filters with every rule selected. When
    /// loading fails the provider keeps its previous rules.
    /// </summary>
    public async Task ReloadRules()
    {
        await _rulesProvider.GetRulesAsync(AssistData.ActiveProject?.Id);
        var rules = _rulesProvider.Rules.ToList();

        var filterCollection = new FilterCollection
        {
            Label = "Rules",
            HasSeachBox = true,
            IsExpanded = true,
            FilterData = new TrulyObservableCollection<FilterData>(rules.OrderBy(r => r.Name).Select(r => new FilterData
            {
                Name = r.Name,
                Description = r.Description,
                Value = r.Id.ToString(),
                IsSelected = true
            }))
        };
        // Every change of an entry (such as IsSelected) is passed on as a filter change.
        filterCollection.FilterData.CollectionChanged += (_, _) => RuleFilterChangedEvent?.Invoke(this, EventArgs.Empty);

        Filters.Clear();
        Filters.Add(filterCollection);
        Rules = rules;
    }
}
