/*
 * Represents the closing row of a receipt group in the item receipt edit list. It reuses the full
 * receipt line view model, but it turns off lot display and lot quantity errors, always reports
 * its pallet and lot quantity as valid, and marks itself as a group footer. The group header
 * points to this row through its FooterItem and writes the group's Amount and ItemCost into it in
 * UpdateFooterAmount. This row points back through HeaderItem. Hiding goes through the interface
 * to the base IsHidden, so the header can collapse this row together with its sub items.
 */
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.ItemReceipt;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.ItemReceipt;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Core.Managers;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.ArchiveItem;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public class ItemReceiptGroupFooterItemViewModel : ItemReceiptItemViewModel, IGroupFooterItem
    {
        private WeakReferenceEx<ItemReceiptGroupItemViewModel> _headerItem;

        /// <summary>
        /// Stores whatever is assigned to PalletsLotsQtyIsValid, but its getter never reads this
        /// field.
        /// </summary>
        private bool _palletsLotsQtyIsValid;

        #region ctor
        public ItemReceiptGroupFooterItemViewModel(
            IValidationManager validationManager,
            NavigationExplorer explorer,
            ItemService itemService,
            ViewParams viewParams,
            Messenger messenger,
            UnitOfMeasureManager unitOfMeasureManager,
            ItemReceiptService itemReceiptService,
            NavigationManager navigationManager,
            InventoryLocationsManager inventoryLocationsManager,
            ICartonCaseManager cartonCaseManager,
            MessageDialog messageDialog,
            VendorItemsService vendorItemsService,
            TransactionNavigationHelper transactionNavigationHelper,
            IArchiveItemManager archiveItemManager,
            CustomDictionaryService customDictionaryService,
            DynamicDictionaryService dynamicDictionaryService)
            : base(validationManager, explorer, itemService, navigationManager, viewParams, messenger,
            unitOfMeasureManager, itemReceiptService, inventoryLocationsManager, cartonCaseManager, messageDialog,
            vendorItemsService, transactionNavigationHelper, archiveItemManager, customDictionaryService, dynamicDictionaryService)

        {
        }
        #endregion

        #region properties
        public override bool CanShowLots => false;

        public override bool ShowLotsQtyError => false;

        public override bool IsGroupFooterItem => true;

        public long? GroupId { get; set; }

        /// <summary>
        /// Always true, so the footer row never fails pallet and lot quantity validation; setting
        /// it only stores the value in the field above.
        /// </summary>
        public override bool PalletsLotsQtyIsValid {
            get => true;
            set
            {
                _palletsLotsQtyIsValid = value;
            }
        }

        /// <summary>
        /// Held in a WeakReferenceEx wrapper; the getter returns null until a header has been
        /// assigned.
        /// </summary>
        public ItemReceiptGroupItemViewModel HeaderItem
        {
            get => _headerItem?.Target;
            set => _headerItem = new WeakReferenceEx<ItemReceiptGroupItemViewModel>(value);
        }

        /// <summary>
        /// Explicit implementation that forwards to the base IsHidden, so group code working
        /// through IGroupFooterItem hides the same row the view binds to.
        /// </summary>
        bool IGroupFooterItem.IsHidden {
            get => base.IsHidden;
            set => base.IsHidden = value;
        }
        #endregion
    }
}
