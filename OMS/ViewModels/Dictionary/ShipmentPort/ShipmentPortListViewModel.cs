/*
 * Lists shipment ports, filtered by name and optional port type, with the filter built from these
 * view fields in ApplySearchParams before each search. Initialization subscribes to
 * ShipmentPortDtoAdd, so every port saved by the edit view reloads the list. Delete refuses ports
 * the server reports as in use, asks for confirmation, deletes on the server, and drops the row
 * locally only when the server reports success.
 */
using OMS.Utils.Helpers;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Windows;

namespace OMS.ViewModels.Dictionary.ShipmentPort;
using Dictionary = OMS.Resources.Dictionary;

public class ShipmentPortListViewModel : ListViewModel<ShipmentPortDto, ShipmentPortFilter, ShipmentPortDto>
{
    private string _name;
    private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ShipmentPortService _shipmentPortService;
    /// <summary>
    /// Null leaves Filter.Type null.
    /// </summary>
    private ShipmentPortType? _shipmentPortType;

    public ShipmentPortListViewModel(
        ViewParams viewParams,
        ShipmentPortService shipmentPortService,
        MessageDialog messageDialog,
        Messenger messenger,
        OMS.Navigation.NavigationExplorer navigationExplorer,
        NavigationManager navigationManager) : base(viewParams, shipmentPortService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _shipmentPortService = shipmentPortService;
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public ShipmentPortType? ShipmentPortType
    {
        get => _shipmentPortType;
        set => SetProperty(ref _shipmentPortType, value);
    }

    protected override Task<bool> InitializeInternal()
    {
        // The subscription is registered with this view model as its owner, before the base
        // initialization runs.
        Messenger.Register<ShipmentPortDto>(EventMessageTypes.ShipmentPortDtoAdd, AddedNewModel, this);
        return base.InitializeInternal();
    }

    protected void AddedNewModel(ShipmentPortDto value)
    {
        // Forget starts the reload without awaiting it, so the message handler returns at once.
        // The received port itself is not used.
        RefreshData().Forget();
    }

    public override string NoItemsMessage
    {
        get => Dictionary.l_ShipmentPortNotFound;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // Runs after the base so these view fields take the final say in Filter.
        Filter.Name = Name;
        Filter.Type = ShipmentPortType;
    }

    protected override IEnumerable<ShipmentPortDto> MapSearchResultToItems(IEnumerable<ShipmentPortDto> items)
    {
        // Search results are already ShipmentPortDto, so they pass through unchanged.
        return items;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowShipmentPortEdit();
    }

    protected override async Task ClearFilter()
    {
        Name = null;
        ShipmentPortType = null;
        // Both filter fields are cleared before the awaited reload, so it searches unfiltered.
        await RefreshData();
    }


    #region Commands

    protected override async Task Delete()
    {
        // Does nothing when no row is selected or the selected row has no Id.
        if (SelectedModel?.Id == null) return;

        // A port in use shows an error and is kept.
        if (await _shipmentPortService.IsInUse(SelectedModel.Id.Value))
        {
            _messageDialog.Show(Dictionary.m_ShipmentPortIsUsed, MessageType.Error);
            return;
        }

        // Only an explicit No cancels, and the result is compared to No alone.
        if (_messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
        {
            return;
        }

        if (await _shipmentPortService.DeleteById(SelectedModel.Id.Value))
        {
            // The row is removed only on server success, but base.Delete runs in every case that
            // gets this far.
            Items.Remove(SelectedModel);
        }

        await base.Delete();
    }

    #endregion
}
