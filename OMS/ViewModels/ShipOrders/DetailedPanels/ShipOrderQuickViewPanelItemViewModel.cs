/*
 * View model for one ship-order line in a quick-view panel. It wraps a ShipOrderItemModel and
 * exposes its fields as computed properties that read the current Model on every access. It adds
 * panel state of its own: a selection flag, row numbering and hidden flags for grouping. It
 * implements IAttentionLineItemSource by mapping the attention members onto the model's attention
 * reason. A group header keeps its child lines in ChildItems, and CollapseItemsCommand toggles
 * whether they are shown.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;

namespace OMS.ViewModels.ShipOrders.DetailedPanels
{
    public class ShipOrderQuickViewPanelItemViewModel : EditViewModel<ShipOrderItemModel>, IAttentionLineItemSource
    {
        public ShipOrderQuickViewPanelItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Tags starts as an empty collection owned by this view model and is not filled from
            // Model here.
            Tags = new ObservableCollection<TagModel>();
        }

        public bool Selected { get; set; }

        /// <summary>
        /// Set while the panel loads the lines; the panel clears it once totals are settled.
        /// </summary>
        public bool DontUpdateQty { get; set; }

        public int? RowOrderNumber { get; set; }

        public int? RowOrderNumberGroupEndNumber { get; set; }

        /// <summary>
        /// A missing dynamic dictionary area gives an empty string rather than null.
        /// </summary>
        public string Area => Model.DynamicDictionaryArea?.Name ?? string.Empty;

        public string ItemName => Model.Name;

        public string ManufacturerPartNumber => Model.Item?.ManufacturerPartNumber;

        /// <summary>
        /// Picks the first description flagged ShowAsDefault. The result is null when no
        /// description has the flag or when Descriptions is null.
        /// </summary>
        public string Description => Model.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;

        public ObservableCollection<TagModel> Tags { get; }

        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

        public decimal? Qty => Model.Qty;

        public decimal? ShippedQty => Model.ShippedQty;

        public decimal? QtyCasePack => Model.QtyCasePack;

        public decimal? CasePack => Model.CasePack;

        public ShipOrderItemStatus Status => Model.Status;

        public SaleOrderItemStatus RelatedSOItemStatus => Model.RelatedSOItemStatus;

        public NotReserveAllocationSubType RelatedSoItemNotReserveAllocationSubType => Model.RelatedSoItemNotReserveAllocationSubType;

        public TransferOrderItemStatus RelatedTransferOrderItemStatus => Model.RelatedTransferOrderItemStatus;

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        public bool IsHeader => Model.IsHeader;

        public bool IsEmptyItem => Model.IsEmptyItem;

        public ItemType ItemType => Model.ItemType;

        /// <summary>
        /// HasAttention mirrors HasAttentionNeeded; both are true exactly when the model carries an
        /// attention reason. The attention name, description and item-name members below give the
        /// interface's view of that same data.
        /// </summary>
        public bool HasAttentionNeeded => Model.AttentionNeededReason != null;

        public bool HasAttention => HasAttentionNeeded;

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        /// <summary>
        /// The only getter here that tolerates a null Model.
        /// </summary>
        public long? LineEntityId => Model?.Id;

        public string AttentionReasonName => AttentionNeededReason?.Name;

        public string AttentionReasonDescription => AttentionNeededReason?.Description;

        public string AttentionItemName => ItemName;

        /// <summary>
        /// True when the line status or the related sale-order item status is in one of the listed
        /// early states, and the related status is not ReadyToShip, Labeled, ConfirmedTransfer or
        /// Canceled. Because the exclusions test only the sale-order status, they matter only for
        /// lines matched through Status. For example, Allocated with a related ReadyToShip gives
        /// false, while Backordered with a related Picked gives true.
        /// </summary>
        public bool IsNotReadyToShipBucket =>
            (Status == ShipOrderItemStatus.ToBePrepared ||
             Status == ShipOrderItemStatus.Allocated ||
             Status == ShipOrderItemStatus.Backordered ||
             RelatedSOItemStatus == SaleOrderItemStatus.PickingToBePrepared ||
             RelatedSOItemStatus == SaleOrderItemStatus.PrintedPackingSlip ||
             RelatedSOItemStatus == SaleOrderItemStatus.Fulfilled ||
             RelatedSOItemStatus == SaleOrderItemStatus.Picked ||
             RelatedSOItemStatus == SaleOrderItemStatus.ToBePrepared) &&
            (RelatedSOItemStatus != SaleOrderItemStatus.ReadyToShip &&
             RelatedSOItemStatus != SaleOrderItemStatus.Labeled &&
             RelatedSOItemStatus != SaleOrderItemStatus.ConfirmedTransfer &&
             RelatedSOItemStatus != SaleOrderItemStatus.Canceled);

        /// <summary>
        /// Runs CollapseItems, which toggles the children's visibility.
        /// </summary>
        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

        /// <summary>
        /// A line counts as a group header when it has at least one child view model. It counts as
        /// a group child when its model has a GroupId.
        /// </summary>
        public bool IsGroupHeader => ChildItems != null && ChildItems.Count > 0;

        public bool IsGroupChild => Model.GroupId.HasValue;

        /// <summary>
        /// Both setters only store the value.
        /// </summary>
        public bool IsHidden { get => _isHidden; set => _isHidden = value; }

        public bool IsItemsHidden { get => _isItemsHidden; set => _isItemsHidden = value; }

        private bool _isItemsHidden;

        private bool _isHidden;

        private ObservableRangeCollection<ShipOrderQuickViewPanelItemViewModel> _childItems;

        public ObservableRangeCollection<ShipOrderQuickViewPanelItemViewModel> ChildItems => _childItems;

        /// <summary>
        /// Sets every child's IsHidden to the opposite of isVisible, then records the same state in
        /// IsItemsHidden for the next toggle.
        /// </summary>
        public void ChangeItemsVisibility(bool isVisible)
        {
            foreach (var vm in ChildItems)
            {
                vm.IsHidden = !isVisible;
            }

            IsItemsHidden = !isVisible;
        }

        /// <summary>
        /// Passing the current IsItemsHidden as isVisible makes this a toggle. When the children
        /// are hidden (true), they are shown and IsItemsHidden becomes false; the next call hides
        /// them again.
        /// </summary>
        private void CollapseItems()
        {
            ChangeItemsVisibility(IsItemsHidden);
        }
    }
}
