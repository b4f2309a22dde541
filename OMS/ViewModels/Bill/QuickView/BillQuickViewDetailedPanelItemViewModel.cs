/*
 * Wraps one BillItemModel as a row of the bill quick view's detailed panel, exposing read-only
 * display values taken from the model and its related objects. Rows can form groups: a header row
 * holds its children in ChildItems, and CollapseItemsCommand shows or hides them together. Each
 * child's IsHidden and the header's IsItemsHidden are the shared state for this, and both raise
 * change notifications. The parent panel is held only through a weak reference.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.OrderDescription;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Dictionaries.Currency;
using System;

namespace OMS.ViewModels.Bill.QuickView
{
    public class BillQuickViewDetailedPanelItemViewModel : EditViewModel<BillItemModel>
    {
        /// <summary>
        /// Weak reference to the owning panel; ParentViewModel returns null when it was never
        /// assigned or the reference yields no target.
        /// </summary>
        private WeakReferenceEx<BillQuickViewDetailedPanelViewModel> _parentViewModel;
        private bool _isItemsHidden;
        private bool _isHidden;
        private ObservableRangeCollection<BillQuickViewDetailedPanelItemViewModel> _childItems;

        public BillQuickViewDetailedPanelItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }
        public BillQuickViewDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BillQuickViewDetailedPanelViewModel>(value);
        }
        public int? RowOrderNumber { get; set; }

        public int? RowOrderNumberGroupEndNumber { get; set; }

        public string Area => Model.DynamicDictionaryArea?.Name ?? string.Empty;

        public string ItemName => Model.Item?.Name;

        public string Description
        {
            get
            {
                var descriptions = Model.Descriptions;
                // Only a description whose ShowAsDefault is exactly true counts; if none matches,
                // or the list is null, the result is null.
                return descriptions?.FirstOrDefault(x => x.ShowAsDefault == true)?.Text;
            }
        }

        public string Tags
        {
            get
            {
                // Tags with null or empty text are skipped, and null is returned when no tag
                // remains. For tags "a", "" and "b" the result is "#a, #b".
                if (Model.Tags == null || !Model.Tags.Any(x => !string.IsNullOrEmpty(x.Text)))
                    return null;

                return string.Join(", ", Model.Tags.Where(x => !string.IsNullOrEmpty(x.Text)).Select(x => $"#{x.Text}"));
            }
        }

        public decimal? PurchaseOrderItemQty => Model.PurchaseOrderItemQty;

        public decimal? Qty => Model.Qty;

        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

        public string Location => Model.InventoryLocation?.Name;

        public decimal? Cost => Model.ActualCost;

        public decimal? Amount => Model.Amount;

        /// <summary>
        /// Reads the flag on the linked Item, whereas IsFake below reads the model's own IsHeader.
        /// </summary>
        public bool IsHeader => Model.Item?.IsHeader ?? false;

        public bool HasAttention => Model.AttentionNeededReason != null;

        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

        /// <summary>
        /// A row counts as a group header only once a non-empty ChildItems collection has been
        /// assigned.
        /// </summary>
        public bool IsGroupHeader => ChildItems != null && ChildItems.Count > 0;

        public bool IsGroupChild => Model.GroupId.HasValue;

        //Flag to hide items that are in a group
        public bool IsHidden
        {
            get => _isHidden;
            // The change notification lets bound views hide or show this row when its group is
            // collapsed or expanded.
            set { _isHidden = value; RaisePropertyChanged(() => IsHidden); }
        }
        public bool IsItemsHidden
        {
            get => _isItemsHidden;
            set { _isItemsHidden = value; RaisePropertyChanged(() => IsItemsHidden); }
        }
        public ObservableRangeCollection<BillQuickViewDetailedPanelItemViewModel> ChildItems
        {
            get => _childItems;
            set => _childItems = value;
        }

        /// <summary>
        /// Currency of the bill, for the amounts of this row.
        /// </summary>
        public CurrencyDto Currency { get; set; }

        /// <summary>
        /// Lines kept only as part of this row's group (OnlyAsGroup mode).
        /// </summary>
        public ObservableRangeCollection<BillItemModel> Expenses { get; set; }

        /// <summary>
        /// A header row of a group, not a real item line.
        /// </summary>
        public bool IsFake => Model.IsHeader;

        public string Name => ItemName;

        public string AttentionNeededReasonName => Model.AttentionNeededReason?.Name;

        public string AttentionNeededReasonDescription => Model.AttentionNeededReason?.Description;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;
        /// <summary>
        /// Walks ChildItems, so it suits only rows whose ChildItems is set. It hides or shows every
        /// child first and then records the group state in IsItemsHidden.
        /// </summary>
        public void ChangeItemsVisibility(bool isVisible)
        {
            foreach (var item in ChildItems)
            {
                item.IsHidden = !isVisible;
            }

            IsItemsHidden = !isVisible;
        }

        /// <summary>
        /// Toggles the group. When IsItemsHidden is true, passing it as isVisible shows the
        /// children and resets the flag to false. When it is false, the children are hidden.
        /// </summary>
        private void CollapseItems() => ChangeItemsVisibility(IsItemsHidden);
    }
}
