/*
 * A purchase-order line that sits inside a group under a header line, reusing the base item view
 * model but extending its amount and cost recalculation. When its amount or cost changes, the base
 * recomputes first, then the header recomputes the group total and the parent is flagged as
 * changed. Assembly children skip all of that. The header is held through WeakReferenceEx and read
 * back through its Target, so it may come back null. The group-wide quantity lives on the model
 * and is exposed both publicly, with change notification, and through IGroupSubItem, without it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Core;
using OMS.Core.Managers;
using OMS.Core.Providers;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// Дочерняя позиция в группе
    /// </summary>
    public class PurchaseOrderGroupSubItemViewModel : PurchaseOrderItemViewModel, IGroupSubItem
    {
        /// <summary>
        /// Only assigned through the HeaderItem setter; while it is still null, HeaderItem returns
        /// null.
        /// </summary>
        private WeakReferenceEx<PurchaseOrderGroupItemViewModel> _headerItem;

        /// <summary>
        /// Общий Qty всех позиций в группе с одинаковым артикулом. Care about performance => keep this value on the level of model
        /// </summary>
        public decimal? OrderedInGroup { get => Model.OrderedInGroup; set { Model.OrderedInGroup = value; RaisePropertyChanged(() => OrderedInGroup); } }
        /// <summary>
        /// The interface path writes the model without raising a change notification, unlike the
        /// public property above.
        /// </summary>
        decimal? IGroupSubItem.OrderedInGroup { get => Model.OrderedInGroup; set => Model.OrderedInGroup = value; }

        public override bool IsAssemblyItemChild => Model.IsAssemblyItemChild;

        public PurchaseOrderGroupSubItemViewModel(IValidationManager validationManager, NavigationExplorer explorer, 
            ItemService itemService, ViewParams viewParams, Messenger messenger, PurchaseOrderItemService purchaseOrderItemService, 
            MessageDialog messageDialog, UnitOfMeasureManager unitOfMeasureManager, 
            NavigationManager navigationManager, ICartonCaseManager cartonCaseManager, AllocationManagerService allocationManagerService,
            VendorItemsService vendorItemsService, SecurityManager securityManager, IArchiveItemManager archiveItemManager, 
            CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService, CompanySettingsProvider companySettingsProvider) : 
            base(validationManager, explorer, itemService, viewParams, messenger, purchaseOrderItemService, messageDialog, unitOfMeasureManager, 
            navigationManager, cartonCaseManager, allocationManagerService, vendorItemsService, securityManager, archiveItemManager,
            customDictionaryService, dynamicDictionaryService, companySettingsProvider)
        {
        }

        protected override void UpdateAmount()
        {
            // Assembly children return before the base recalculation, so their amount, the group
            // total and the parent's changed flag are all left untouched.
            if (IsAssemblyItemChild)
            {
                return;
            }
            base.UpdateAmount();
            // Runs after base.UpdateAmount so the header sums the freshly computed amount of this
            // line.
            HeaderItem?.UpdateGroupAmount();
            // ParentViewModel is dereferenced without a null check, so it must be set before any
            // amount change reaches this method.
            ParentViewModel.IsChanged = true;
        }

        protected override void UpdateItemCost()
        {
            if (IsAssemblyItemChild)
            {
                return;
            }
            base.UpdateItemCost();
            // Like UpdateAmount, this call is skipped when HeaderItem is not set or no longer
            // alive when the cost changes.
            HeaderItem?.UpdateGroupAmount();
            ParentViewModel.IsChanged = true;
        }

        public PurchaseOrderGroupItemViewModel HeaderItem
        {
            get => _headerItem?.Target;
            // Every assignment creates a new wrapper, including for null.
            set => _headerItem = new WeakReferenceEx<PurchaseOrderGroupItemViewModel>(value);
        }

        public override async Task<PurchaseOrderItemViewModel> SetItemAsync(SellingItemModel value, bool skipUpdateItemCost = false, bool skipDublicates = false, bool openRequests = true, IList<PurchaseOrderItemViewModel> orderItems = null, decimal? qty = null, string customDescription = null, DimensionGroupModel dimensionGroup = null)
        {
            // openRequests and orderItems are not forwarded, so the base call always uses its own
            // defaults for them.
            return await base.SetItemAsync(value, skipUpdateItemCost, skipDublicates, qty: qty, customDescription: customDescription, dimensionGroup: dimensionGroup);
        }

        protected override bool SearchItemsWithGroup => false;

        /// <summary>
        /// An explicit implementation that forwards to the inherited IsHidden, letting group code
        /// hide this line through the interface.
        /// </summary>
        bool IGroupSubItem.IsHidden
        {
            get => IsHidden;
            set => IsHidden = value;
        }
    }
}
