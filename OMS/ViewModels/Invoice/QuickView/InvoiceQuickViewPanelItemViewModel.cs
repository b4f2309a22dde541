/*
 * Represents one line of the invoice quick-view panel, wrapping an InvoiceItemModel and exposing
 * its fields for display with null fallbacks. Most properties read the model on each access, so
 * the view sees model changes only when matching notifications are raised, as RefreshTags does for
 * tags and attention. Grouping works through ChildItems: a row with children is a group header,
 * and collapsing sets IsHidden on each child and records the state in IsItemsHidden. Column
 * visibility flags, the row number fields and ItemsGroup are plain settable properties filled from
 * outside.
 */
using MireDex.Client.Commands;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.Invoice;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Domain.Models.OrderTimeline;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.Invoice.QuickView
{
    public class InvoiceQuickViewPanelItemViewModel : EditViewModel<InvoiceItemModel>, ICalculateSubtotalBase
    {
        private bool _isItemsHidden;
        private bool _isHidden;
        private ObservableRangeCollection<InvoiceQuickViewPanelItemViewModel> _childItems;

        public InvoiceQuickViewPanelItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public bool Selected { get; set; }
        public int? RowOrderNumber { get; set; }
        public int? RowOrderNumberGroupEndNumber { get; set; }

        /// <summary>
        /// A line without an item reads as neither header nor empty, and ItemName and
        /// ManufacturerPartNumber become null.
        /// </summary>
        public bool IsHeader => Model.Item?.IsHeader ?? false;
        public bool HasAttention => Model.AttentionNeededReason != null;
        public decimal? NotTrackableItemCost => Model.NotTrackableItemCost;
        public decimal? NotTrackableTotalCost => Model.NotTrackableTotalCost;
        public bool IsEmptyItem => Model.Item?.IsEmpty ?? false;
        /// <summary>
        /// Area falls back to an empty string rather than null.
        /// </summary>
        public string Area => Model.DynamicDictionaryArea?.Name ?? string.Empty;
        public string ItemName => Model.Item?.Name;
        public bool IsDropShip => Model.IsDropShip;
        public string ManufacturerPartNumber => Model.Item?.ManufacturerPartNumber;
        /// <summary>
        /// Takes the first description marked ShowAsDefault; null when there is none or the list is
        /// missing.
        /// </summary>
        public string Description => Model.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;
        /// <summary>
        /// Blank tags are dropped and the rest are prefixed with # and joined, so tags x, empty and
        /// y give "#x, #y"; null when no tag has text.
        /// </summary>
        public string Tags => Model.Tags != null && Model.Tags.Any(x => !string.IsNullOrEmpty(x.Text)) ? string.Join(", ", Model.Tags.Where(x => !string.IsNullOrEmpty(x.Text)).Select(x => "#" + x.Text)) : null;
        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;
        public decimal? Qty => Model.Qty;
        public decimal? Ordered => Model.OrderedQty;
        public bool HasLinkedExpenses => Model.HasLinkedExpenses;
        public decimal? Shipped => Model.ShippedQty;
        public decimal? Price => Model.Rate;
        public decimal? Amount => Model.Amount;
        /// <summary>
        /// A missing discount counts as zero while a missing amount gives null: Amount 100 with
        /// DiscountAmount 15 gives 85.
        /// </summary>
        public decimal? TotalAmount => Model.Amount - (Model.DiscountAmount ?? 0);
        public decimal? DiscountRate => Model.DiscountRate;
        public bool LinkedToConsignment => Model.LinkedToConsignment;
        public decimal? QtyCasePack => Model.QtyCasePack;
        public decimal? CasePack => Model.CasePack;
        public decimal? CasePerPallet => Model.CasePerPallet;
        public decimal? NumberOfPallets => Model.NumberOfPallets;
        /// <summary>
        /// Weight of the whole line (the model's Weight is calculated for the line quantity).
        /// </summary>
        public decimal? TotalWeight => Model.Weight;
        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;
        public bool IsSubtotal => Model.IsSubtotal;
        /// <summary>
        /// Constant false, so these rows never ask to be skipped in subtotals.
        /// </summary>
        public bool SkipSubTotal => false;
        public bool CanShowSubtotalTitle { get; set; }
        public string SubtotalDescription => Model.SubtotalDescription;
        public bool CanEditSubtotalDescription { get; set; }
        public bool CanShowSubtotalDescription { get; set; }
        /// <summary>
        /// Writes through to Model.SubtotalAmount via SetProperty, unlike the read-only
        /// pass-throughs around it.
        /// </summary>
        public decimal? SubtotalAmount { get => Model.SubtotalAmount; set => SetProperty(() => SubtotalAmount, () => Model.SubtotalAmount, Model, value); }
        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);
        /// <summary>
        /// A row is a group header only when it has at least one child; group children are marked
        /// by GroupId instead.
        /// </summary>
        public bool IsGroupHeader => ChildItems != null && ChildItems.Count > 0;
        public bool IsGroupChild => Model.GroupId.HasValue;
        /// <summary>
        /// Raises a change on every set, even when the value is unchanged.
        /// </summary>
        public bool IsHidden { get => _isHidden; set { _isHidden = value; RaisePropertyChanged(() => IsHidden); } }
        public bool IsItemsHidden { get => _isItemsHidden; set { _isItemsHidden = value; RaisePropertyChanged(() => IsItemsHidden); } }
        public ObservableRangeCollection<InvoiceQuickViewPanelItemViewModel> ChildItems => _childItems;

        // Set by the quick view panel when it builds the rows (read by the row templates).
        /// <summary>
        /// All rows of the panel this row belongs to.
        /// </summary>
        public ObservableRangeCollection<InvoiceQuickViewPanelItemViewModel> ItemsGroup { get; set; }
        public bool ShowUnitPerCaseColumn { get; set; }
        public bool ShowNumOfCasesColumn { get; set; }
        public bool ShowCasePerPallet { get; set; }
        public bool ShowNumberOfPallets { get; set; }
        public bool ShowConsignmentColumn { get; set; }
        /// <summary>
        /// True when the company shows grouped items expanded on orders.
        /// </summary>
        public bool ExpandedChildGroup { get; set; }
        public string AreaDictionaryName { get; set; }
        /// <summary>
        /// The line's order timeline results.
        /// </summary>
        public ObservableCollection<OrderTimelineResult> IssueInformation { get; } = new();

        /// <summary>
        /// Re-reads the tag and attention display of the row from its model.
        /// </summary>
        public void RefreshTags()
        {
            RaisePropertyChanged(() => Tags);
            RaisePropertyChanged(() => HasAttention);
        }

        public void ChangeItemsVisibility(bool isVisible)
        {
            // Children are hidden when isVisible is false and shown when it is true; IsItemsHidden
            // then holds the opposite of isVisible.
            foreach (var item in ChildItems)
            {
                item.IsHidden = !isVisible;
            }

            IsItemsHidden = !isVisible;
        }

        /// <summary>
        /// Toggles the group: the current hidden flag is passed as isVisible, so hidden children
        /// (true) are shown and shown children (false) are hidden.
        /// </summary>
        private void CollapseItems() => ChangeItemsVisibility(_isItemsHidden);
    }
}
