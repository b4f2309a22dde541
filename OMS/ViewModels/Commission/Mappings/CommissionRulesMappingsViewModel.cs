/*
 * Loads every commission rules mapping, wraps each in an item view model and keeps the full list
 * in _allItems. Items holds the visible subset. Toggling ShowWithEmptyPriority rebuilds Items, and
 * Save sends the models from the full list and then closes the window.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.CommissionSettings;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Commission.Mappings;

public class CommissionRulesMappingsViewModel : BaseViewModel
{
    private readonly CommissionService _commissionService;
    private IList<CommissionRulesMappingsItemViewModel> _allItems;
    private ObservableRangeCollection<CommissionRulesMappingsItemViewModel> _items;
    private CommissionRulesMappingsItemViewModel _selectedItem;
    private bool _showWithEmptyPriority;


    public CommissionRulesMappingsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, CommissionService commissionService)
        : base(navigationManager, messenger, viewParams)
    {
        _commissionService = commissionService;
    }

    public DelegateCommand SaveCommand =>
        GetCommand(() => SaveCommand, (BaseChildControl window) => Save(window), CanSave);

    public ObservableRangeCollection<CommissionRulesMappingsItemViewModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }
    public CommissionRulesMappingsItemViewModel SelectedItem => _selectedItem;
    public bool ShowWithEmptyPriority
    {
        get => _showWithEmptyPriority;
        set
        {
            if (SetProperty(() => ShowWithEmptyPriority, ref _showWithEmptyPriority, value))
                FilterItems();
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        var r = await base.InitializeInternal();
        // The loader starts after base initialization and always stops in finally, even if loading
        // the mappings fails.
        Wait(true);

        try
        {
            var data = await _commissionService.GetAllMappings();
            _allItems = data.Select(x =>
            {
                var viewModel = DependencyLocatorBase.Initialize<CommissionRulesMappingsItemViewModel>();
                viewModel.Model = x;
                return viewModel;
            }).ToList();

            // The loader is passed as false here because InitializeInternal is already showing it.
            FilterItems(false);
        }
        finally
        {
            Wait(false);
        }

        return r;
    }

    private void FilterItems(bool showLoader = true)
    {
        if (showLoader)
        {
            Wait(true);
        }

        try
        {
            // Rows are hidden by a null Priority, read from each model. For example, with 5
            // mappings of which 2 have no priority, the hidden view shows 3.
            Items = ShowWithEmptyPriority ?
                new ObservableRangeCollection<CommissionRulesMappingsItemViewModel>(_allItems) : new ObservableRangeCollection<CommissionRulesMappingsItemViewModel>(_allItems.Where(x => x.Priority.HasValue));
        }
        finally
        {
            if (showLoader)
            {
                Wait(false);
            }
        }
    }

    private bool CanSave(BaseChildControl window)
    {
        // Only visible rows are checked, and a null Items disables saving.
        return Items?.All(x => x.IsValid()) ?? false;
    }

    private async void Save(BaseChildControl window)
    {
        Wait(true);

        try
        {
            // _allItems is saved, so rows hidden by the priority filter are sent too, with their
            // current values.
            var items = _allItems.Select(x => x.Model).ToList();
            await _commissionService.SaveMappings(items);
        }
        finally
        {
            Wait(false);
        }

        // The window closes only after SaveMappings completes without throwing.
        NavigationManager.CloseWindow(window, new CloseParameter {IsCancel = false });
    }
}
