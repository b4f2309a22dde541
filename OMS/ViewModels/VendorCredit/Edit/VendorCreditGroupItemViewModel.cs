/*
 * Drives the header row of a grouped item in a vendor credit and keeps its sub-item rows and
 * footer row consistent. UpdateGroupItemsQty pushes the header quantity down by rescaling each
 * sub-item with its per-unit ratio, then recomputes the totals. UpdateFooterAmount sums the
 * sub-items into a group amount and a per-header-unit cost, writes both to the footer's and the
 * header's models and raises their property changes. The collapse command toggles the hidden state
 * of every sub-item and the footer at once.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Domain.Enums;
using OMS.Domain.Models.VendorCredit;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Customer;

namespace OMS.ViewModels.VendorCredit.Edit
{
    public class VendorCreditGroupItemViewModel : VendorCreditItemViewModel, IGroupHeaderItem<VendorCreditGroupSubItemViewModel>
    {
        private bool _isItemsHidden;
        private WeakReferenceEx<VendorCreditGroupFooterItemViewModel> _footerItem;

        /// <summary>
        /// The sub-item rows of this group; the list starts empty and is filled from outside this
        /// class.
        /// </summary>
        public IList<VendorCreditGroupSubItemViewModel> GroupItems { get; set; } = new List<VendorCreditGroupSubItemViewModel>();

        public VendorCreditGroupItemViewModel(
            IValidationManager validationManager,
            NavigationExplorer explorer,
            ItemService itemService,
            ViewParams viewParams,
            Messenger messenger,
            UnitOfMeasureManager unitOfMeasureManager,
            NavigationManager navigationManager,
            CustomerService customerService,
            InventoryLocationsManager inventoryLocationsManager,
            VendorLinkedExpensesService vendorLinkedExpensesService,
            MessageDialog messageDialog,
            VendorItemsService vendorItemsService,
            IArchiveItemManager archiveItemManager,
            CustomDictionaryService customDictionaryService,
            ICartonCaseManager cartonCaseManager
            ) : base(
                validationManager,
                explorer,
                itemService,
                viewParams,
                messenger,
                unitOfMeasureManager,
                navigationManager,
                customerService,
                inventoryLocationsManager,
                vendorLinkedExpensesService,
                messageDialog,
                vendorItemsService,
                archiveItemManager,
                customDictionaryService,
                cartonCaseManager
                )
        {
        }

        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

        /// <summary>
        /// The setter writes Model directly without raising a change; displayed values refresh when
        /// UpdateFooterAmount raises all properties.
        /// </summary>
        public override decimal? ItemCost
        {
            get => Model.ItemCost;
            set => Model.ItemCost = value;
        }

        /// <summary>
        /// Kept only on this view model, not stored in Model.
        /// </summary>
        public override InventoryLocationDto SelectedLocation { get; set; }

        public override decimal? Amount
        {
            get => Model.Amount;
            set => Model.Amount = value;
        }

        protected override bool SearchItemsWithGroup => false;

        public override decimal? Qty => Model.Qty;

        public bool IsItemsHidden { get => _isItemsHidden; set => _isItemsHidden = value; }

        public VendorCreditGroupFooterItemViewModel FooterItem
        {
            get { return _footerItem?.Target; }
            set { _footerItem = new WeakReferenceEx<VendorCreditGroupFooterItemViewModel>(value); }
        }

        public void UpdateGroupItemsQty()
        {
            foreach (var item in GroupItems)
            {
                // Nothing is rescaled while the header has no quantity. For example, header Qty 3
                // and a sub-item with OrderedInGroup 2 give that sub-item Qty 6, while a null
                // OrderedInGroup gives a null Qty.
                if (Qty.HasValue)
                {
                    item.Qty = Qty * item.OrderedInGroup;
                }
            }

            // Runs even when no sub-item quantity changed, so the totals are always rebuilt from
            // the current sub-items.
            UpdateFooterAmount();
        }

        public void UpdateFooterAmount()
        {
            // A missing or zero header quantity counts as 1, which avoids dividing by zero and
            // makes the unit cost equal the group amount.
            decimal footerQty = Qty ?? 1;
            if (footerQty == 0)
            {
                footerQty = 1;
            }

            // A sub-item with a null Qty yields a null term, which Sum skips. For example, header
            // Qty 2 with sub-items of cost 5 × Qty 4 and cost 3 × Qty 2 gives an amount of 26 and
            // a unit cost of 13.
            decimal? itemCost = GroupItems.Sum(vm => ((vm.ItemCost ?? 0) * vm.Qty) / footerQty);
            // The amount counts a null quantity or cost as 0.
            decimal amount = GroupItems.Sum(vm => (vm.Qty ?? 0) * (vm.ItemCost ?? 0));
            // The footer is optional here; the header's own model is updated either way.
            if (FooterItem != null)
            {
                FooterItem.Model.ItemCost = itemCost;
                FooterItem.Model.Amount = amount;
                FooterItem.RaisePropertiesChanged();
            }

            Model.ItemCost = itemCost;
            Model.Amount = amount;
            RaisePropertiesChanged();
        }

        private void ChangeItemsVisibility(bool isVisible)
        {
            foreach (var item in GroupItems)
            {
                item.IsHidden = !isVisible;
            }

            FooterItem.IsHidden = !isVisible;
            IsItemsHidden = !isVisible;
        }

        private void CollapseItems()
        {
            // Passing the current hidden flag as isVisible makes this a toggle: hidden items are
            // shown and visible ones are hidden.
            ChangeItemsVisibility(IsItemsHidden);
        }
    }
}
