/*
 * Handles the purchase order vendor being changed and the vendor's approval or rejection of the
 * order. Picking a vendor updates the stored vendor on the model and then pulls dependent values
 * from it: payment term, consignment, the customer name display flag and the warehouse. Approval
 * opens an acknowledgement dialog, uploads any attached files against the order, calls the service
 * to approve or reject, and then broadcasts a change message.
 */
#nullable disable
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Enums.Storage;
using OMS.Domain.Models;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Settings;
using OMS.Domain.Models.Storage;
using OMS.Domain.Models.Vendor;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.View.Core.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows.Forms;
using OMS.Resources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.Domain.Models.Item;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Reports.Client;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderViewModel
        : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        private async Task SelectedVendorChangedAction(VendorListDto value)
        {
            // This keeps the vendor the model had before its first change here; once it is set,
            // later changes leave it alone.
            if (Model.Vendor != null && _savedVendor == null)
                _savedVendor = Model.Vendor;

            // The dependent updates below run only when SetProperty reports a change.
            if (SetProperty(() => SelectedVendor,
                () => Model.Vendor, Model, value))
            {
                IsChanged = true;

                // This check is awaited, so the payment term and transaction panel are updated
                // only after it completes.
                await ValidateVendorPoNumberUnique();
                PaymentTerm = SelectedVendor?.PaymentTerm;
                TransactionPanel.VendorId = SelectedVendor?.Id;
                // Forget starts the refresh without awaiting it, so the handler does not wait for
                // it to finish.
                TransactionPanel.RefreshData(false).Forget();
                // When the vendor is cleared, the consignment, display flag and warehouse keep
                // their earlier values.
                if (SelectedVendor != null)
                {

                    Consignment = SelectedVendor.Consignment;
                    DisplayOnPoPdfCustomerNameFromLinkedSo = SelectedVendor.DisplayCustomerNameOnPurchaseOrderNote;
                    // The warehouse is replaced only if the vendor has one; otherwise the current
                    // selection stays.
                    if (SelectedVendor.Warehouse != null)
                        SelectedWarehouse = SelectedVendor.Warehouse;
                }
            }

            // This runs whether or not SetProperty reported a change.
            await UpdateVendorInfo();
        }

        public async Task<bool?> ApproveOrder()
        {
            // This stays null when the dialog is cancelled, becomes false on rejection and true on
            // approval.
            bool? approved = null;

            // Filled in before the dialog opens; CanReject lets the user reject as well as
            // approve, and the current vendor PO number is passed in as the confirmation number.
            ViewParams["InputParameter"] = new AcknowledgementEditNavigationModel()
            {
                SaveButtonText = Dictionary.l_Approve,
                Label = Dictionary.m_PleaseHowVendorApprove,
                BusinessObjectType = BusinessObjectType.PurchaseOrder,
                CanReject = true,
                ConfrimationNumber = VendorPONumber,
            };

            var result = _navigationExplorer.ShowAcknowledgementEditDialog(Dictionary.t_SelfApprovePurchaseOrder);

            // A null or false dialog result skips all saving and the message, and null is
            // returned.
            if (result.Result != null && result.Result.Value)
            {
                Wait(true);
                try
                {
                var outputResult = result.GetOutputResult<AcknowledgementEditResultModel>();

                if (outputResult.AttachmentFiles != null)
                {
                    // Each file is tagged with this order and uploaded in turn, and the id
                    // returned by storage is written back onto the file model.
                    foreach (var attachmentFile in outputResult.AttachmentFiles)
                    {
                        attachmentFile.SourceId = Model.Id;
                        attachmentFile.SourceType = StorageSourceType.PurchaseOrder;
                        // The size is read from disk before upload. A file that was moved or
                        // deleted since it was picked throws here, and the finally block below
                        // still turns the wait state off.
                        attachmentFile.FileSize = new FileInfo(attachmentFile.FilePath).Length;
                        var fileSreamModel = new FileStreamModel()
                        {
                            FileInfo = attachmentFile
                        };
                        // The using declaration closes the stream at the end of each loop pass,
                        // after Save has been awaited.
                        using var fileStream = new FileStream(fileSreamModel.FileInfo.FilePath, FileMode.Open, FileAccess.Read);

                        fileSreamModel.File = fileStream;

                        attachmentFile.Id = await _fileStorageService.Save(fileSreamModel);
                    }
                }

                // Both branches need the order to already have an Id. Attachments are uploaded
                // before either branch runs.
                if (outputResult.IsReject)
                {
                    await _purchaseOrderService.RejectOrder(Model.Id.Value, outputResult.Text);
                    approved = false;
                }
                else
                {
                    // The confirmation number and expected date from the dialog are sent only when
                    // approving.
                    var model = new ApprovePurchaseOrderModel();
                    model.Message = outputResult.Text;
                    model.OrderId = Model.Id.Value;
                    model.ConfirmationNumber = outputResult.ConfirmationNumber;
                    model.ExpectedDate = outputResult.ExpectedDate;
                    await _purchaseOrderService.ApproveOrder(model);
                    approved = true;
                }

                }
                finally
                {
                    // This also runs if any upload or service call throws.
                    Wait(false);
                }

                // The message goes out only after the approve or reject call succeeds; an
                // exception skips it.
                Messenger.Send(EventMessageTypes.PurchaseOrderApproveOrAcceptChanged, Model.Id);
            }

            return approved;
        }
    }
}
