/*
 * Represents the footer row that closes a grouped item in a vendor credit, extending the ordinary
 * item row with the same dependencies. It computes nothing itself. The group header writes the
 * footer's ItemCost and Amount into its Model and raises its property changes. The header also
 * toggles IsHidden when the group is collapsed or expanded, and is reached back through
 * HeaderItem.
 */
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Item;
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
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.VendorCredit.Edit
{
    public class VendorCreditGroupFooterItemViewModel : VendorCreditItemViewModel, IGroupFooterItem
    {
        private bool _isHidden;
        private WeakReferenceEx<VendorCreditGroupItemViewModel> _headerItem;

        public VendorCreditGroupFooterItemViewModel(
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

        /// <summary>
        /// Unlike the sub-item's GroupId, this value lives only on the view model and is not copied
        /// to or from Model.
        /// </summary>
        public long? GroupId { get; set; }

        /// <summary>
        /// Read straight from the model; nothing in this class sets it.
        /// </summary>
        public decimal? OrderedInGroup => Model.OrderedInGroup;

        /// <summary>
        /// Set by the header's collapse command together with the sub-items; the setter raises no
        /// change notification.
        /// </summary>
        public bool IsHidden { get => _isHidden; set => _isHidden = value; }

        /// <summary>
        /// Read-only here, so the group total changes only through Model.Amount, which the header's
        /// UpdateFooterAmount writes before raising the property changes.
        /// </summary>
        public override decimal? Amount => Model.Amount;

        /// <summary>
        /// The getter yields null until a header has been assigned, and each assignment wraps the
        /// header in a new WeakReferenceEx.
        /// </summary>
        public VendorCreditGroupItemViewModel HeaderItem
        {
            get { return _headerItem?.Target; }
            set { _headerItem = new WeakReferenceEx<VendorCreditGroupItemViewModel>(value); }
        }
    }
}
