/*
 * Closes a batch of quote requests from one detail panel. InitData turns the panel model into one
 * item view model per quote request. Each item is prefilled from saved close data, or else from
 * the order's weight and pallets, and sale-order items are linked to their ship orders. The user
 * edits the rows, removes selected ones, prints packing slips and attaches files, then either
 * saves a draft or saves fully; both ask for confirmation first. A save sends one close model per
 * remaining row and uploads the attachments once per ship order at the same time. A full save then
 * asks the service for a bill and opens the bill dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.QuoteRequest;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Storage;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.QuoteRequest;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.QuoteRequest.DetailedPanels.Models;
using OMS.ViewModels.ShipOrders;
using OMS.Remote.Services;
using OMS.Core.Providers;
using System.Windows;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.QuoteRequest.DetailedPanels
{
    public class CloseQuoteRequestsDetailedPanelViewModel : DetailedPanelViewModel<CloseQuoteRequestDetailedPanelModel>
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly QuoteRequestService _quoteRequestService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly ShipOrderService _shipOrderService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly FileStorageService _fileStorageService;

        /// <summary>
        /// Replaced as a whole by InitData and shrunk by Delete; null until InitData reaches its
        /// end.
        /// </summary>
        private ObservableRangeCollection<CloseQuoteRequestsDetailedPanelItemViewModel> _requests;
        /// <summary>
        /// Describes the SCAC number dictionary; it is handed only to rows that had no saved close
        /// data.
        /// </summary>
        private DynamicDictionaryInfoDto _scacNumberInfo;
        private DateTime? _selectedShipDate;
        /// <summary>
        /// Search results for SCAC numbers: page zero replaces the collection and later pages are
        /// appended.
        /// </summary>
        private ObservableRangeCollection<DynamicDictionaryItemDto> _sCACNumbers;
        private DynamicDictionaryItemDto _selectedSCACNumber;
        /// <summary>
        /// Cached value kept by SelectionChanged rather than computed on each read of SelectAll.
        /// </summary>
        private bool _selectAll;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly Messenger _messenger;

        public CloseQuoteRequestsDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            Messenger messenger, NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper,
            QuoteRequestService quoteRequestService, DynamicDictionaryService dynamicDictionaryService,
            ShipOrderService shipOrderService, CompanySettingsProvider companySettingsProvider,
            NavigationExplorer navigationExplorer, ShipOrderPrintManager shipOrderPrintManager,
            PrinterSettingManager printerSettingManager, AttachFilesListViewModel attachFilesListViewModel,
            FileStorageService fileStorageService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _messenger = messenger;
            _quoteRequestService = quoteRequestService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _shipOrderService = shipOrderService;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _shipOrderPrintManager = shipOrderPrintManager;
            _printerSettingManager = printerSettingManager;
            AttachFilesList = attachFilesListViewModel;
            _fileStorageService = fileStorageService;
        }

        /// <summary>
        /// Takes a NameDto, such as a ship order built in InitData, and opens it as a transaction.
        /// </summary>
        public DelegateCommand OpenTransactionCommand
        {
            get
            {
                return GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction);
            }
        }

        /// <summary>
        /// Paged search; the command's result tells the caller whether the page held any items.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSCACNumbersByNameCommand, SearchSCACNumbersByName); }
        }

        public DelegateCommand PrintPackingSlipCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => PrintPackingSlipCommand, PrintPackingSlip, CanPrintPackingSlip);
            }
        }

        public DelegateCommand DeleteCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => DeleteCommand, Delete, CanDelete);
            }
        }

        public SimpleAsyncDelegateCommand SaveDraftCommand
        {
            get { return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SaveDraftCommand, SaveDraft, CanSaveDraft); }
        }

        public DelegateCommand AttachFilesCommand
        {
            get { return GetCommand<DelegateCommand>(() => AttachFilesCommand, AttachFiles); }
        }

        public AttachFilesListViewModel AttachFilesList { get; set; }

        public bool SelectAll => _selectAll;

        /// <summary>
        /// The reason is kept on the panel model and copied into every row's close model. Reading
        /// is null-safe, but setting it needs Model to be set.
        /// </summary>
        [StringLengthRule(5000)]
        public string Reason { get => Model?.Reason; set => SetProperty(() => Reason, () => Model.Reason, Model, value); }

        public ObservableRangeCollection<CloseQuoteRequestsDetailedPanelItemViewModel> Requests => _requests;

        public DynamicDictionaryInfoDto SCACNumberInfo => _scacNumberInfo;

        public DateTime? SelectedShipDate => _selectedShipDate;

        public ObservableRangeCollection<DynamicDictionaryItemDto> SCACNumbers => _sCACNumbers;

        public DynamicDictionaryItemDto SelectedSCACNumber => _selectedSCACNumber;

        /// <summary>
        /// True only when at least one row exists and all rows are selected. For example, 3 of 3
        /// selected gives true, 2 of 3 gives false, and an empty list gives false.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Requests.Count > 0 && Requests.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
        }

        /// <summary>
        /// Resets the shared fields only; Requests and the rows are left as they are.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Model.Reason = null;
            _selectedShipDate = null;
            _selectedSCACNumber = null;
        }

        /// <summary>
        /// Runs only when the panel is not already visible and a parameter is given. The parameter
        /// must be a CloseQuoteRequestDetailedPanelModel, and every quote request in it must have
        /// an Id, or the cast or Id.Value throws.
        /// </summary>
        protected override async Task InitData(object param)
        {
            if (IsVisiblePanel)
            {
                return;
            }

            if (param == null)
            {
                return;
            }

            // The busy indicator is cleared near the end only when no awaited call throws.
            Wait(true);

            CompanySettingsDto settings = await _companySettingsProvider.Get();
            IList<DynamicDictionaryInfoDto> scacNumberInfo = await _dynamicDictionaryService.LoadDictionaryInfo(new[]
            {
                DynamicDictionaryType.ScacNumber
            });
            // Null when the service returns no info for the SCAC number dictionary.
            _scacNumberInfo = scacNumberInfo.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.ScacNumber);

            Model = (CloseQuoteRequestDetailedPanelModel)param;

            List<long> ids = Model.QuoteRequests.Select(x => x.Id.Value).ToList();

            // The attachment list is set up for quote-request files before any row is built.
            AttachFilesList.StorageSourceType = StorageSourceType.XRequest;
            await AttachFilesList.Initialize();

            IList<CloseQuoteRequestModel> closeRequestDatas = await _quoteRequestService.GetCloseRequestData(ids);

            var itemViewModels = new List<CloseQuoteRequestsDetailedPanelItemViewModel>();

            foreach (var item in Model.QuoteRequests)
            {
                CloseQuoteRequestsDetailedPanelItemViewModel vm = DependencyLocatorBase.Resolve<CloseQuoteRequestsDetailedPanelItemViewModel>();
                vm.Model = item;
                vm.ParentViewModel = this;
                vm.CompanySettings = settings;
                // Saved close data is matched by quote request id, and the first match wins.
                CloseQuoteRequestModel qrModel = closeRequestDatas.FirstOrDefault(x => x.QuoteRequestId == item.Id);
                if (qrModel != null)
                {
                    vm.SelectedVendor = qrModel.Vendor;
                    vm.SCACNumber = qrModel.SCACNumber;
                    vm.ShipOrder = qrModel.ShipOrder;
                    vm.TrackingNumber = qrModel.TrackingNumber;
                    vm.LtlNumOfPallets = qrModel.LtlNumOfPallets;
                    vm.PickupNumber = qrModel.PickupNumber;
                    vm.QuoteRequestWeight = qrModel.QuoteRequestWeight;
                    vm.ShipDate = qrModel.ShipDate;
                }
                else
                {
                    // Rows with no saved data start from order values. Weight is used only when
                    // positive, and pallets are rounded up, so 2.3 source pallets become 3.
                    vm.SCACNumberInfo = SCACNumberInfo;
                    if (item.OrderWeight > 0)
                    {
                        vm.QuoteRequestWeight = item.OrderWeight;
                    }

                    if (item.SourceOrderTotalPallets != null && item.SourceOrderTotalPallets > 0)
                    {
                        vm.LtlNumOfPallets = Math.Ceiling(item.SourceOrderTotalPallets.Value);
                    }
                }

                // Each row is initialized before it is validated, so CanSave sees the state of
                // every row from the start.
                await vm.Initialize();
                vm.Validate();
                itemViewModels.Add(vm);
            }

            // Ship orders for all sale-order rows are fetched in one call, keyed by sale order id.
            var itemsWithSaleOrders = itemViewModels.Where(x => x.SourceOrder.BusinessObjectType == BusinessObjectType.SaleOrder).ToList();
            if (itemsWithSaleOrders.Count > 0)
            {
                IList<ShipOrderShortDto> shipOrders = await _shipOrderService.LoadShortBySaleOrders(itemsWithSaleOrders.Select(x => x.SourceOrder.Id.Value).ToList());

                foreach (var item in itemsWithSaleOrders)
                {
                    item.ShipOrders = shipOrders
                        .Where(x => x.SaleOrderId == item.SourceOrder.Id && item.SourceOrder.BusinessObjectType == BusinessObjectType.SaleOrder)
                        .Select(x => new NameDto()
                        {
                            Id = x.Id,
                            Name = x.Name,
                            BusinessObjectType = BusinessObjectType.ShipOrder
                        })
                        .ToList();

                    // When exactly one ship order exists it is chosen automatically, replacing any
                    // ship order taken from saved data; with several, the choice from saved data
                    // stays.
                    if (item.ShipOrders.Count == 1)
                    {
                        item.ShipOrder = item.ShipOrders.First();
                    }
                }
            }

            Wait(false);

            // Requests is published only after every row is built, so bindings never see a partial
            // list.
            _requests = new ObservableRangeCollection<CloseQuoteRequestsDetailedPanelItemViewModel>(itemViewModels);
            RaisePropertyChanged(() => Requests);
        }

        /// <summary>
        /// False for a missing or empty list. Otherwise the base check must pass and every row must
        /// be valid; the Aggregate's &amp;&amp; stops calling IsValid once a row fails.
        /// </summary>
        protected override bool CanSave()
        {
            if (Requests == null || Requests.Count == 0)
            {
                return false;
            }

            bool result = base.CanSave();
            bool isValid = Requests.Aggregate(true, (current, orderItem) => current && orderItem.IsValid());

            return result && isValid;
        }

        /// <summary>
        /// With rows and no errors, this saves, creates a bill and keeps the panel open for the
        /// bill dialog. Otherwise only the base save runs and the panel closes.
        /// </summary>
        protected override async Task Save()
        {
            // Nothing is saved unless the user confirms.
            if (!ConfirmClose())
            {
                return;
            }

            if (Requests.Any() && !HasErrors)
            {
                await SaveAndCreateBill();
            }
            else
            {
                await base.Save();
                ClosePanel();
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes in the question dialog.
        /// </summary>
        private bool ConfirmClose()
        {
            return DependencyLocatorBase.DependencyContainer.Resolve<MessageDialog>()
                       .Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// The attachment list is destroyed and released together with the panel.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (AttachFilesList != null)
            {
                AttachFilesList?.Destroy();
                AttachFilesList = null;
            }
        }

        /// <summary>
        /// The close data and files are stored first, so the bill is created from requests that are
        /// already closed. Only rows with an Id are billed. When a bill comes back, it is passed to
        /// the bill dialog through ViewParams under BillModelParam, with Id set to null. The base
        /// save runs last, after the busy indicator is cleared.
        /// </summary>
        private async Task SaveAndCreateBill()
        {
            Wait(true);

            await SaveInternal();

            var ids = Requests.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();

            BillModel billModel = await _quoteRequestService.CreateBill(ids);

            if (billModel != null)
            {
                ViewParams["Id"] = null;
                ViewParams["BillModelParam"] = billModel;
                _navigationExplorer.ShowBillDialog();
            }

            Wait(false);

            await base.Save();
        }

        /// <summary>
        /// The close models are built once and shared by both calls. Closing the requests and
        /// uploading the files run at the same time, and WhenAll waits for both, so an error from
        /// either one reaches the caller.
        /// </summary>
        private async Task SaveInternal()
        {
            IList<CloseQuoteRequestModel> closeRequestModels = GetCloseRequestModels();
            Task<bool> saveQRTask = _quoteRequestService.CloseRequests(closeRequestModels);
            Task saveFilesTask = SaveAttachments(closeRequestModels);

            await Task.WhenAll(saveQRTask, saveFilesTask);
        }

        /// <summary>
        /// Does nothing for a null model or one without an Id.
        /// </summary>
        private void OpenTransaction(NameDto model)
        {
            if (model == null || model.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }

        /// <summary>
        /// Searches the SCAC number dictionary by name with the filter's paging. Skip 0 starts a
        /// new collection and announces it. Later pages go into the existing collection through
        /// AddRange. With Take 20 and Skip 40, an empty page returns false, which signals that the
        /// list is finished.
        /// </summary>
        private async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
        {
            IList<DynamicDictionaryItemDto> items = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
            {
                DictionaryType = DynamicDictionaryType.ScacNumber,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                _sCACNumbers = new ObservableRangeCollection<DynamicDictionaryItemDto>(items);
                RaisePropertyChanged(() => SCACNumbers);
            }
            else
            {
                _sCACNumbers.AddRange(items);
            }
            return items.Any();
        }

        /// <summary>
        /// Enabled only when at least one selected row has a ship order with an id.
        /// </summary>
        private bool CanPrintPackingSlip()
        {
            if (Requests == null)
            {
                return false;
            }

            return Requests.Any(x => x.Selected && x.ShipOrder?.Id != null);
        }

        /// <summary>
        /// Selection is set again on each selected row through SetSelectionInternal before the ids
        /// are gathered.
        /// </summary>
        private async void PrintPackingSlip()
        {
            Requests.Where(x => x.Selected).ToList().ForEach(x => x.SetSelectionInternal(true));

            // Distinct makes two rows that share a ship order print its packing slip once.
            var requests = Requests
                .Where(x => x.Selected && x.ShipOrder?.Id != null)
                .Select(x => x.ShipOrder.Id.Value)
                .Distinct()
                .ToList();

            // Reports are printed one at a time, one ship order per call, each with its own busy
            // indicator.
            for (var i = 0; i < requests.Count; ++i)
            {
                long shipOrderId = requests[i];

                Wait(true);

                await _shipOrderPrintManager.PrintReport(null, new[]
                {
                    shipOrderId
                });

                Wait(false);
            }
        }

        /// <summary>
        /// Delete is enabled only while at least one row is selected.
        /// </summary>
        private bool CanDelete()
        {
            if (Requests == null)
            {
                return false;
            }

            return Requests.Any(x => x.Selected);
        }

        /// <summary>
        /// After removing the selected rows, the command states and the SelectAll flag are
        /// refreshed, since both depend on the remaining rows.
        /// </summary>
        private void Delete()
        {
            var toDelete = Requests.Where(x => x.Selected);

            Requests.RemoveRange(toDelete);
            RaiseCanExecuteChanged();
            SelectionChanged();
        }

        /// <summary>
        /// False when Requests is null or empty.
        /// </summary>
        private bool CanSaveDraft()
        {
            return Requests?.Count > 0;
        }

        /// <summary>
        /// Same confirmation and branching as Save, but no bill is created and the panel stays open
        /// after a successful draft save.
        /// </summary>
        private async Task SaveDraft()
        {
            if (!ConfirmClose())
            {
                return;
            }

            if (Requests.Any() && !HasErrors)
            {
                Wait(true);

                await SaveInternal();

                Wait(false);
            }
            else
            {
                Wait(false);
                await base.Save();
                ClosePanel();
            }
        }

        /// <summary>
        /// Every attached file goes to every distinct ship order referenced by the rows. An Unknown
        /// attachment type defaults to quote-request type. One read stream is opened per file and
        /// shared by all its clones, and each clone's SourceId is set to the ship order. For
        /// example, 2 files with rows pointing to ship orders 10, 10 and 11 give 4 file items and 2
        /// streams. With no ship orders, nothing is sent, but each file is still opened.
        /// </summary>
        private async Task SaveAttachments(IList<CloseQuoteRequestModel> closeRequestModels)
        {
            List<FileModel> files = AttachFilesList.AttachFiles.Select(x => x.Model).ToList();
            List<FileStreamModel> fileItems = new List<FileStreamModel>();
            var streams = new List<Stream>();
            foreach (FileModel file in files)
            {
                if (file.AttachmentType == AttachmentDocumentType.Unknown)
                {
                    file.AttachmentType = AttachmentDocumentType.XRequest;
                }

                var stream = new FileStream(file.FilePath, FileMode.Open, FileAccess.Read);
                foreach (long shipOrderId in closeRequestModels.Where(x => x.ShipOrderId.HasValue).Select(x => x.ShipOrderId.Value).Distinct())
                {
                    var arivmodel = file.DeepClone();
                    arivmodel.SourceId = shipOrderId;
                    FileStreamModel arfileItem = new FileStreamModel() { FileInfo = arivmodel, File = stream };
                    fileItems.Add(arfileItem);
                }
                streams.Add(stream);
            }
            // The streams are released only after SaveBulk finishes, because its items read from
            // them. Disposal is not awaited.
            await _fileStorageService.SaveBulk(fileItems);
            foreach (var stream in streams)
            {
                stream.DisposeAsync().Forget();
            }
        }

        /// <summary>
        /// Builds one close model per row, in row order, and each row must have an Id. The
        /// panel-wide Reason is copied into every model.
        /// </summary>
        private IList<CloseQuoteRequestModel> GetCloseRequestModels()
        {
            var result = new List<CloseQuoteRequestModel>();
            foreach (var item in Requests)
            {
                result.Add(new CloseQuoteRequestModel()
                {
                    QuoteRequestId = item.Model.Id.Value,
                    VendorId = item.SelectedVendor?.Id,
                    SCACNumberId = item.SCACNumber?.Id,
                    Reason = Reason,
                    ShipOrderId = item.ShipOrder?.Id,
                    TrackingNumber = item.TrackingNumber,
                    LtlNumOfPallets = item.LtlNumOfPallets,
                    PickupNumber = item.PickupNumber,
                    QuoteRequestWeight = item.QuoteRequestWeight,
                    ShipDate = item.ShipDate
                });
            }
            return result;
        }

        /// <summary>
        /// Opens the attachment list with no argument; the files it gathers are sent by
        /// SaveAttachments.
        /// </summary>
        private void AttachFiles()
        {
            AttachFilesList.Show(null);
        }
    }
}
