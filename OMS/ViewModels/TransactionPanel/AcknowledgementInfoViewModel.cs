/*
 * Shows the latest acknowledgement log of a sales or purchase order and lets the user approve or
 * reject that order by hand. RefreshData picks the sales or purchase service by page type, fetches
 * the last log and copies its action, date, user and message into backing fields. The Model setter
 * does the same copy for a log supplied from outside. ApprovalCommand runs Approval, which opens
 * an edit dialog through ViewParams, uploads any attached files, calls the matching approve or
 * reject service and, on success, reloads the log and broadcasts an event through Messenger.
 * Approval relies on the order id and page type stored by an earlier RefreshData call.
 */
namespace OMS.ViewModels.TransactionPanel
{
    using Dictionary = OMS.Resources.Dictionary;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Domain.Enums;
    using OMS.Domain.Models;
    using OMS.Domain.Models.Storage;
    using OMS.Models.Shared.PurchaseOrder;
    using OMS.Models.Shared.Storage;
    using OMS.Navigation;
    using OMS.Remote.Services;
    using OMS.Remote.Services.Orders.PurchaseOrder;
    using OMS.Remote.Services.Orders.SaleOrder;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.Storage;
    using OMS.Utils.Helpers.Messenger;
    using OMS.View.Core.Models;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using ViewParam = OMS.Utils.ViewParamsDefaultKeys;
    using OMS.Domain.Base;
    using OMS.Resources;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Approval reads the order id and page type that the last RefreshData call stored, so
    /// RefreshData must run with a non-null id before the command is used.
    /// </summary>
    public class AcknowledgementInfoViewModel : BaseViewModel
    {
        private readonly SaleOrderService _saleOrderService;
        private readonly  NavigationExplorer _navigationExplorer;
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly FileStorageService _fileStorageService;

        /// <summary>
        /// Only RefreshData with a non-null id sets _orderId and _pageType; until then they hold
        /// their default values.
        /// </summary>
        private long _orderId;
        private PageType _pageType;
        private AcknowledgementActionType _actionType;
        private DateTime _createDate;
        private string _userName;
        private string? _message;
        private string? _confirmationNumber;
        private DateTime? _expectedDate;
        private bool _requireExpectedDate;
        private AcknowledgementLogModel? _model;
        private long _customerId;

        public AcknowledgementInfoViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, SaleOrderService saleOrderService, NavigationExplorer navigationExplorer, PurchaseOrderService purchaseOrderService, FileStorageService fileStorageService)
            : base(navigationManager, messenger, viewParams)
        {
            _saleOrderService = saleOrderService;
            _navigationExplorer = navigationExplorer;
            _purchaseOrderService = purchaseOrderService;
            _fileStorageService = fileStorageService;
        }

