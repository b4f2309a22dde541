/*
 * Loads sync-settings rows through the channel service, wraps each DTO in a row view model that
 * points back here, and saves the ticked rows' DTOs in one call. Row ticks drive SelectAll and the
 * Save command's enabled state through CheckSelectAll.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models;
using OMS.Remote.Services.ECommerce;
using OMS.Navigation;
using OMS.Remote.Services.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Settings.Ecommerce;

public partial class ECommerceSyncSettingsViewModel : ListViewModel<ECommerceSyncSettingsDto,
    SearchFilterModel, ECommerceSyncSettingsItemViewModel>
{
    private readonly ECommerceChannelService _service;
    private readonly NavigationExplorer _navigationExplorer;

    public ECommerceSyncSettingsViewModel(
        ViewParams viewParams,
        ECommerceChannelService service,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer)
        : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _navigationExplorer = navigationExplorer;
    }

    /// <summary>
    /// This is a lazy iterator, so rows are resolved and wired only when the sequence is
    /// enumerated. Each row gets Model before it is returned, which the row's date getters rely on.
    /// </summary>
    protected override IEnumerable<ECommerceSyncSettingsItemViewModel> MapSearchResultToItems(
        IEnumerable<ECommerceSyncSettingsDto> items)
    {
        foreach (var item in items)
        {
            var vm = DependencyLocatorBase.Resolve<ECommerceSyncSettingsItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model = item;

            yield return vm;
        }
    }

    public SimpleAsyncDelegateCommand SaveCommand =>
        GetAsyncCommand(() => SaveCommand, Save, CanSave);

    private ECommerceSyncSettingsItemViewModel _selectedModel;

    public override ECommerceSyncSettingsItemViewModel SelectedModel
    {
        get => _selectedModel;
        set => SetProperty(() => SelectedModel, ref _selectedModel, value);
    }

    private bool _selectAll;

    public bool SelectAll
    {
        get => _selectAll;
    }

    public void CheckSelectAll()
    {
        // All is true on an empty Items, so SelectAll reads true when there are no rows while
        // CanSave stays false. RaiseCanExecuteChanged makes SaveCommand re-query CanSave.
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Sends the selected rows (the ones whose dates were edited or ticked) to the server.
    /// </summary>
    private async Task Save()
    {
        // Only the DTOs are sent, and the rows' Selected flags are left as they are after the
        // call.
        await _service.UpdateSyncFromSettings(Items.Where(x => x.Selected).Select(x => x.Model).ToList());
    }

    protected bool CanSave()
    {
        return Items.Any(x => x.Selected);
    }
}
