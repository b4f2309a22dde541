/*
 * Describes one item type's row in a replace-on-sync setting. The row holds whether replacement is
 * enabled and which selling item replaces the type, with change notifications for both.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings;

public class ReplaceOnSyncItemTypeRowViewModel : NotificationObject
{
    public ItemType ItemType { get; set; }

    /// <summary>
    /// Computed from the enum description on each read. ItemType raises no change notification, so
    /// the shown name updates only when it is read again.
    /// </summary>
    public string ItemTypeName => ItemType.GetEnumDescription();

    private bool _enabled;

    public bool Enabled { get => _enabled; set => SetProperty(() => Enabled, ref _enabled, value); }

    private SellingItemModel _selectedReplacementItem;

    public SellingItemModel SelectedReplacementItem { get => _selectedReplacementItem; set => SetProperty(() => SelectedReplacementItem, ref _selectedReplacementItem, value); }
}
