/*
 * Builds the footer row of a purchase-order item group, which keeps all the behaviour of an
 * ordinary item view model and only adds the link to its group. The group is matched by GroupId on
 * the shared item model. The group header writes its summed item cost and amount straight into
 * this footer's model and then raises its property changes. When the header collapses or expands,
 * it also sets this footer's IsHidden. Header and footer point to each other through weak
 * references, so either one can be gone when the other reads it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Models.Shared.Dictionaries;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.Core.Base.Security;
using OMS.ViewModels.ArchiveItem;
using OMS.Remote.Services.Dictionaries;
using OMS.Core.Providers;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// Footer row of an item group; it shows the summed cost and amount of the group and is hidden
    /// together with the group's sub-items.
    /// </summary>
    public class PurchaseOrderGroupFooterItemViewModel : PurchaseOrderItemViewModel, IGroupFooterItem
    {
        /// <summary>
        /// The constructor keeps no state of its own and passes each service on to the base item
        /// view model. The arguments are named, so this parameter order does not have to match the
        /// base; the parameter called explorer goes to navigationExplorer.
        /// </summary>
        public PurchaseOrderGroupFooterItemViewModel(IValidationManager validationManager,
                                             NavigationExplorer explorer,
                                             ItemService itemService,
                                             ViewParams viewParams,
                                             Messenger messenger,
                                             PurchaseOrderItemService purchaseOrderItemService,
                                             MessageDialog messageDialog,
                                             UnitOfMeasureManager unitOfMeasureManager,
                                             NavigationManager navigationManager,
                                             ICartonCaseManager cartonCaseManager,
                                             AllocationManagerService allocationManagerService,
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
        /// This must match the header's GroupId for the footer to belong to that group.
        /// </summary>
        public long? GroupId { get => Model.GroupId; set { Model.GroupId = value; RaisePropertyChanged(() => GroupId); } }
        /// <summary>
        /// Unlike the public GroupId, this interface setter writes the model without raising a
        /// property change. A binding to GroupId is therefore not refreshed when group code sets
        /// the value through the interface.
        /// </summary>
        long? IGroupFooterItem.GroupId { get => Model.GroupId; set => Model.GroupId = value; }

        /// <summary>
        /// The header is held weakly, so the header and footer do not keep each other alive.
        /// </summary>
        private WeakReferenceEx<PurchaseOrderGroupItemViewModel> _headerItem;

        /// <summary>
        /// The getter returns null when no header was ever set or the header has been collected, so
        /// callers must check for null. Setting a value always makes a new weak reference, even
        /// when the value is null.
        /// </summary>
        public PurchaseOrderGroupItemViewModel HeaderItem { get => _headerItem?.Target; set => _headerItem = new WeakReferenceEx<PurchaseOrderGroupItemViewModel>(value); }

        #region IGroupFooterItem

        /// <summary>
        /// This explicit implementation sends the group interface's IsHidden to the base item's
        /// IsHidden.
        /// </summary>
        bool IGroupFooterItem.IsHidden { get => IsHidden; set => IsHidden = value; }

        #endregion
    }
}
