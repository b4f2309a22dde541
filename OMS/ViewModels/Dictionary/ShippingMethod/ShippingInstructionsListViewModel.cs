/*
 * Lists shipping instructions as NameDto rows, searched by free text taken from Name.
 * Initialization sets up events, loading and a fresh filter itself instead of calling the base,
 * subscribes to AddedNewShippingInstruction and starts the first load without waiting for it.
 * Delete refuses records in use, asks for confirmation and removes the row after a successful
 * server delete.
 */
using OMS.Utils.Helpers;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Windows;

namespace OMS.ViewModels.Dictionary.ShippingMethod;
using Dictionary = OMS.Resources.Dictionary;

public class ShippingInstructionsListViewModel : ListViewModel<NameDto, SearchFilterModel, NameDto>
{
    private string _name;
    private readonly OMS.Navigation.NavigationExplorer _explorer;
    private readonly MessageDialog _messageDialog;
    private readonly ShippingMethodService _shippingMethodService;

    public ShippingInstructionsListViewModel(
        ViewParams viewParams,
        ShippingMethodService shippingMethodService,
        OMS.Navigation.NavigationExplorer explorer,
        MessageDialog messageDialog,
        Messenger messenger,
        NavigationManager navigationManager) : base(viewParams, shippingMethodService, navigationManager, messenger)
    {
        _explorer = explorer;
        _messageDialog = messageDialog;
        _shippingMethodService = shippingMethodService;
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    /// <summary>
    /// Returns true at once, and the first RefreshData finishes in the background. The base
    /// InitializeInternal is not called.
    /// </summary>
    protected override Task<bool> InitializeInternal()
    {
        this.AttachEvents();
        CanLoad = true;
        // A fresh filter is created before InitFilterParams, so parameters are applied to this
        // instance.
        Filter = new();
        InitFilterParams();
        Messenger.Register<NameDto>(EventMessageTypes.AddedNewShippingInstruction, AddedNewModel, this);
        RefreshData().Forget();
        return Task.FromResult(true);
    }

    protected void AddedNewModel(NameDto value)
    {
        // Forget starts the reload without awaiting it, and the received value is not used.
        RefreshData().Forget();
    }

    public override string NoItemsMessage
    {
        get => Dictionary.l_shippingInstructionsNotFound;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // Name goes to the filter's free-text Search field, not to a name field.
        Filter.Search = Name;
    }

    protected override IEnumerable<NameDto> MapSearchResultToItems(IEnumerable<NameDto> items)
    {
        return items;
    }

    protected override void ShowEditDialog()
    {
        _explorer.ShowShippingInstructionsEdit();
    }

    protected override Task ClearFilter()
    {
        Name = null;
        // The reload is not awaited, so the returned task completes before the list has reloaded.
        RefreshData().Forget();
        return Task.CompletedTask;
    }


    #region Commands

    protected override async Task Delete()
    {
        // No selection, or a selected row without an Id, ends Delete silently.
        if (SelectedModel?.Id == null) return;

        // A record the server reports as in use is kept, and an error is shown.
        if (await _shippingMethodService.IsInUse(SelectedModel.Id.Value))
        {
            _messageDialog.Show(Dictionary.m_shippingInstructionsIsUsed, MessageType.Error);
            return;
        }

        // Only a No answer cancels; anything else goes on to the delete.
        if (_messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
        {
            return;
        }

        if (await _shippingMethodService.DeleteById(SelectedModel.Id.Value))
        {
            // The row leaves Items only on server success, while base.Delete runs either way.
            Items.Remove(SelectedModel);
        }

        await base.Delete();
    }

    #endregion
}
