/*
 * Wraps one sync-settings DTO as a list row whose editable last-sync dates write through to the
 * DTO and tick the row when they change. Ticking a row, by an edit or directly, calls the owning
 * ECommerceSyncSettingsViewModel's CheckSelectAll, which recomputes SelectAll and has the Save
 * command re-check whether it can run. The channel fields are read-only views of the DTO.
 */
using MireDex.Client.ViewModels;
using OMS.ECommerce.Models;
using OMS.ECommerce.Models.Enums;
using OMS.ECommerce.Models.JoltRemoteApi.Order;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Settings.Ecommerce;

public class ECommerceSyncSettingsItemViewModel : NotificationObject<ECommerceSyncSettingsDto>, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// Holds the owning list view model through WeakReferenceEx; the getter yields null when no
    /// parent was assigned or its Target is null, which is why Selected calls it with ?.
    /// </summary>
    private WeakReferenceEx<ECommerceSyncSettingsViewModel> _parentViewModel;

    /// <summary>
    /// Id is a separate settable value; it is neither read from nor written to Model.
    /// </summary>
    public long? Id { get; set; }

    public ECommerceSyncSettingsViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    private bool _selected;

    public bool Selected
    {
        get => _selected;
        // Setting Selected raises no change notification of its own; the parent's CheckSelectAll
        // raises SelectAll and asks Save again.
        set
        {
            _selected = value;
            ParentViewModel?.CheckSelectAll();
        }
    }

    /// <summary>
    /// These read-only views return null while Model is unset.
    /// </summary>
    public long? ECommerceChannelId => Model?.ECommerceChannelId;

    public string? ECommerceChannelName => Model?.ECommerceChannelName;

    public ECommerceChannelType? ChannelType => Model?.ChannelType;

    public JoltOrderStatus? OrderStatus => Model?.OrderStatus;

    /// <summary>
    /// Unlike the channel fields, the date getters read Model without ?., so Model must be assigned
    /// before they are read; the parent's MapSearchResultToItems sets it right after creating the
    /// row.
    /// </summary>
    public DateTime? LastOrdersSyncDate
    {
        get => Model.LastOrdersSyncDate;
        set
        {
            // The second expression names the DTO property that takes the value, and the row is
            // ticked only when SetProperty returns true. Example: with three rows, changing this
            // date on one row makes its Selected true, CheckSelectAll sets SelectAll false, and
            // CanSave now returns true.
            if (SetProperty(
                    () => LastOrdersSyncDate,
                    () => Model.LastOrdersSyncDate,
                    Model,
                    value))
            {
                Selected = true;
            }
        }
    }

    public DateTime? LastOrdersStatusSyncDate
    {
        get => Model.LastOrdersStatusSyncDate;
        set
        {
            if (SetProperty(
                    () => LastOrdersStatusSyncDate,
                    () => Model.LastOrdersStatusSyncDate,
                    Model,
                    value))
            {
                Selected = true;
            }
        }
    }

    public DateTime? LastProductsSyncDate
    {
        get => Model.LastProductsSyncDate;
        set
        {
            if (SetProperty(
                    () => LastProductsSyncDate,
                    () => Model.LastProductsSyncDate,
                    Model,
                    value))
            {
                Selected = true;
            }
        }
    }

    public DateTime? LastSendShipmentsSyncDate
    {
        get => Model.LastSendShipmentsSyncDate;
        set
        {
            if (SetProperty(
                    () => LastSendShipmentsSyncDate,
                    () => Model.LastSendShipmentsSyncDate,
                    Model,
                    value))
            {
                Selected = true;
            }
        }
    }

    public DateTime? LastSendInvoicesSyncDate
    {
        get => Model.LastSendInvoicesSyncDate;
        set
        {
            if (SetProperty(
                    () => LastSendInvoicesSyncDate,
                    () => Model.LastSendInvoicesSyncDate,
                    Model,
                    value))
            {
                Selected = true;
            }
        }
    }

    public DateTime? LastSendAcknowledgedOrdersSyncDate
    {
        get => Model.LastSendAcknowledgedOrdersSyncDate;
        set
        {
            if (SetProperty(
                    () => LastSendAcknowledgedOrdersSyncDate,
                    () => Model.LastSendAcknowledgedOrdersSyncDate,
                    Model,
                    value))
            {
                Selected = true;
            }
        }
    }

    public DateTime? LastReturnOrdersSyncDate
    {
        get => Model.LastReturnOrdersSyncDate;
        set
        {
            if (SetProperty(
                    () => LastReturnOrdersSyncDate,
                    () => Model.LastReturnOrdersSyncDate,
                    Model,
                    value))
            {
                // As with every date here, each assignment to Selected re-runs the parent's
                // CheckSelectAll, even when the row was already ticked.
                Selected = true;
            }
        }
    }
}
