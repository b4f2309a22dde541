/*
 * Shows a side panel with a quick summary of one transfer order. InitData loads the order by the
 * id passed in and wraps each item in a row view model. From those rows it sums the quantities
 * into Total and decides whether a unit column is needed, then sets Model, starts fetching who
 * else is viewing the order and syncs the attachments list. The header properties read straight
 * from Model, so they stay null until a load completes. The commands open the full order, save
 * notes, and print, email or save reports through the two print services, building each request
 * from the current Model and its Items.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.TransferOrder;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.TransferOrder.DetailedPanels
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// The base class handles the attachments list, keyed by AttachmentsSourceType and
    /// AttachmentsSourceId below.
    /// </summary>
    public class TransferOrderQuickViewPanelViewModel : QuickViewAttachmentsPanelViewModel<TransferOrderModel>
    {
        private readonly TransferOrderService _transferRequestService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly UserOrderActivityService _userOrderActivityService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly TransferOrderPrintService _transferOrderPrintService;
        private readonly TransferOrder3PlPrintService _transferOrder3PlPrintService;
        private readonly DialogHelper _dialogHelper;

        /// <summary>
        /// Replaced as a whole on each load and cleared to null by ClearDataInternal; rows are
        /// never added one by one.
        /// </summary>
        private ObservableRangeCollection<TransferOrderQuickItemViewPanelViewModel> _orderItems;

        /// <summary>
        /// Sum of item quantities, with a missing quantity counted as zero; quantities 3, none and
        /// 2 give 5.
        /// </summary>
        private decimal _total;
        /// <summary>
        /// True when at least one row has a non-empty unit of measure; no rows gives false.
        /// </summary>
        private bool _showUomColumn;
        private IList<string> _viewingUserNames;
        /// <summary>
        /// Copied from the loaded model at the end of InitData.
        /// </summary>
        private bool _isDeleted;

        public TransferOrderQuickViewPanelViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            TransferOrderService transferRequestService,
            ITransactionNavigationHelper transactionNavigationHelper,
            UserOrderActivityService userOrderActivityService,
            ISendNotificationManager sendNotificationManager,
            TransferOrderPrintService transferOrderPrintService,
            TransferOrder3PlPrintService transferOrder3PlPrintService,
            DialogHelper dialogHelper,
            AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager,
                  viewParams,
                  navigationManager,
                  messenger,
                  attachFilesListViewModel)
        {
            _transferRequestService = transferRequestService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _userOrderActivityService = userOrderActivityService;
            _sendNotificationManager = sendNotificationManager;
            _transferOrderPrintService = transferOrderPrintService;
            _transferOrder3PlPrintService = transferOrder3PlPrintService;
            _dialogHelper = dialogHelper;
        }

        #region Commands

        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);

        /// <summary>
        /// Takes the order id and stores the returned user names; Execute starts the lookup without
        /// waiting for it, so the names arrive after InitData has moved on.
        /// </summary>
        public DelegateCommand LoadViewingUsersCommand => GetCommand<DelegateCommand, long>(() => LoadViewingUsersCommand, async id =>
            ViewingUserNames = await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id));

        public DelegateCommand SaveNotesCommand => GetCommand(() => SaveNotesCommand, SaveNotes);

        #endregion

        #region Public props

        public ObservableRangeCollection<TransferOrderQuickItemViewPanelViewModel> OrderItems
        {
            get => _orderItems;
            private set => _orderItems = value;
        }

        /// <summary>
        /// Raises PropertyChanged on set because the value lands asynchronously, after the panel is
        /// already shown.
        /// </summary>
        public IList<string> ViewingUserNames
        {
            get => _viewingUserNames;
            private set
            {
                _viewingUserNames = value;
                RaisePropertyChanged(() => ViewingUserNames);
            }
        }

        public BusinessObjectType BusinessObjectType => BusinessObjectType.TransferOrder;

        /// <summary>
        /// Each header value goes through Model with a null-conditional, so all of them read null
        /// while no order is loaded.
        /// </summary>
        public string TitleNumber => Model?.Number;
        public TransferOrderSubStatus? SubStatus => Model?.SubStatus;
        public TransferOrderStatus? Status => Model?.Status;
        public PickedStatus? PickedStatus => Model?.PickedStatus;
        public NegativeInventorySubStatus? NegativeInventorySubStatus => Model?.NegativeInventorySubStatus;
        public TransferOrderReceiveStatus? ReceiveStatus => Model?.ReceiveStatus;
        /// <summary>
        /// The transfer date shown is the order's request date.
        /// </summary>
        public DateTime? TransferDate => Model?.RequestDate;
        public string RefNumber => Model?.RefNumber;
        public ObservableCollection<OrderNoteModel> Notes => Model?.Notes;
        public DateTime? ReceiveDate => Model?.ReceiveDate;
        public WarehouseDto WarehouseFrom => Model?.WarehouseFrom;
        public WarehouseDto WarehouseTo => Model?.WarehouseTo;
        public NameDto ShippingZone => Model?.ShippingZone;

        public bool IsDeleted => _isDeleted;

        public decimal Total
        {
            get => _total;
            private set => _total = value;
        }

        public bool ShowUomColumn => _showUomColumn;

        /// <summary>
        /// When set, printing first asks the print service for a preloaded report; off by default.
        /// </summary>
        public bool IsReportServicePreloadingEnabled { get; set; }

        /// <summary>
        /// After the base copy, shows a toast confirming the order number was copied.
        /// </summary>
        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);

            _sendNotificationManager.Success(Dictionary.m_OrderNumberWasCopied);
        }

        #endregion

        /// <summary>
        /// Together with AttachmentsSourceId, tells the base class which stored files belong to
        /// this panel.
        /// </summary>
        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.TransferOrder;

        /// <summary>
        /// Null before a load, because the id comes from Model rather than from the Show parameter.
        /// </summary>
        protected override long? AttachmentsSourceId => Model?.Id;

        #region Methods

        /// <summary>
        /// Any failure while loading, building rows or syncing attachments is logged and swallowed,
        /// so the panel keeps whatever state was set before the failure.
        /// </summary>
        protected override async Task InitData(object param)
        {
            try
            {
                // The panel data is fetched by the id passed to Show; the order's own id is only
                // known after this call returns.
                var model = await _transferRequestService.Load((long)param);
                // Rows and their totals are built from the loaded model before it is assigned to
                // Model.
                List<TransferOrderQuickItemViewPanelViewModel> items = [];

                foreach (var item in model.Items)
                {
                    // Each line gets its own read-only row view model over the loaded item.
                    items.Add(new TransferOrderQuickItemViewPanelViewModel(ValidationManager, ViewParams, NavigationManager, Messenger) { Model = item });
                }

                OrderItems = new ObservableRangeCollection<TransferOrderQuickItemViewPanelViewModel>(items);
                Total = OrderItems.Sum(x => x.Qty.GetValueOrDefault());
                // Lets the view hide the unit-of-measure column when no item has a unit.
                _showUomColumn = OrderItems.Any(x => !string.IsNullOrEmpty(x.UnitOfMeasure));

                // Assigning Model here makes the header properties and AttachmentsSourceId resolve
                // to the loaded order.
                Model = model;
                if (Model is not null)
                {
                    // Uses the loaded order's id, which only exists once Load has returned.
                    LoadViewingUsersCommand.Execute(Model.Id);
                }

                // The attach files panel lists the loaded order's files.
                await SyncAttachments();

                // Read last, after attachments have synced; if the sync throws, this flag keeps
                // its previous value.
                _isDeleted = Model.IsDeleted;
            }
            catch (Exception ex)
            {
                NLog.LogManager.GetCurrentClassLogger().Error(ex);
            }
        }

        /// <summary>
        /// Resets the loaded order, its rows and the total; the viewing names, unit-column flag and
        /// deleted flag stay until the next InitData.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Model = null;
            OrderItems = null;
            Total = 0;
        }

        /// <summary>
        /// Shows the busy indicator, opens the full transfer order screen for the current id, then
        /// closes this panel; Model must already be loaded.
        /// </summary>
        private void OpenOrder()
        {
            Wait(true);

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.TransferOrder, Model.Id, null);

            ClosePanel();

            Wait(false);
        }

        /// <summary>
        /// Sends the order id with the current Notes collection, which includes edits made through
        /// the bound view.
        /// </summary>
        private async void SaveNotes()
        {
            var result = await _transferRequestService.SaveOrderNote(new OMS.Domain.Models.Orders.TargetNoteModel { Id = Model.Id, Notes = Model.Notes });
            // The toast appears only when the service reports success; a false result shows
            // nothing.
            if (result)
            {
                _sendNotificationManager.Success(Dictionary.m_NotesWereSavedSuccessfully);
            }
        }

        #region Print/Email

        /// <summary>
        /// Emails the standard transfer order report for the loaded order.
        /// </summary>
        public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport);

        /// <summary>
        /// Emails the 3PL version of the report through the separate 3PL print service.
        /// </summary>
        public SimpleAsyncDelegateCommand EmailTo3PlCommand => GetAsyncCommand(() => EmailTo3PlCommand, EmailTo3Pl);

        /// <summary>
        /// Save and quick save share one routine and differ only in the QuickSave flag.
        /// </summary>
        public SimpleAsyncDelegateCommand SaveReportCommand => GetAsyncCommand(() => SaveReportCommand, SaveReportAsync);

        public SimpleAsyncDelegateCommand QuickSaveReportCommand => GetAsyncCommand(() => QuickSaveReportCommand, QuickSaveReportAsync);

        /// <summary>
        /// Writes the 3PL Excel report to a file the user picks.
        /// </summary>
        public SimpleAsyncDelegateCommand Save3PlExcelReportCommand => GetAsyncCommand(() => Save3PlExcelReportCommand, Save3PlExcelReport);

        private async Task PrintReportAsync()
        {
            await PrintReportInternalAsync(false);
        }

        private async Task QuickPrintReportAsync()
        {
            await PrintReportInternalAsync(true);
        }

        /// <summary>
        /// When preloading is on, it first asks the print service for a preloaded report. A full
        /// print is built from Model and Items only if preloading is off or that call returns
        /// false. quickPrint is passed through on both paths.
        /// </summary>
        private async Task PrintReportInternalAsync(bool quickPrint)
        {
            var successfullyLoadedReport = false;

            if (IsReportServicePreloadingEnabled)
            {
                successfullyLoadedReport = await _transferOrderPrintService.PreLoadReport(string.Empty, quickPrint);
            }

            if (!successfullyLoadedReport)
            {
                var param = GetReportParam();
                await _transferOrderPrintService.PrintReport(null, param.Model, param.Items, quickPrint);
            }
        }

        /// <summary>
        /// Returns the print service's result unchanged, so the command's caller sees whether the
        /// email went out.
        /// </summary>
        private async Task<bool> EmailReport()
        {
            var param = GetReportParam();
            return await _transferOrderPrintService.EmailReport(param);
        }

        private async Task<bool> EmailTo3Pl()
        {
            var param = GetReportParam();
            return await _transferOrder3PlPrintService.EmailReport(param);
        }

        private async Task SaveReportAsync()
        {
            await SaveReportInternalAsync(false);
        }

        private async Task QuickSaveReportAsync()
        {
            await SaveReportInternalAsync(true);
        }

        /// <summary>
        /// The service returns the saved path; a non-empty path triggers a success toast that
        /// includes it.
        /// </summary>
        private async Task SaveReportInternalAsync(bool quickPrint)
        {
            var path = await _transferOrderPrintService.SaveReport(new BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel> { Model = Model, Items = Model.Items, QuickSave = quickPrint });
            if (!string.IsNullOrEmpty(path))
            {
                _sendNotificationManager.Success($"{Dictionary.m_TransferRequestPrintSaveSuccess} {path}");
            }
        }

        /// <summary>
        /// Suggests a file name built from the order number, with characters not allowed in file
        /// names removed by splitting on them and joining with underscores. For example, "TO/12"
        /// becomes "Transfer Order TO_12", and "A//B" becomes "A__B" because of the empty piece
        /// between the two slashes.
        /// </summary>
        private async Task Save3PlExcelReport()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = "Excel file|*.xlsx",
                FileName = $"Transfer Order {string.Join("_", Model.Number.Split(Path.GetInvalidFileNameChars()))}",
            };

            // Nothing is written unless the dialog is confirmed.
            if (_dialogHelper.ShowSaveFileDialog(saveFileDialog))
            {
                // FileMode.Create truncates an existing file, and the file is opened before the
                // report is generated.
                using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
                {
                    var stream = await _transferOrder3PlPrintService.Create3PlExcelReport(Model, Model.Items);
                    // Copies the generated report into the file; the using block closes the file
                    // once the copy completes.
                    await stream.CopyToAsync(fileStream);
                }
            }
        }

        /// <summary>
        /// Shared by the print and email paths; QuickSave stays at its default here.
        /// </summary>
        private BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel> GetReportParam()
        {
            return new BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel>
            {
                Model = Model,
                Items = Model.Items
            };
        }

        #endregion

        #endregion
    }
}
