/*
 * Builds a consignment report for a single item. The constructor fixes a 30-day window ending
 * today in UTC. The item's id, name, description and unit of measure come from view params.
 * Initialization creates nine child list view models, each pointing back to this parent. It then
 * loads the item's grouped sales twice, once for consignment and once for non-consignment, plus
 * the item's transaction totals, and exposes them through read-only properties. Refresh reruns
 * every child search and reloads the same data. Export writes a spreadsheet built by the report
 * service to a file the user picks.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.ConsignmentReport;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Item.ConsignmentReport
{
    /// <summary>
    /// Parent screen for the consignment report; the child view models reach it through their
    /// ParentViewModel property.
    /// </summary>
    public class ConsignmentReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Used for both sales searches and for building the export stream.
        /// </summary>
        private readonly ItemConsignmentReportService _itemConsignmentReportService;
        /// <summary>
        /// Used here only to load the item's transaction totals.
        /// </summary>
        private readonly ItemService _itemService;
        /// <summary>
        /// Opens a linked document by its business object type and id.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Opens the folder of the exported file once it has been written.
        /// </summary>
        private readonly DialogHelper _dialogHelper;

        /// <summary>
        /// Dependencies are only stored here; the date window is fixed here as well, because
        /// nothing shown assigns _dateFrom or _dateTo afterwards. If today in UTC is day D, the
        /// window runs from midnight of D minus 30 days to midnight of D.
        /// </summary>
        public ConsignmentReportViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ItemConsignmentReportService itemConsignmentReportService, ITransactionNavigationHelper transactionNavigationHelper, ItemService itemService, DialogHelper dialogHelper)
            : base(navigationManager, messenger, viewParams)
        {
            _itemConsignmentReportService = itemConsignmentReportService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _itemService = itemService;
            _dialogHelper = dialogHelper;

            _dateTo = DateTime.UtcNow.Date;
            _dateFrom = _dateTo.Value.AddDays(-30);
        }

        /// <summary>
        /// Bound with an INameModel parameter; a null model or a model without an Id is ignored by
        /// OpenLinkedDocument.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument, null);

        /// <summary>
        /// Runs ExportReport, which is async void, so the command cannot await it.
        /// </summary>
        public DelegateCommand ExportReportCommand =>
            GetCommand(() => ExportReportCommand, ExportReport);

        /// <summary>
        /// Has no setter; the window set in the constructor feeds both sales queries, the export
        /// filter and the export file name.
        /// </summary>
        public DateTime? DateFrom => _dateFrom;

        public DateTime? DateTo => _dateTo;

        /// <summary>
        /// Copied from view params; used as the first part of the export file name.
        /// </summary>
        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        /// <summary>
        /// Passed to LoadItemTransactionsInfoAsync and may be null.
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Null until InitializeInternal or RefreshDataInternal assigns a new collection; each load
        /// replaces the instance rather than filling the existing one.
        /// </summary>
        public ObservableRangeCollection<ConsignmentReportSalesItemModel> ConsignmentInvoices => _consignmentInvoices;

        /// <summary>
        /// Sum of Qty over ConsignmentInvoices, recomputed by UpdateTotal after every reload.
        /// </summary>
        public decimal TotalSalesConsignmentQty => _totalSalesConsignmentQty;

        public ObservableRangeCollection<ConsignmentReportSalesItemModel> NotConsignmentInvoices => _notConsignmentInvoices;

        public decimal TotalSalesNotConsignmentQty => _totalSalesNotConsignmentQty;

        /// <summary>
        /// Set from view params; every sales query and the export filter use it as the single entry
        /// in Ids.
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// Reads the "InputModel" entry as an ItemListModel. Its Id must have a value, because
        /// .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            var inputModel = ViewParams.Get<ItemListModel>("InputModel");
            ItemId = inputModel.Id.Value;
            ItemName = inputModel.Name;
            ItemDescription = inputModel.Description;
            UnitOfMeasureId = inputModel.UnitOfMeasureId;

            base.InitViewParamsInternal();
        }

        /// <summary>
        /// Totals copied from the transaction info result. They stay zero until the first load, and
        /// they keep their previous values whenever the service returns null.
        /// </summary>
        private decimal _totalSalesNotConsignmentQty;
        private decimal _received;
        private decimal _adjustment;
        private decimal _sold;
        private decimal _consignment;
        private decimal _qtyOnHand;
        private decimal _allocatedQty;
        private decimal _availableQty;
        private decimal _damagedQty;
        private decimal _inTransit;

        public decimal Received => _received;
        public decimal Adjustment => _adjustment;
        public decimal Sold => _sold;
        public decimal Consignment => _consignment;
        public decimal QtyOnHand => _qtyOnHand;
        public decimal AllocatedQty => _allocatedQty;
        public decimal AvailableQty => _availableQty;
        public decimal DamagedQty => _damagedQty;
        public decimal InTransit => _inTransit;

        #region Child ViewModels

        /// <summary>
        /// Created in InitializeInternal and destroyed and nulled in DestroyInternal; null outside
        /// that span, which is why the refresh and destroy code test each one.
        /// </summary>
        public ConsignmentReportBillsViewModel ConsignmentReportBillsViewModel { get; set; }
        /// <summary>
        /// Same child type as ConsignmentReportBillsViewModel, differing only in the bill types
        /// assigned to Types.
        /// </summary>
        public ConsignmentReportBillsViewModel ConsignmentReportApprovedBillsViewModel { get; set; }
        public ConsignmentReportVendorConsignmentViewModel ConsignmentReportVendorConsignmentViewModel { get; set; }
        public ConsignmentReportItemReceiptsViewModel ConsignmentReportItemReceiptsViewModel { get; set; }
        public ConsignmentReportCustomerReturnsViewModel ConsignmentReportCustomerReturnsViewModel { get; set; }
        public ConsignmentReportAdjustmentsViewModel ConsignmentReportAdjustmentsViewModel { get; set; }
        public ConsignmentReportBillsLinkedExpensesViewModel ConsignmentReportBillsLinkedExpensesViewModel { get; set; }
        public ConsignmentReportVendorCreditsViewModel ConsignmentReportVendorCreditsViewModel { get; set; }
        public ConsignmentReportVendorLinkedExpensesViewModel ConsignmentReportVendorLinkedExpensesViewModel { get; set; }

        #endregion

        /// <summary>
        /// Runs the base initialization first, then sets up each child (resolve, set parent, set
        /// options, Initialize) before loading the parent's own data. Each child is given its
        /// parent before its Initialize call.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            ConsignmentReportBillsViewModel = DependencyContainer.Resolve<ConsignmentReportBillsViewModel>();
            ConsignmentReportBillsViewModel.ParentViewModel = this;
            // Types picks which bill types this child lists; this instance takes only plain bills.
            ConsignmentReportBillsViewModel.Types = new() { BillType.Bill };
            ConsignmentReportBillsViewModel.Initialize();

            ConsignmentReportApprovedBillsViewModel = DependencyContainer.Resolve<ConsignmentReportBillsViewModel>();
            ConsignmentReportApprovedBillsViewModel.ParentViewModel = this;
            // Approved bills and their reversals are shown together in this second bills child.
            ConsignmentReportApprovedBillsViewModel.Types = new() { BillType.ApprovedBill, BillType.ReversingApproveBill };
            ConsignmentReportApprovedBillsViewModel.Initialize();

            ConsignmentReportVendorConsignmentViewModel = DependencyContainer.Resolve<ConsignmentReportVendorConsignmentViewModel>();
            ConsignmentReportVendorConsignmentViewModel.ParentViewModel = this;
            ConsignmentReportVendorConsignmentViewModel.Initialize();

            ConsignmentReportItemReceiptsViewModel = DependencyContainer.Resolve<ConsignmentReportItemReceiptsViewModel>();
            ConsignmentReportItemReceiptsViewModel.ParentViewModel = this;
            ConsignmentReportItemReceiptsViewModel.Initialize();

            ConsignmentReportCustomerReturnsViewModel = DependencyContainer.Resolve<ConsignmentReportCustomerReturnsViewModel>();
            ConsignmentReportCustomerReturnsViewModel.ParentViewModel = this;
            ConsignmentReportCustomerReturnsViewModel.Initialize();

            ConsignmentReportAdjustmentsViewModel = DependencyContainer.Resolve<ConsignmentReportAdjustmentsViewModel>();
            ConsignmentReportAdjustmentsViewModel.ParentViewModel = this;
            ConsignmentReportAdjustmentsViewModel.Initialize();

            ConsignmentReportBillsLinkedExpensesViewModel = DependencyContainer.Resolve<ConsignmentReportBillsLinkedExpensesViewModel>();
            ConsignmentReportBillsLinkedExpensesViewModel.ParentViewModel = this;
            ConsignmentReportBillsLinkedExpensesViewModel.Initialize();

            ConsignmentReportVendorCreditsViewModel = DependencyContainer.Resolve<ConsignmentReportVendorCreditsViewModel>();
            ConsignmentReportVendorCreditsViewModel.ParentViewModel = this;
            ConsignmentReportVendorCreditsViewModel.Initialize();

            ConsignmentReportVendorLinkedExpensesViewModel = DependencyContainer.Resolve<ConsignmentReportVendorLinkedExpensesViewModel>();
            ConsignmentReportVendorLinkedExpensesViewModel.ParentViewModel = this;
            ConsignmentReportVendorLinkedExpensesViewModel.Initialize();

            // Wait(true) and Wait(false) bracket the service calls in this method.
            Wait(true);

            // Skip 0 with Take int.MaxValue asks for every matching row in one page; NeedToGroup
            // is set for both sales searches.
            var filterRequest =
                new ConsignmentReportSalesFilter
                {
                    Ids = new List<long> { ItemId },
                    CreatedFrom = DateFrom,
                    CreatedTo = DateTo,
                    ConsignmentSales = ConsignmentSalesFilterType.Consignment,
                    NeedToGroup = true,
                    Skip = 0,
                    Take = int.MaxValue
                };

            var consignmentInvoices = await _itemConsignmentReportService.SearchReportSales(filterRequest);

            // The same filter object is reused, changing only the sales type; the first search has
            // already completed before this change.
            filterRequest.ConsignmentSales = ConsignmentSalesFilterType.NoConsignment;

            var notConsignmentInvoices = await _itemConsignmentReportService.SearchReportSales(filterRequest);

            // Takes no date range, only the item id and unit of measure, so these totals are not
            // limited to the report window.
            var inventoryTransactionHistoryDto = await _itemService.LoadItemTransactionsInfoAsync(ItemId, null, UnitOfMeasureId);
            if (inventoryTransactionHistoryDto != null)
            {
                _received = inventoryTransactionHistoryDto.Received;
                _adjustment = inventoryTransactionHistoryDto.Adjustment;
                _sold = inventoryTransactionHistoryDto.Sold;
                _consignment = inventoryTransactionHistoryDto.Consignment;
                _qtyOnHand = inventoryTransactionHistoryDto.QtyOnHand;
                _allocatedQty = inventoryTransactionHistoryDto.Allocated;
                _availableQty = inventoryTransactionHistoryDto.Available;
                _damagedQty = inventoryTransactionHistoryDto.DamagedQty;
                _inTransit = inventoryTransactionHistoryDto.InTransit;
            }

            Wait(false);

            // New collections wrap the results, and only afterwards does UpdateTotal sum them, so
            // the totals always match the collections just assigned.
            _consignmentInvoices = new ObservableRangeCollection<ConsignmentReportSalesItemModel>(consignmentInvoices);
            _notConsignmentInvoices = new ObservableRangeCollection<ConsignmentReportSalesItemModel>(notConsignmentInvoices);
            UpdateTotal();
            return true;
        }

        /// <summary>
        /// Calls base cleanup first, then destroys and nulls each child. The null checks make this
        /// a no-op for children never created or already destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (ConsignmentReportBillsViewModel != null)
            {
                ConsignmentReportBillsViewModel.Destroy();
                ConsignmentReportBillsViewModel = null;
            }

            if (ConsignmentReportApprovedBillsViewModel != null)
            {
                ConsignmentReportApprovedBillsViewModel.Destroy();
                ConsignmentReportApprovedBillsViewModel = null;
            }

            if (ConsignmentReportVendorConsignmentViewModel != null)
            {
                ConsignmentReportVendorConsignmentViewModel.Destroy();
                ConsignmentReportVendorConsignmentViewModel = null;
            }

            if (ConsignmentReportItemReceiptsViewModel != null)
            {
                ConsignmentReportItemReceiptsViewModel.Destroy();
                ConsignmentReportItemReceiptsViewModel = null;
            }

            if (ConsignmentReportCustomerReturnsViewModel != null)
            {
                ConsignmentReportCustomerReturnsViewModel.Destroy();
                ConsignmentReportCustomerReturnsViewModel = null;
            }

            if (ConsignmentReportAdjustmentsViewModel != null)
            {
                ConsignmentReportAdjustmentsViewModel.Destroy();
                ConsignmentReportAdjustmentsViewModel = null;
            }

            if (ConsignmentReportBillsLinkedExpensesViewModel != null)
            {
                ConsignmentReportBillsLinkedExpensesViewModel.Destroy();
                ConsignmentReportBillsLinkedExpensesViewModel = null;
            }

            if (ConsignmentReportVendorCreditsViewModel != null)
            {
                ConsignmentReportVendorCreditsViewModel.Destroy();
                ConsignmentReportVendorCreditsViewModel = null;
            }

            if (ConsignmentReportVendorLinkedExpensesViewModel != null)
            {
                ConsignmentReportVendorLinkedExpensesViewModel.Destroy();
                ConsignmentReportVendorLinkedExpensesViewModel = null;
            }
        }

        /// <summary>
        /// Assigned only in the constructor; DateTo is today's UTC date and DateFrom is 30 days
        /// earlier.
        /// </summary>
        private DateTime? _dateFrom;
        private DateTime? _dateTo;

        private ObservableRangeCollection<ConsignmentReportSalesItemModel> _consignmentInvoices;
        private decimal _totalSalesConsignmentQty;
        private ObservableRangeCollection<ConsignmentReportSalesItemModel> _notConsignmentInvoices;

        /// <summary>
        /// Sums Qty in each collection; for rows with Qty 2 and 3.5 the total is 5.5, and an empty
        /// collection gives 0. Both collections must already be assigned, or Sum is called on null.
        /// </summary>
        private void UpdateTotal()
        {
            _totalSalesConsignmentQty = ConsignmentInvoices.Sum(x => x.Qty);
            _totalSalesNotConsignmentQty = NotConsignmentInvoices.Sum(x => x.Qty);
        }

        /// <summary>
        /// Awaits each existing child's Search one after another, in the same order the children
        /// were created, then reloads the parent's sales. Unlike InitializeInternal, transaction
        /// totals are loaded after Wait(false), so that call is outside the waiting state.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (ConsignmentReportBillsViewModel != null)
            {
                await ConsignmentReportBillsViewModel.Search(true);
            }

            if (ConsignmentReportApprovedBillsViewModel != null)
            {
                await ConsignmentReportApprovedBillsViewModel.Search(true);
            }

            if (ConsignmentReportVendorConsignmentViewModel != null)
            {
                await ConsignmentReportVendorConsignmentViewModel.Search(true);
            }

            if (ConsignmentReportItemReceiptsViewModel != null)
            {
                await ConsignmentReportItemReceiptsViewModel.Search(true);
            }

            if (ConsignmentReportCustomerReturnsViewModel != null)
            {
                await ConsignmentReportCustomerReturnsViewModel.Search(true);
            }

            if (ConsignmentReportAdjustmentsViewModel != null)
            {
                await ConsignmentReportAdjustmentsViewModel.Search(true);
            }

            if (ConsignmentReportBillsLinkedExpensesViewModel != null)
            {
                await ConsignmentReportBillsLinkedExpensesViewModel.Search(true);
            }

            if (ConsignmentReportVendorCreditsViewModel != null)
            {
                await ConsignmentReportVendorCreditsViewModel.Search(true);
            }

            if (ConsignmentReportVendorLinkedExpensesViewModel != null)
            {
                await ConsignmentReportVendorLinkedExpensesViewModel.Search(true);
            }

            Wait(true);

            // Same filter as in InitializeInternal: one item, the fixed window, every row,
            // grouped.
            var filterRequest =
                new ConsignmentReportSalesFilter
                {
                    Ids = new List<long> { ItemId },
                    CreatedFrom = DateFrom,
                    CreatedTo = DateTo,
                    ConsignmentSales = ConsignmentSalesFilterType.Consignment,
                    NeedToGroup = true,
                    Skip = 0,
                    Take = int.MaxValue
                };

            var consignmentInvoices = await _itemConsignmentReportService.SearchReportSales(filterRequest);

            // Only the sales type changes between the two searches, so the two lists split the
            // same item and window by consignment.
            filterRequest.ConsignmentSales = ConsignmentSalesFilterType.NoConsignment;

            var notConsignmentInvoices = await _itemConsignmentReportService.SearchReportSales(filterRequest);

            Wait(false);

            // Collections are replaced before the transaction info call, so sales totals are
            // updated even if that later call returns null.
            _consignmentInvoices = new ObservableRangeCollection<ConsignmentReportSalesItemModel>(consignmentInvoices);
            _notConsignmentInvoices = new ObservableRangeCollection<ConsignmentReportSalesItemModel>(notConsignmentInvoices);
            UpdateTotal();

            // If this returns null, the quantity fields keep the values from the previous load.
            var inventoryTransactionHistoryDto = await _itemService.LoadItemTransactionsInfoAsync(ItemId, null, UnitOfMeasureId);

            if (inventoryTransactionHistoryDto != null)
            {
                _received = inventoryTransactionHistoryDto.Received;
                _adjustment = inventoryTransactionHistoryDto.Adjustment;
                _sold = inventoryTransactionHistoryDto.Sold;
                _consignment = inventoryTransactionHistoryDto.Consignment;
                _qtyOnHand = inventoryTransactionHistoryDto.QtyOnHand;
                _allocatedQty = inventoryTransactionHistoryDto.Allocated;
                _availableQty = inventoryTransactionHistoryDto.Available;
                _damagedQty = inventoryTransactionHistoryDto.DamagedQty;
                _inTransit = inventoryTransactionHistoryDto.InTransit;
            }
        }

        /// <summary>
        /// Silently does nothing for a null model or a null Id; otherwise it hands the model's type
        /// and Id to the navigation helper.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model == null || model.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Asks the user for a target file, then requests the export from the service and copies
        /// the returned stream into that file. Finally it opens the file's folder. Nothing is
        /// requested from the service unless the dialog returns true.
        /// </summary>
        private async void ExportReport()
        {
            // The default name joins ItemName, the literal "_Consignment_report_" and both window
            // dates in yyyy-MM-dd form, and ends in .xlsx. The filter limits the dialog to .xlsx
            // files.
            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"{ItemName}_Consignment_report_{DateFrom:yyyy-MM-dd}_{DateTo:yyyy-MM-dd}.xlsx",
                Filter = "XLSX|*.xlsx"
            };

            var showDialog = saveFileDialog.ShowDialog();
            // ShowDialog returns bool?; a cancelled or null result skips the whole export.
            if (showDialog == true)
            {
                // Carries only the item id and date window, with no sales type or paging; the
                // service builds the whole report from these.
                var filterRequest = new ConsignmentReportExportFilter
                {
                    Ids = new List<long> { ItemId },
                    CreatedFrom = DateFrom,
                    CreatedTo = DateTo,
                };

                // Wait is handed to ShowLoading instead of being called directly around the build.
                var stream = await _itemConsignmentReportService.BuildExportReport(filterRequest).ShowLoading(Wait);

                // File.Create overwrites any existing file at that path. The using block closes
                // the file before the folder is opened.
                using (var fileStream = File.Create(saveFileDialog.FileName))
                {
                    await stream.CopyToAsync(fileStream);
                }

                // Runs only after the copy has finished and the file stream is disposed.
                _dialogHelper.OpenFolder(saveFileDialog.FileName, true);
            }
        }
    }
}
