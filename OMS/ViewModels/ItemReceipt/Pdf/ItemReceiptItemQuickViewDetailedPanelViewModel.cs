/*
 * Wraps one item receipt line for the quick view. It exposes display text, quantities and amounts,
 * plus the subtotal members of ICalculateSubtotalBase. A line that has child items acts as a group
 * header whose children can be hidden and shown together.
 */
using OMS.Domain.Models.ItemReceipt;
using MireDex.Client.Commands;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Interfaces;
using MireDex.Client.ViewModels;
using System.Linq;

namespace OMS.ViewModels.ItemReceipt.Pdf
{
    public class ItemReceiptItemQuickViewDetailedPanelViewModel : NotificationObject<ItemReceiptItemModel>, ICalculateSubtotalBase
    {
        #region Private Fields

        private bool _isItemsHidden;
        private bool _isHidden = false;
        private ObservableRangeCollection<ItemReceiptItemQuickViewDetailedPanelViewModel> _childItems;

        #endregion

        #region Commands
        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);
        #endregion

        #region Public Properties

        /// <summary>
        /// Auto-properties here raise no change notification; only IsHidden, IsItemsHidden,
        /// ChildItems and the subtotal setters do.
        /// </summary>
        public bool Selected { get; set; }

        public int? RowOrderNumber { get; set; }

        public int? RowOrderNumberGroupEndNumber { get; set; }

        /// <summary>
        /// Area falls back to an empty string, while the other text properties return null when
        /// their source is missing.
        /// </summary>
        public string Area => Model.DynamicDictionaryArea?.Name ?? string.Empty;

        public string ItemName => Model.ItemName;

        /// <summary>
        /// Uses the first description flagged ShowAsDefault; without one the row shows no
        /// description.
        /// </summary>
        public string Description => Model.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;

        /// <summary>
        /// Keeps only non-empty tag texts, prefixes each with "#" and joins them. Example: tags
        /// "a", "", "b" give "#a, #b". No tags, or only empty ones, give null.
        /// </summary>
        public string Tags => Model.Tags?.Any(x => !string.IsNullOrEmpty(x.Text)) != true ? null
            : string.Join(", ", Model.Tags.Where(x => !string.IsNullOrEmpty(x.Text)).Select(x => "#" + x.Text));

        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

        public decimal? OriginalQty => Model.PurchaseOrderItemQty;

        public decimal? Qty => Model.Qty;

        public decimal? ItemCost => Model.ItemCost;

        public decimal? Amount => Model.Amount;

        public bool IsHeader => Model.Item?.IsHeader ?? false;

        public string Location => Model.InventoryLocation?.Name;

        /// <summary>
        /// A header is detected from the children actually attached, while a child is detected from
        /// the model's GroupId. The two are set independently.
        /// </summary>
        public bool IsGroupHeader => ChildItems?.Count > 0;

        public bool IsGroupChild => Model.GroupId.HasValue;

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                _isHidden = value;
                RaisePropertyChanged(() => IsHidden);
            }
        }

        public bool IsItemsHidden
        {
            get => _isItemsHidden;
            set
            {
                _isItemsHidden = value;
                RaisePropertyChanged(() => IsItemsHidden);
            }
        }

        public ObservableRangeCollection<ItemReceiptItemQuickViewDetailedPanelViewModel> ChildItems { get => _childItems; set { _childItems = value; RaisePropertyChanged(() => ChildItems); } }

        #endregion

        #region Public Methods

        public bool IsSubtotal => Model.IsSubtotal;

        /// <summary>
        /// Subtotal rows built from this class are never skipped by the subtotal logic.
        /// </summary>
        public bool SkipSubTotal => false;

        public decimal? SubtotalAmount
        {
            get => Model.SubtotalAmount;
            set => SetProperty(() => SubtotalAmount, () => Model.SubtotalAmount, Model, value);
        }

        public string SubtotalDescription
        {
            get => Model.SubtotalDescription;
            set => SetProperty(() => SubtotalDescription, () => Model.SubtotalDescription, Model, value);
        }

        public bool CanEditSubtotalDescription => true;

        public bool CanShowSubtotalDescription => true;

        /// <summary>
        /// Total equals the row's own Amount.
        /// </summary>
        public decimal? TotalAmount => Model.Amount;

        /// <summary>
        /// Sets every child's IsHidden to the opposite of isVisible and records the same state on
        /// the header. ChildItems must be assigned, since the loop enumerates it directly.
        /// </summary>
        public void ChangeItemsVisibility(bool isVisible)
        {
            foreach (var childItem in ChildItems)
            {
                childItem.IsHidden = !isVisible;
            }

            IsItemsHidden = !isVisible;
        }
        #endregion

        #region Private Methods

        private void CollapseItems()
        {
            // Passing the current hidden flag as the visibility toggles the group. Hidden children
            // (true) become visible, and visible ones become hidden.
            ChangeItemsVisibility(IsItemsHidden);
        }

        #endregion
    }
}
