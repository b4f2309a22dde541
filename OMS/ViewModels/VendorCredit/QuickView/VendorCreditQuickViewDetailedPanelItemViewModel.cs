/*
 * Backs one row of a vendor credit quick-view panel, exposing read-only display values drawn from
 * a VendorCreditItemModel and letting a row hide or show its child rows. The parent panel is held
 * through a WeakReferenceEx, and NotNeedShowItemLocation reads the parent's model, so
 * ParentViewModel must be assigned before that property is read. Collapsing flips IsItemsHidden
 * and sets IsHidden on each entry of ChildItems, and both setters raise change notifications.
 */
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using System;

namespace OMS.ViewModels.VendorCredit.QuickView
{
    public class VendorCreditQuickViewDetailedPanelItemViewModel : EditViewModel<VendorCreditItemModel>
    {
        /// <summary>
        /// Null until ParentViewModel is first assigned, in which case the ParentViewModel getter
        /// returns null.
        /// </summary>
        private WeakReferenceEx<VendorCreditQuickViewDetailedPanelViewModel> _parentViewModel;
        private bool _isItemsHidden = false;
        private bool _isHidden;
        private ObservableRangeCollection<VendorCreditQuickViewDetailedPanelItemViewModel> _childItems = new();

        public VendorCreditQuickViewDetailedPanelItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public VendorCreditQuickViewDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set
            {
                // Each assignment wraps the value in a new WeakReferenceEx, including a null
                // value.
                _parentViewModel = new WeakReferenceEx<VendorCreditQuickViewDetailedPanelViewModel>(value);
            }
        }

        public int? RowOrderNumber { get; set; }

        public int? RowOrderNumberGroupEndNumber { get; set; }

        public string ItemName
        {
            get => Model.Item?.Name;
        }

        public string Description
        {
            get
            {
                var descriptions = Model.Descriptions;
                if (descriptions == null)
                    return null;

                // Returns the text of the first description flagged ShowAsDefault, or null when
                // the list is null or no entry is flagged.
                return descriptions.FirstOrDefault(x => x.ShowAsDefault)?.Text;
            }
        }

        public string Tags
        {
            get
            {
                // Null is returned rather than an empty string when no tag has text. For tags "a",
                // "" and "b", the result is "#a, #b".
                if (Model.Tags == null || !Model.Tags.Any(x => !string.IsNullOrEmpty(x.Text)))
                    return null;

                return string.Join(", ", Model.Tags.Where(x => !string.IsNullOrEmpty(x.Text)).Select(x => "#" + x.Text));
            }
        }

        public decimal? Qty
        {
            get => Model.Qty;
        }

        public string UnitOfMeasure
        {
            get => Model.UnitOfMeasure?.Abbreviation;
        }

        public string Location
        {
            get => Model.InventoryLocation?.Name;
        }

        public decimal? Cost
        {
            get => Model.ItemCost;
        }

        public decimal? Amount
        {
            get => Model.Amount;
        }

        public bool IsHeader
        {
            // A row with no item is never treated as a header.
            get => Model.Item?.IsHeader ?? false;
        }

        public bool HasAttention { get => Model.AttentionNeededReason != null; }

        public virtual bool NotNeedShowItemLocation
        {
            get
            {
                // The location column is not needed when the parent order is not trackable, when
                // the row has no item, or when the item type is neither inventory nor assembly.
                return
                    ParentViewModel.Model.NotTrackableInventoryOrder ||
                    Model.Item == null ||
                    !Model.Item.Type.IsInventoryOrAssembly();
            }
        }

        public NegativeInventorySubStatus NegativeInventorySubStatus { get => Model.NegativeInventorySubStatus; }


        public DelegateCommand CollapseItemsCommand
            => GetCommand(() => CollapseItemsCommand, CollapseItems);

        public bool IsGroupChild
        {
            get => Model.GroupId != null;
        }

        /// <summary>
        /// Raises a change notification, so a bound row hides or shows when its group collapses.
        /// </summary>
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

        public ObservableRangeCollection<VendorCreditQuickViewDetailedPanelItemViewModel> ChildItems
        {
            get => _childItems;
        }
        /// <summary>
        /// Passing false hides every direct child and marks this row's items as hidden. Passing
        /// true reverses both. Children of children are not visited.
        /// </summary>
        public void ChangeItemsVisibility(bool isVisible)
        {
            foreach (VendorCreditQuickViewDetailedPanelItemViewModel item in ChildItems)
            {
                item.IsHidden = !isVisible;
            }
            IsItemsHidden = !isVisible;
        }

        /// <summary>
        /// Passes the current hidden flag as the visibility argument, so each call toggles. When
        /// IsItemsHidden is true, the children are shown and the flag becomes false. When it is
        /// false, the children are hidden and the flag becomes true.
        /// </summary>
        private void CollapseItems()
        {
            ChangeItemsVisibility(IsItemsHidden);
        }

    }
}
