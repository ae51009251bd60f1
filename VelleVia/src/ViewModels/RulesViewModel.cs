/*
 * Keeps the list of disciplines and, when one is chosen, ticks the rule filters that apply to it
 * and stores the choice in user data. ViewLoadedAction reloads the rules and then loads the
 * disciplines, and loading picks an initial discipline, which triggers the filter update. The
 * class listens to the provider's RuleFilterChangedEvent and resets the selection to the first
 * discipline, the Custom entry, when filters change outside its own update. The _handlingUpdate
 * flag tells the two apart, and Dispose removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using VelleVia.Utils;
using VelleVia.Core;
using VelleVia.ViewModels.Models;
using Cyvovio.RuleEngine.Providers;
using VelleVia.Services;
using Cyvovio.Json;
using Cyvovio.Reports;
using Cyvovio.RuleEngine;
using Jsonata.Net.Native.Json;
using Newtonsoft.Json;
using VelleVia.Ui;
using System.Threading;

namespace VelleVia.ViewModels;

public partial class RulesViewModel : ObservableObject, IDisposable
{
    private readonly NotificationService _notificationService;
    private readonly IContentDialogService _contentDialogService;
    private readonly ILookupDataProvider _lookupDataProvider;
    private readonly IUserDataProvider _userDataProvider;
    private readonly IJsonataEngine _jsonataEngine;
    /// <summary>
    /// Supplies both the rules and the filter collections whose FilterData items
    /// OnSelectedDisciplineChanged ticks.
    /// </summary>
    [ObservableProperty] private IRulesSelectionProvider _rulesSelectionProvider;
    [ObservableProperty] private ObservableCollectionFast<Discipline> _disciplines = new();
    [ObservableProperty]
    private Discipline _selectedDiscipline;

    [ObservableProperty]
    private FilterData _selectedFilterData;

    /// <summary>
    /// True only while OnSelectedDisciplineChanged is applying a discipline. If ticking a filter
    /// raises RuleFilterChangedEvent in that window, OnRuleFilterChanged ignores it instead of
    /// resetting the discipline.
    /// </summary>
    private bool _handlingUpdate;

    public RulesViewModel(IRulesSelectionProvider rulesSelectionProvider,
        NotificationService notificationService,
        IContentDialogService contentDialogService,
        ILookupDataProvider lookupDataProvider,
        IUserDataProvider userDataProvider,
        IJsonataEngine jsonataEngine)
    {
        _rulesSelectionProvider = rulesSelectionProvider;
        _notificationService = notificationService;
        _contentDialogService = contentDialogService;
        _lookupDataProvider = lookupDataProvider;
        _userDataProvider = userDataProvider;
        _jsonataEngine = jsonataEngine;
        _rulesSelectionProvider.RuleFilterChangedEvent += OnRuleFilterChanged;
        // ViewLoadedAction starts as OnViewLoaded, so whoever invokes it runs the load sequence.
        ViewLoadedAction = OnViewLoaded;
    }

    public Action ViewLoadedAction { get; set; }

    private async void OnViewLoaded()
    {
        // The rules are reloaded first, so the initial discipline selects among the new rules.
        try
        {
            await ReloadRules();
            await LoadDisciplines();
        }
        catch (Exception e)
        {
            // An async void method cannot pass exceptions to its caller, so a failure in either
            // load step ends here as an error notification.
            _notificationService.ShowError("Error", e.Message);
        }
    }

    private void OnRuleFilterChanged(object source, EventArgs args)
    {
        if (_handlingUpdate) return;

        // After LoadDisciplines the first entry is Custom with Id "0". A manual filter change
        // therefore moves the selection there, which leaves the filters as the user set them. With
        // an empty list this assigns null, and the change handler ignores it.
        SelectedDiscipline = Disciplines.FirstOrDefault();
    }

    private async Task LoadDisciplines()
    {
        var (result, data) = await _lookupDataProvider.GetLookupDataAsync("Disciplines");
        // If the lookup fails or the result is not an array, the method returns with the current
        // list untouched and makes no initial selection.
        if (!result.IsSuccessful)
        {
            return;
        }

        // In the JSONata $sort function, the comparator returns true when a pair must be swapped,
        // so disciplines come out ordered by Title ascending.
        var jsonDisciplines = _jsonataEngine.Evaluate("$sort($, function($l, $r) {$l.Title > $r.Title})", data) as JArray;
        if (jsonDisciplines == null)
        {
            return;
        }

        Disciplines.Clear();

        var orderNumber = 0;
        // Custom always takes order number 0 and each discipline gets the next number. With sorted
        // titles Arch and Mech the list becomes Custom 0, Arch 1, Mech 2, and the OrderBy keeps
        // that order. Tokens that deserialise to null are skipped and take no number.
        var items = new List<Discipline>
        {
            new()
            {
                Id = "0",
                Title = "Custom",
                OrderNumber = orderNumber++
            }
        };

        foreach (var jDiscipline in jsonDisciplines.ChildrenTokens)
        {
            var discipline = JsonConvert.DeserializeObject<Discipline>(jDiscipline.ToFlatString());
            if (discipline != null)
            {
                discipline.OrderNumber = orderNumber++;
                items.Add(discipline);
            }
        }

        foreach (var item in items.OrderBy(d=>d.OrderNumber))
        {
            Disciplines.Add(item);
        }

        SelectTheInitialDiscipline();
    }

    private void SelectTheInitialDiscipline()
    {
        if (!Disciplines.Any())
        {
            return;
        }

        //Default to first in list
        var initialDiscipline = Disciplines.FirstOrDefault();

        //Unless it is stored in user data file...
        if (_userDataProvider.Data?.LastSelectedDisciplineId is not null)
        {
            // A stored id that no longer matches any discipline falls back to the first entry.
            initialDiscipline = Disciplines.FirstOrDefault(d => d.Id == _userDataProvider.Data?.LastSelectedDisciplineId) ?? Disciplines.FirstOrDefault();
        }

        if (initialDiscipline is null)
        {
            return;
        }

        //Will trigger OnSelectedDisciplineChanged
        SelectedDiscipline = initialDiscipline;
    }

    partial void OnSelectedDisciplineChanged(Discipline value)
    {
        if (value == null)
        {
            return;
        }

        // Null is ignored and never stored. The id is written before the Custom check, so Custom
        // is remembered as well.
        _userDataProvider.Data.LastSelectedDisciplineId = value.Id;

        _handlingUpdate = true;

        // Custom keeps every filter as it is, so switching to it after a manual change does not
        // undo that change.
        if (value.Id == "0")
        {
            _handlingUpdate = false;
            return;
        }

        // Every filter collection is flattened into one list, so a rule's filter is found
        // whichever collection holds it.
        var allRulesFilters = RulesSelectionProvider.Filters.SelectMany(filterCollection => filterCollection.FilterData).ToList();
        foreach (var rule in RulesSelectionProvider.Rules)
        {
            var newRuleState = false;
            // A rule applies if it covers all disciplines or lists this discipline's Id. For
            // example, a rule listing "3" is ticked when discipline "3" is chosen and unticked for
            // "5".
            if (rule.AllDisciplines)
            {
                newRuleState = true;
            }
            else
            {
                if (rule.Disciplines.Contains(value.Id))
                {
                    newRuleState = true;
                }
            }

            // Filters are matched by their Value against the rule Id as a string. Only the first
            // match is changed, and rules without a filter are skipped.
            var filter = allRulesFilters.FirstOrDefault(r => r.Value == rule.Id.ToString());
            if (filter is not null)
            {
                filter.IsSelected = newRuleState;
            }
        }

        _handlingUpdate = false;
    }

    partial void OnSelectedFilterDataChanged(FilterData oldValue, FilterData newValue)
    {
        // This handler only writes the old and new name and selection state to the console.
        Console.WriteLine($"Old value: {oldValue?.Name} - {oldValue?.IsSelected}");
        Console.WriteLine($"New value: {newValue?.Name} - {newValue?.IsSelected}");
    }

    [RelayCommand]
    private async Task ShowInfoDialog(object content)
    {
        // The given content is shown unchanged in a dialog with a single Close button, and no
        // cancellation token is passed.
        await _contentDialogService.ShowSimpleDialogAsync(
            new SimpleContentDialogCreateOptions()
            {
                Title = "Info",
                Content = content,
                CloseButtonText = "Close"
            }, 
            CancellationToken.None
            );
    }

    [RelayCommand]
    private async Task ReloadRules()
    {
        // The filter selection is cleared first, even when no project is active and the reload is
        // skipped.
        SelectedFilterData = null;

        if (AssistData.ActiveProject == null)
        {
            // Without a project the provider is not called, and OnViewLoaded still goes on to load
            // the disciplines.
            _notificationService.ShowWarning("No project selected", "Please select a project first.");
            return;
        }

        await RulesSelectionProvider.ReloadRules();
    }

    public void Dispose()
    {
        // Removes the subscription made in the constructor, so the provider no longer holds a
        // reference to this view model.
        RulesSelectionProvider.RuleFilterChangedEvent -= OnRuleFilterChanged;
    }
}

public class Discipline
{
    /// <summary>
    /// Compared with each rule's Disciplines entries and stored as LastSelectedDisciplineId; "0" is
    /// used by the Custom entry.
    /// </summary>
    public string Id { get; set; }
    public string Code { get; set; }

    public string Title { get; set; }
    public string WorksetName { get; set; }
    /// <summary>
    /// Assigned by LoadDisciplines from the entry's position after sorting, replacing any value
    /// from the lookup data.
    /// </summary>
    public int OrderNumber { get; set; }
}
