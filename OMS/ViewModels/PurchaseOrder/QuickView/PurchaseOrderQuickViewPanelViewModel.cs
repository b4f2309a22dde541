/*
 * Fills a quick view panel with one purchase order and its attachments. When shown with a long
 * order id, InitData fetches the order from the purchase order service, stores it in Model, then
 * syncs attachments. The attachment members overridden here give the purchase order source type
 * and the loaded order's id. Any other parameter leaves the panel as it was.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.PurchaseOrder.QuickView
{
    /// <summary>
    /// Quick view side panel of a purchase order: shown with the order id, it loads the order into
    /// Model and points the attachments list at it.
    /// </summary>
    public class PurchaseOrderQuickViewPanelViewModel : QuickViewAttachmentsPanelViewModel<PurchaseOrderModel>
    {
        private readonly PurchaseOrderService _purchaseOrderService;

        public PurchaseOrderQuickViewPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            PurchaseOrderService purchaseOrderService,
            AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _purchaseOrderService = purchaseOrderService;
        }

        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.PurchaseOrder;
        /// <summary>
        /// Null while no order is loaded.
        /// </summary>
        protected override long? AttachmentsSourceId => Model?.Id;

        protected override async Task InitData(object param)
        {
            // A null or non-long parameter returns before any request is made.
            if (param is not long id)
                return;

            Model = await _purchaseOrderService.Get(id);
            // Runs after Model is set, so the attachment id is the loaded order's id.
            await SyncAttachments();
        }
    }
}
