/*
 * Header row of a grouped purchase order item: extends PurchaseOrderItemViewModel with a list of
 * sub-item rows and a weakly held footer row. The header quantity drives each sub-item quantity
 * (header Qty times OrderedInGroup). Sub-item amounts are summed back into a group amount and a
 * per-unit rate, which are stored on the header and written into the footer model. Selecting the
 * header pushes its selection to every sub-item, and the collapse command hides or shows the
 * sub-items and the footer together.
 */
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Dictionaries;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public class PurchaseOrderGroupItemViewModel : PurchaseOrderItemViewModel, IGroupHeaderItem<PurchaseOrderGroupSubItemViewModel>
    {
        public PurchaseOrderGroupItemViewModel(IValidationManager validationManager,
                                               NavigationExplorer explorer,
                                               ItemService itemService,
                                               ViewParams viewParams,
                                               Messenger messenger,
                                               PurchaseOrderItemService purchaseOrderItemService,
                                               MessageDialog messageDialog,
                                               UnitOfMeasureManager unitOfMeasureManager,
                                               NavigationManager navigationManager,
                                               AllocationManagerService allocationManagerService,
                                               ICartonCaseManager cartonCaseManager,
                                               VendorItemsService vendorItemsService,
                                               SecurityManager securityManager,
                                               IArchiveItemManager archiveItemManager,
                                               CustomDictionaryService customDictionaryService,
                                               DynamicDictionaryService dynamicDictionaryService,
                                               CompanySettingsProvider companySettingsProvider
            ) : base(validationManager: validationManager,
                     navigationExplorer: explorer,
                     itemService: itemService,
                     viewParams: viewParams,
                     messenger: messenger,
                     purchaseOrderItemService: purchaseOrderItemService,
                     messageDialog: messageDialog,
                     unitOfMeasureManager: unitOfMeasureManager,
                     navigationManager: navigationManager,
                     cartonCaseManager: cartonCaseManager,
                     allocationManagerService: allocationManagerService,
                     vendorItemsService: vendorItemsService,
                     securityManager: securityManager,
                     archiveItemManager: archiveItemManager,
                     customDictionaryService: customDictionaryService,
                     dynamicDictionaryService: dynamicDictionaryService,
                     companySettingsProvider: companySettingsProvider)
        {
        }

        /// <summary>
        /// Works as a toggle: the current hidden flag is passed as isVisible, so hidden rows are
        /// shown and shown rows are hidden.
        /// </summary>
        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems, null);

        /// <summary>
        /// Filled by the caller that builds the group. It defaults to an empty list so the loops
        /// below run with nothing to do.
        /// </summary>
        public IList<PurchaseOrderGroupSubItemViewModel> GroupItems { get; set; } = new List<PurchaseOrderGroupSubItemViewModel>();

        private bool _isItemsHidden;
        public bool IsItemsHidden => _isItemsHidden;
        /// <summary>
        /// The interface setter raises IsItemsHidden. ChangeItemsVisibility writes only the field.
        /// </summary>
        bool IGroupHeaderItem.IsItemsHidden { get => _isItemsHidden; set { _isItemsHidden = value; RaisePropertyChanged(() => IsItemsHidden); } }

        [RequiredRule(Order = 0)]
        public override decimal? Qty => Model.Qty;
        
        private decimal _groupRate;
        public decimal GroupRate => _groupRate;

        private decimal _groupAmount;
        public decimal GroupAmount => _groupAmount;

        private WeakReferenceEx<PurchaseOrderGroupFooterItemViewModel> _footerItem;
        public PurchaseOrderGroupFooterItemViewModel FooterItem { get => _footerItem?.Target; set => _footerItem = new WeakReferenceEx<PurchaseOrderGroupFooterItemViewModel>(value); }

        /// <summary>
        /// Example: a header Qty of 3 and an OrderedInGroup of 2 give the sub-item a Qty of 6. When
        /// Qty is null, sub-item quantities are left alone, but the group amount is still
        /// recomputed.
        /// </summary>
        public void UpdateGroupItemsQty()
        {
            foreach (var item in GroupItems)
            {
                var qty = Qty;
                if (qty != null)
                {
                    item.Qty = qty * item.OrderedInGroup;
                }
            }
            UpdateGroupAmount();
        }

        public void UpdateGroupAmount()
        {
            // Service items take the base amount calculation and return early, so GroupRate,
            // GroupAmount and the footer keep their previous values.
            if (SelectedItem.Type == ItemType.Service)
            {
                UpdateAmount();
                return;
            }

            // A null Qty becomes 1 through GetValueOrDefault, and 0 is forced to 1 below, so the
            // division never divides by zero.
            var qty = Qty.GetValueOrDefault(1);
            if (qty == decimal.Zero)
            {
                qty = 1;
            }

            // Sub-items with a null Amount count as 0. Example: amounts 40, null and 20 with a Qty
            // of 3 give an amount of 60 and an item cost of 20.
            var itemCost = GroupItems.Sum(vm => vm.Amount.GetValueOrDefault()) / qty;

            var amount = GroupItems.Sum(vm => vm.Amount.GetValueOrDefault());

            // The footer may have been collected or never assigned. It is updated only while
            // alive, and the header fields are set either way.
            if (FooterItem != null)
            {
                FooterItem.Model.ItemCost = itemCost;
                FooterItem.Model.Amount = amount;
                FooterItem.RaisePropertiesChanged();
            }
            _groupRate = itemCost;
            _groupAmount = amount;
            RaisePropertiesChanged();
        }

        protected override void SelectedInternal()
        {
            // Replaces the base hook without calling it: header selection is copied to each
            // sub-item.
            SelectChilds();
        }

        private void SelectChilds()
        {
            foreach (var item in GroupItems)
            {
                item.Selected = Selected;
            }
        }

        private void CollapseItems()
        {
            ChangeItemsVisibility(IsItemsHidden);
        }

        /// <summary>
        /// Example: with items currently hidden, isVisible is true, so each sub-item and the footer
        /// get IsHidden false and the flag becomes false.
        /// </summary>
        private void ChangeItemsVisibility(bool isVisible)
        {
            foreach (var item in GroupItems)
            {
                item.IsHidden = !isVisible;
            }
            // FooterItem is a weak reference and may be null here; as in the UpdateGroupAmount
            // method, it is checked before use.
            var footerItem = FooterItem;
            if (footerItem != null)
            {
                footerItem.IsHidden = !isVisible;
            }

            _isItemsHidden = !isVisible;
        }
    }
}
