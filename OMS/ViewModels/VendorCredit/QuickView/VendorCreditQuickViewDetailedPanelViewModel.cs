/*
 * Loads one vendor credit by id into a quick view panel and ties the base class's attachments list
 * to that credit. InitData takes the shown parameter, fetches the credit through the vendor credit
 * service, stores it in Model and then syncs attachments. The attachments read their source type
 * and id from the two overrides below.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Models.VendorCredit;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.VendorCredit.QuickView
{
    /// <summary>
    /// Quick view side panel of a vendor credit: shown with the credit id, it loads the credit into
    /// Model and points the attachments list at it.
    /// </summary>
    public class VendorCreditQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<VendorCreditModel>
    {
        private readonly VendorCreditService _vendorCreditService;

        public VendorCreditQuickViewDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorCreditService vendorCreditService,
            AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _vendorCreditService = vendorCreditService;
        }

        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.VendorCredit;
        protected override long? AttachmentsSourceId => Model?.Id;

        protected override async Task InitData(object param)
        {
            // Any parameter that is not a long id is ignored, and Model keeps whatever it held
            // before.
            if (param is not long id)
                return;

            Model = await _vendorCreditService.Get(id);
            // This must run after Model is set, because AttachmentsSourceId reads Model and would
            // otherwise still give the previous credit's id, or null.
            await SyncAttachments();
        }
    }
}