        public SimpleAsyncDelegateCommand ApprovalCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ApprovalCommand, Approval);

        public PageType PageType
        {
            get { return _pageType; }
        }

        public string? Message
        {
            get { return _message; }
        }

        public string UserName
        {
            get { return _userName; }
        }

        public AcknowledgementActionType ActionType
        {
            get { return _actionType; }
        }

        public DateTime CreateDate
        {
            get { return _createDate; }
        }

        /// <summary>
        /// Passed into the purchase-order dialog as its starting confirmation number. The number
        /// the user confirms comes back in the dialog result, not through this property.
        /// </summary>
        public string? ConfirmationNumber
        {
            get { return _confirmationNumber; }
            set
            {
                _confirmationNumber = value;
                RaisePropertyChanged("ConfirmationNumber");
            }
        }

        public DateTime? ExpectedDate
        {
            get { return _expectedDate; }
            set
            {
                _expectedDate = value;
                RaisePropertyChanged("ExpectedDate");
            }
        }

        /// <summary>
        /// Forwarded to the purchase-order dialog as IsExpectedDateRequired; the sales-order branch
        /// does not pass it.
        /// </summary>
        public bool RequireExpectedDate
        {
            get { return _requireExpectedDate; }
            set
            {
                _requireExpectedDate = value;
                RaisePropertyChanged("RequireExpectedDate");
            }
        }

        /// <summary>
        /// The acknowledgement shown; setting one copies its log fields like a loaded log does.
        /// </summary>
        public AcknowledgementLogModel? Model
        {
            get { return _model; }
            // Map only writes backing fields, so the RaisePropertiesChanged call afterwards is
            // what makes bindings re-read ActionType, CreateDate, UserName and Message. A null
            // value keeps the previous log fields but still raises the change.
            set
            {
                _model = value;

                if (value != null)
                {
                    Map(value);
                }

                RaisePropertiesChanged();
            }
        }

        public long CustomerId
        {
            get { return _customerId; }
            set { _customerId = value; }
        }



        /// <summary>
        /// A null orderId changes nothing, not even the stored page type. A page type other than
        /// SalesOrders or PurchaseOrder still stores the id and type but fetches no log. When the
        /// service returns null, the previously mapped values stay in place. Map here writes fields
        /// without any change notification.
        /// </summary>
        public async Task RefreshData(long? orderId, PageType pageType)
        {
            if (orderId.HasValue)
            {
                _orderId = orderId.Value;
                _pageType = pageType;

                AcknowledgementLogModel? acknowledgementLogModel = null;

                switch (pageType)
                {
                    case PageType.SalesOrders:
                        {
                            acknowledgementLogModel = await _saleOrderService.LastAcknowledgementLog(orderId.Value);
                            break;
                        }
                    case PageType.PurchaseOrder:
                        {
                            acknowledgementLogModel = await _purchaseOrderService.LastAcknowledgementLog(orderId.Value);
                            break;
                        }
                }

                if (acknowledgementLogModel != null)
                {
                    Map(acknowledgementLogModel);
                }
            }
        }

        /// <summary>
        /// Wait(true) shows the busy state, and the finally block clears it on every exit: the
        /// early returns after success and any exception from the dialog, file reads or service
        /// calls. A dialog closed with a false or null result ends the method with no service call.
        /// </summary>
        private async Task Approval()
        {
            try
            {
                Wait(true);

                if (_pageType == PageType.SalesOrders)
                {
                    // The sales-order dialog allows rejection and uses the customer-approval
                    // label. No confirmation number or expected date is passed on this path.
                    AcknowledgementEditNavigationModel acknowledgementEditNavigationModel = new AcknowledgementEditNavigationModel()
                    {
                        SaveButtonText = Dictionary.l_Approve,
                        Label = Dictionary.m_PleaseHowCustomerApprove,
                        CanReject = true,
                        BusinessObjectType = Map(_pageType)
                    };

                    // The dialog reads its settings from the shared ViewParams under
                    // InputParameter, so this entry must be written before
                    // ShowAcknowledgementEditDialog is called.
                    ViewParams[ViewParam.InputParameter] = acknowledgementEditNavigationModel;

                    DialogResult result = _navigationExplorer.ShowAcknowledgementEditDialog(OMS.Resources.Dictionary.t_SelfApproveSalesOrder);

                    if (result.Result.HasValue && result.Result.Value)
                    {
                        var reason = result.GetOutputResult<AcknowledgementEditResultModel>();

                        // Attachments are uploaded before the approve or reject call, so they stay
                        // stored even when that call returns false. Each file gets the order id
                        // and the SaleOrder source type, with its size read from disk. It is then
                        // streamed read-only, and the id returned by Save is written back onto the
                        // FileModel.
                        if (reason.AttachmentFiles != null)
                        {
                            foreach (FileModel fileModel in reason.AttachmentFiles)
                            {
                                fileModel.SourceId = _orderId;
                                fileModel.SourceType = StorageSourceType.SaleOrder;
                                fileModel.FileSize = new System.IO.FileInfo(fileModel.FilePath).Length;

                                FileStreamModel fileStreamModel = new FileStreamModel()
                                {
                                    FileInfo = fileModel
                                };

                                // The using block closes each stream as soon as its Save finishes,
                                // so only one attachment file is open at a time.
                                using (var fileStream = new System.IO.FileStream(fileStreamModel.FileInfo.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                                {
                                    fileStreamModel.File = fileStream;

                                    long? resultId = await _fileStorageService.Save(fileStreamModel);

                                    fileModel.Id = resultId;
                                }
                            }
                        }

                        // On a successful reject or approve, the log is reloaded first and the
                        // event carrying the order id is sent after. A false result falls through
                        // with no message.
                        if (reason.IsReject)
                        {
                            if (await _saleOrderService.RejectOrder(_orderId, reason.Text))
                            {
                                await RefreshData(_orderId, _pageType);
                                Messenger.Send<long>(EventMessageTypes.SaleOrderIsRejected, _orderId);
                                return;
                            }
                        }
                        else
                        {
                            if (await _saleOrderService.ApproveOrder(_orderId, reason.Text))
                            {
                                await RefreshData(_orderId, _pageType);
                                Messenger.Send<long>(EventMessageTypes.SaleOrderIsApproved, _orderId);
                                return;
                            }
                        }
                    }
                }
                else if (_pageType == PageType.PurchaseOrder)
                {
                    // The purchase-order dialog starts from this view model's ConfirmationNumber,
                    // ExpectedDate and RequireExpectedDate values.
                    AcknowledgementEditNavigationModel acknowledgementEditNavigationModel = new AcknowledgementEditNavigationModel()
                    {
                        SaveButtonText = OMS.Resources.Dictionary.l_Approve,
                        Label = OMS.Resources.Dictionary.m_PleaseHowVendorApprove,
                        BusinessObjectType = Map(_pageType),
                        CanReject = true,
                        ConfrimationNumber = ConfirmationNumber,
                        ExpectedDate = ExpectedDate,
                        IsExpectedDateRequired = RequireExpectedDate
                    };

                    ViewParams[ViewParam.InputParameter] = acknowledgementEditNavigationModel;

                    DialogResult result = _navigationExplorer.ShowAcknowledgementEditDialog(OMS.Resources.Dictionary.t_SelfApprovePurchaseOrder);

                    // Only a true dialog result proceeds; a false or null result ends this branch.
                    if (result.Result.HasValue)
                    {
                        if (result.Result.Value)
                        {
                            var reason = result.GetOutputResult<AcknowledgementEditResultModel>();

                            if (reason.AttachmentFiles != null)
                            {
                                foreach (FileModel fileModel in reason.AttachmentFiles)
                                {
                                    fileModel.SourceId = _orderId;
                                    // These are the same upload steps as the sales path, tagged
                                    // with the PurchaseOrder source type.
                                    fileModel.SourceType = StorageSourceType.PurchaseOrder;
                                    fileModel.FileSize = new System.IO.FileInfo(fileModel.FilePath).Length;

                                    FileStreamModel fileStreamModel = new FileStreamModel()
                                    {
                                        FileInfo = fileModel
                                    };

                                    using (var fileStream = new System.IO.FileStream(fileStreamModel.FileInfo.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                                    {
                                        fileStreamModel.File = fileStream;

                                        long? resultId = await _fileStorageService.Save(fileStreamModel);

                                        fileModel.Id = resultId;
                                    }
                                }
                            }

                            if (reason.IsReject)
                            {
                                if (await _purchaseOrderService.RejectOrder(_orderId, reason.Text))
                                {
                                    await RefreshData(_orderId, _pageType);
                                    Messenger.Send<long>(EventMessageTypes.PurchaseOrderModelRejected, _orderId);
                                    return;
                                }
                            }
                            else
                            {
                                // Approval sends the text, confirmation number and expected date
                                // entered in the dialog. The same model object is then broadcast
                                // as the event payload, whereas the reject path sends only the
                                // order id.
                                var model = new ApprovePurchaseOrderModel()
                                {
                                    Message = reason.Text,
                                    OrderId = _orderId,
                                    ConfirmationNumber = reason.ConfirmationNumber,
                                    ExpectedDate = reason.ExpectedDate
                                };

                                if (await _purchaseOrderService.ApproveOrder(model))
                                {
                                    await RefreshData(_orderId, _pageType);
                                    Messenger.Send<ApprovePurchaseOrderModel>(EventMessageTypes.PurchaseOrderModelApproved, model);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Copies the four displayed log fields without raising change events.
        /// </summary>
        private void Map(AcknowledgementLogModel model)
        {
            _actionType = model.ActionType;
            _createDate = model.CreateDate;
            _userName = model.UserName;
            _message = model.Message;
        }

        /// <summary>
        /// Translates the page type into the business object type that the dialog receives.
        /// CreditRequest yields VendorCredit, but Credit and any unlisted page type both yield
        /// Bill. Approval calls this only with SalesOrders or PurchaseOrder.
        /// </summary>
        private BusinessObjectType Map(PageType pageType)
        {
            switch (pageType)
            {
                case PageType.Bills:
                    return BusinessObjectType.Bill;
                case PageType.PurchaseOrder:
                    return BusinessObjectType.PurchaseOrder;
                case PageType.CreditRequest:
                    return BusinessObjectType.VendorCredit;
                case PageType.Credit:
                    return BusinessObjectType.Bill;
                case PageType.SalesOrders:
                    return BusinessObjectType.SaleOrder;
                case PageType.Payment:
                    return BusinessObjectType.Payment;
                case PageType.Order:
                    return BusinessObjectType.Order;
                case PageType.StockMovement:
                    return BusinessObjectType.StockMovement;
                case PageType.Refund:
                    return BusinessObjectType.Refund;
                case PageType.ReturnOrder:
                    return BusinessObjectType.ReturnOrder;
                case PageType.PaymentAdjustment:
                    return BusinessObjectType.PaymentAdjustment;
                case PageType.Delivery:
                    return BusinessObjectType.Delivery;
                case PageType.EmployeeExpense:
                    return BusinessObjectType.EmployeeExpense;
                default:
                    return BusinessObjectType.Bill;
            }
        }
    }
}
