/*
 * Shows the purchase orders already created for one sale order item and lets the user open any of
 * them. The item id comes from the "Id" view parameter, and the list is loaded once during
 * initialization. After that, the view model listens for purchase order change messages. When a
 * change concerns one of the listed orders, the window holding this view is closed rather than
 * reloaded.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.PurchaseOrder
{
    public class AlreadyCreatedPurchaseOrderListViewModel : BaseViewModel
    {
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Sale order item id read from the "Id" view parameter. The initialization load depends on
        /// it, so view params must be read before the list is fetched.
        /// </summary>
        private long _saleOrderItemId;
        private ObservableCollection<PurchaseOrderShortModel> _items;
        public AlreadyCreatedPurchaseOrderListViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            PurchaseOrderService purchaseOrderService, ITransactionNavigationHelper transactionNavigationHelper) 
            : base(navigationManager, messenger, viewParams)
        {
            _purchaseOrderService = purchaseOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public DelegateCommand OpenPurchaseOrderCommand => GetCommand<DelegateCommand, long>(() => OpenPurchaseOrderCommand, OpenPurchaseOrder);

        public ObservableCollection<PurchaseOrderShortModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        protected override void InitViewParamsInternal()
        {
            _saleOrderItemId = ViewParams.Get<long>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            var alreadyCreatedPurchaseOrder = await _purchaseOrderService.GetExistPurchaseOrdersBySaleOrderItemIdAsync(_saleOrderItemId);
            Items = new ObservableCollection<PurchaseOrderShortModel>(alreadyCreatedPurchaseOrder);

            // Registered only after Items is assigned, so UpdatePurchaseOrder never sees a null
            // list.
            Messenger.Register<long?>(EventMessageTypes.PurchaseOrderChanged, UpdatePurchaseOrder, this);

            return result;
        }

        private void UpdatePurchaseOrder(long? purchaseOrderId)
        {
            // Only changes to an order shown here matter. For example, a change for order 7 closes
            // the window when 7 is listed, and any other id is ignored.
            if (Items.Any(c => c.Id == purchaseOrderId))
            {
                NavigationManager.CloseOwnerByViewModel(this);
            }
        }

        private void OpenPurchaseOrder(long purchaseOrderId) => _transactionNavigationHelper
            .OpenTransaction(BusinessObjectType.PurchaseOrder, businessObjectId: purchaseOrderId);
    }
}
