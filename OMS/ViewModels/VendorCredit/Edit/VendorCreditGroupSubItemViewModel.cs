/*
 * Represents one item row inside a group of a vendor credit. It is tied to its header row through
 * HeaderItem and carries its quantity per header unit in OrderedInGroup. Whenever the base
 * recalculates this row's cost or amount, the overridden hooks rerun the group bookkeeping. The
 * header recomputes the footer totals, the ratio is derived from this row's quantity and the
 * header's, and the parent view model recomputes the credit total. GroupId and OrderedInGroup are
 * stored on Model, so they stay with the line data.
 */
using OMS.Core.Managers;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.InventoryLocation;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.VendorCredit.Edit
{
    public class VendorCreditGroupSubItemViewModel : VendorCreditItemViewModel, IGroupSubItem
    {
        private bool _isHidden;
        private WeakReferenceEx<VendorCreditGroupItemViewModel> _headerItem;

        public VendorCreditGroupSubItemViewModel(
            IValidationManager validationManager,
            NavigationExplorer explorer,
            ItemService itemService,
            ViewParams viewParams,
            Messenger messenger,
            UnitOfMeasureManager unitOfMeasureManager,
            NavigationManager navigationManager,
            CustomerService customerService,
            VendorLinkedExpensesService vendorLinkedExpensesService,
            InventoryLocationsManager inventoryLocationsManager,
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

        /// <summary>
        /// Stored on Model, unlike the footer's GroupId.
        /// </summary>
        public long? GroupId { get => Model.GroupId; set => Model.GroupId = value; }

        public decimal? OrderedInGroup { get => Model.OrderedInGroup; set => Model.OrderedInGroup = value; }

        /// <summary>
        /// Set by the header's collapse toggle; no change notification is raised here.
        /// </summary>
        public bool IsHidden { get => _isHidden; set => _isHidden = value; }

        public VendorCreditGroupItemViewModel HeaderItem
        {
            get { return _headerItem?.Target; }
            set { _headerItem = new WeakReferenceEx<VendorCreditGroupItemViewModel>(value); }
        }

        protected override bool SearchItemsWithGroup => false;

        /// <summary>
        /// After the base mapping, copies the group link and ratio from the source model onto this
        /// row's Model.
        /// </summary>
        public override void Map(VendorCreditItemModel model, SellingItemModel selectedItem)
        {
            base.Map(model, selectedItem);

            GroupId = model.GroupId;
            OrderedInGroup = model.OrderedInGroup;
        }

        /// <summary>
        /// Each base cost recalculation is followed by the group update, so the header, footer and
        /// parent totals follow this row.
        /// </summary>
        protected override void UpdateItemCost()
        {
            base.UpdateItemCost();
            UpdateGroupInfo();
        }

        /// <summary>
        /// Gives the base amount update the same group follow-up as the cost update.
        /// </summary>
        protected override void UpdateAmount()
        {
            base.UpdateAmount();
            UpdateGroupInfo();
        }

        /// <summary>
        /// The footer total is recalculated before OrderedInGroup is set to this row's Qty per header unit.
        /// This only happens when the header has a quantity.
        /// </summary>
        private void UpdateGroupInfo()
        {
            if(HeaderItem != null)
            {
                HeaderItem.UpdateFooterAmount();
                if (HeaderItem.Qty.HasValue)
                {
                    // For example, a row Qty of 6 with a header Qty of 3 gives a ratio of 2. A
                    // header Qty of 0 would divide by zero, so the ratio takes the row Qty itself,
                    // and a null row Qty gives a null ratio.
                    OrderedInGroup = HeaderItem.Qty.Value != 0 ? this.Qty / HeaderItem.Qty.Value : this.Qty;
                }
            }

            // Runs whether or not a header is set, so the credit total is refreshed after every
            // cost or amount change on this row.
            ParentViewModel.UpdateTotal();
        }
    }
}
