/*
 * Row for a single line that belongs to a receipt group. Its group id and ordered-in-group factor
 * are stored on the model and exposed both publicly and through IGroupSubItem. Whenever the base
 * class recomputes this row's amount or item cost, the row asks its header to recompute the group
 * totals. A header must therefore be assigned through HeaderItem before those updates run, as
 * ShowMergeDialog does right after mapping.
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
using System;
using OMS.Core.Managers;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.ArchiveItem;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public class ItemReceiptGroupSubItemViewModel : ItemReceiptItemViewModel, IGroupSubItem
    {
        private WeakReferenceEx<ItemReceiptGroupItemViewModel> _headerItem;

        #region ctor
        public ItemReceiptGroupSubItemViewModel(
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
        /// <summary>
        /// Reads and writes Model.GroupId directly; the public setter raises change notification,
        /// but the interface setter does not.
        /// </summary>
        public long? GroupId { get => Model.GroupId; set { Model.GroupId = value; RaisePropertyChanged(() => GroupId); } }
        long? IGroupSubItem.GroupId { get => Model.GroupId; set => Model.GroupId = value; }

        /// <summary>
        /// Per-unit factor: UpdateGroupItemsQty multiplies the header quantity by it to get this
        /// row's quantity. It is read-only publicly and can only be changed through the interface.
        /// </summary>
        public decimal? OrderedInGroup => Model.OrderedInGroup;
        decimal? IGroupSubItem.OrderedInGroup { get => Model.OrderedInGroup; set => Model.OrderedInGroup = value; }

        public ItemReceiptGroupItemViewModel HeaderItem
        {
            get => _headerItem?.Target;
            set => _headerItem = new WeakReferenceEx<ItemReceiptGroupItemViewModel>(value);
        }
        #endregion

        #region methods

        /// <summary>
        /// After the base recomputes this row's amount, the header refreshes the footer and header
        /// totals for the parent's receive or return mode.
        /// </summary>
        protected override void UpdateAmount()
        {
            base.UpdateAmount();
            UpdateGroupInfo();
        }

        /// <summary>
        /// Same follow-up as for the amount, so a cost change also flows into the group totals.
        /// </summary>
        protected override void UpdateItemCost()
        {
            base.UpdateItemCost();
            UpdateGroupInfo();
        }

        /// <summary>
        /// A missing header is treated as a broken group: the method throws instead of skipping the
        /// totals update.
        /// </summary>
        private void UpdateGroupInfo()
        {
            if (HeaderItem is null)
            {
                throw new NullReferenceException("Group sub item has no ref to header item.");
            }

            HeaderItem.UpdateFooterAmount(ParentViewModel.IsReceive);
        }

        protected override bool SearchItemsWithGroup => false;

        /// <summary>
        /// Explicit interface member over the base IsHidden, which the header sets when collapsing
        /// or expanding the group.
        /// </summary>
        bool IGroupSubItem.IsHidden {
            get => base.IsHidden;
            set => base.IsHidden = value;
        }
        #endregion
    }
}
