/*
 * Lists a vendor's open bills and turns the checked rows, or the focused row when none is checked,
 * into actions. These actions cover bulk payment, landed cost, vendor credit, notes, tags,
 * attention flags, Excel export and Excel import. Most actions hand data to a dialog by writing
 * entries into the shared ViewParams and then calling a NavigationExplorer method, so the writes
 * must come before the call. The parent bills view model is held weakly. It supplies the selected
 * vendor and the tab type, hosts the quick views, and is refreshed after changes. Each row calls
 * SelectionChanged when checked, and that call narrows which rows can be checked to one vendor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Managers;
using OMS.Core.Settings;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.VendorCredit;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.Bill;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using NLog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Core.Base.Security;

namespace OMS.ViewModels.Bill.List
{
    public class OpenBillListViewModel : SelectableListViewModel<UnpaidBillListItemModel, UnpaidBillFilter, OpenBillListItemViewModel>, IOpenBillListViewModel, ISelectableParentViewModel
    {
        /// <summary>
        /// Same instance as the service handed to the base class, kept typed so bill-specific calls
        /// such as notes, import and MarkResolved can be made.
        /// </summary>
        private readonly BillService _billService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly BillReportService _billReportService;
        private readonly DialogHelper _dialogHelper;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly IExcelHelper _excelHelper;
        private readonly BillMapper _billMapper;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly ModulesSettingsStorage _modulesSettingsStorage;
        private readonly SecurityManager _securityManager;
        private readonly VendorCreditService _vendorCreditService;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Held through a weak wrapper so this list does not keep the parent alive. Every use goes
        /// through ParentViewModel and tolerates null.
        /// </summary>
        private WeakReferenceEx<BillsViewModel> _parentViewModel;

        /// <summary>
        /// Each command binds an action and, where given, a can-execute check. Accept payment is
        /// gated by CanAcceptPayment, and vendor credit creation by having a focused row.
        /// </summary>
        public DelegateCommand AcceptPaymentCommand => GetCommand(() => AcceptPaymentCommand, AcceptPayment, CanAcceptPayment);
        public DelegateCommand AddLandedCostCommand => GetCommand(() => AddLandedCostCommand, AddLandedCost, null);
        public DelegateCommand OpenSltQuickViewCommand => GetCommand<DelegateCommand, NameDto>(() => OpenSltQuickViewCommand, OpenSltQuickView, null);
        public SimpleAsyncDelegateCommand CreateVendorCreditByBillCommand => GetAsyncCommand(() => CreateVendorCreditByBillCommand, CreateVendorCreditByBill, () => SelectedModel != null);
        public SimpleAsyncDelegateCommand OpenNotesDialogCommand => GetAsyncCommand(() => OpenNotesDialogCommand, OpenNotesDialog, null);
        public SimpleAsyncDelegateCommand SaveNotesDialogCommand => GetAsyncCommand(() => SaveNotesDialogCommand, SaveNotesDialog);
        public SimpleAsyncDelegateCommand SaveBillsExcelReportCommand => GetAsyncCommand(() => SaveBillsExcelReportCommand, SaveBillsExcelReport);
        public SimpleAsyncDelegateCommand SaveBillsExcelReportWithItemsCommand => GetAsyncCommand(() => SaveBillsExcelReportWithItemsCommand, SaveBillsExcelReportWithItems);
        public SimpleAsyncDelegateCommand ImportBillsCommand => GetAsyncCommand(() => ImportBillsCommand, ImportBills);
        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);
        public SimpleAsyncDelegateCommand ToggleResolvedLandedCostCommand => GetAsyncCommand(() => ToggleResolvedLandedCostCommand, ToggleResolvedLandedCost);
        public AsyncDelegateCommand<OpenBillListItemViewModel> AssignTagToRowCommand => GetAsyncCommand<AsyncDelegateCommand<OpenBillListItemViewModel>, OpenBillListItemViewModel>(() => AssignTagToRowCommand, AssignTagToRow, null);
        public AsyncDelegateCommand<OpenBillListItemViewModel> MarkAttentionNeededToRowCommand => GetAsyncCommand<AsyncDelegateCommand<OpenBillListItemViewModel>, OpenBillListItemViewModel>(() => MarkAttentionNeededToRowCommand, MarkAttentionNeededToRow, null);
        public BillsViewModel ParentViewModel
        {
            // Returns null when nothing was set or the parent has been collected, which is why
            // callers use the null-conditional operator.
            get => _parentViewModel?.Target;
            // Each assignment replaces the wrapper. Assigning null leaves a wrapper whose Target
            // is null.
            set => _parentViewModel = new WeakReferenceEx<BillsViewModel>(value);
        }
        public IPaymentPanelViewModel PaymentPanel { get; set; }

        /// <summary>
        /// Working set of notes for the notes popup. It is filled by OpenNotesDialog, replaced by
        /// the editor's output, and reset to empty after each save attempt.
        /// </summary>
        private ObservableCollection<OrderNoteModel> _notesToSave;
        public ObservableCollection<OrderNoteModel> NotesToSave
        {
            get => _notesToSave;
        }

        public OpenBillListViewModel(ViewParams viewParams, BillService service,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            NavigationManager navigationManager,
            BillReportService billReportService,
            DialogHelper dialogHelper,
            SyncEntityManager syncEntityManager,
            IExcelHelper excelHelper,
            BillMapper billMapper,
            OrderBulkActionStatusService orderBulkActionStatusService,
            ModulesSettingsStorage modulesSettingsStorage,
            SecurityManager securityManager,
            VendorCreditService vendorCreditService,
            MessageDialog messageDialog)
            : base(viewParams, service, navigationManager, messenger)
        {
            _securityManager = securityManager;
            _modulesSettingsStorage = modulesSettingsStorage;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _billMapper = billMapper;
            _excelHelper = excelHelper;
            _syncEntityManager = syncEntityManager;
            _dialogHelper = dialogHelper;
            _billReportService = billReportService;
            _navigationExplorer = navigationExplorer;
            _billService = service;
            _vendorCreditService = vendorCreditService;
            _messageDialog = messageDialog;

            // The column selector comes from the caller and is filled later by InitColumnPicker.
            ColumnSelector = columnSelector;
        }

        /// <summary>
        /// Rows call this when their check state changes. While the sender is checked and the
        /// checked rows share one vendor, only rows of that vendor stay enabled; otherwise every
        /// row is re-enabled. For example, checking a vendor 5 bill disables vendor 7 rows, and
        /// unchecking it enables them again.
        /// </summary>
        public void SelectionChanged(IOpenBillListItemViewModel sender)
        {
            foreach (var item in Items)
            {
                if (sender != null && sender.Selected && CanAcceptPayment())
                {
                    item.IsEnabled = item.VendorId == sender.VendorId;
                }
                else
                {
                    item.IsEnabled = true;
                }
            }

            // Command states depend on the checked set, so they are re-evaluated here and on the
            // parent, whose commands read this list.
            RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Keeps the current sort column and direction on the incoming filter, so a new search from
        /// the parent does not reset the sorting.
        /// </summary>
        public async Task Search(UnpaidBillFilter filter)
        {
            filter.OrderBy = Filter.OrderBy;
            filter.OrderDirection = Filter.OrderDirection;
            Filter = filter;
            RaisePropertiesChanged();
            // Property notifications go out before the search so bound filter fields show the new
            // values first.
            await Search(true);
        }

        public void UpdateTotal(IList<IOpenBillListItemViewModel> items = null)
        {
        }

        public void TrySetPayment(IOpenBillListItemViewModel item)
        {
        }

        public void CheckApplyedCredit()
        {
        }

        public void ShowPurchaseOrderQuickView(long purchaseOrderId)
        {
            ParentViewModel?.ShowPurchaseOrderQuickView(purchaseOrderId);
        }

        /// <summary>
        /// Loads sync statuses only for the page just fetched. With Skip 50 and Take 25, rows 50 to
        /// 74 are passed, which avoids reloading earlier pages when results are concatenated. Rows
        /// that do not implement ISyncEntityViewModel are left out.
        /// </summary>
        protected override async Task ActionAfterLoad(bool concat)
        {
            var viewModels = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();

            await _syncEntityManager.LoadStatuses(viewModels);
        }

        protected override IEnumerable<OpenBillListItemViewModel> MapSearchResultToItems(IEnumerable<UnpaidBillListItemModel> items)
        {
            // Each result model is wrapped in an item view model resolved from the container and
            // linked back to this list, so its selection can call SelectionChanged.
            return items.Select(x =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<OpenBillListItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                // Initialization is started without awaiting, so the row appears at once and
                // finishes loading in the background.
                viewModel.Initialize().Forget();
                return viewModel;
            });
        }

        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // The module check runs once here. The Store column's showFunc uses this captured
            // result rather than asking again.
            var modules = await _modulesSettingsStorage.GetEnabledModules();
            var enabledMultiLocationModule = modules.Contains(ModuleType.MultiLocation);

            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Bill #"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Reference Number"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store", showFunc: () => enabledMultiLocationModule == true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Memo"));
            // Booking and container columns appear only outside the consignment tab and only for
            // users with the logistics management role. The checks run each time the selector
            // evaluates showFunc.
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Booking #", showFunc: () => ParentViewModel?.SelectedType != BillTabType.Consignment && _securityManager.CurrentUser.Roles.Contains(UserRoles.LogisticsManagement)));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Container #", showFunc: () => ParentViewModel?.SelectedType != BillTabType.Consignment && _securityManager.CurrentUser.Roles.Contains(UserRoles.LogisticsManagement)));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Bill Date"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Due Date"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Vendor"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Amount"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Payment"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Balance"));
            // Brand, category and SLT visibility follow the parent's flags and stay hidden while
            // no parent is attached.
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand", showFunc: ShowBrandColumn));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Category", showFunc: ShowCategoryColumn));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Purchase Order #"));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("SLT #", showFunc: ShowSltColumn));

            // The columns and the storage key are handed to the selector, which returns its own
            // init result.
            return await ColumnSelector.Init(columns, "BillListColumns", true);
        }

        private bool ShowBrandColumn()
        {
            return ParentViewModel?.UseBrands ?? false;
        }

        private bool ShowCategoryColumn()
        {
            return ParentViewModel?.UseCategories ?? false;
        }

        private bool ShowSltColumn()
        {
            return ParentViewModel?.CanViewSlt ?? false;
        }

        /// <summary>
        /// Allowed when nothing is checked but a row is focused, or when all checked rows share one
        /// vendor. Checked vendors 5 and 5 give true, 5 and 7 give false, and no check with no
        /// focus gives false.
        /// </summary>
        private bool CanAcceptPayment()
        {
            var selectedBills = Items.Where(x => x.Selected).ToList();

            if (selectedBills.Count == 0 && SelectedModel == null)
            {
                return false;
            }
            
            if (selectedBills.Count > 0)
            {
                var customerId = selectedBills.First().VendorId;

                return selectedBills.All(x => x.VendorId == customerId);
            }

            return true;
        }

        private void AcceptPayment()
        {
            // The vendor chosen in the parent takes precedence; the bills' own vendor is used only
            // when the parent has none.
            var inputModel = new BillBulkPaymentInputModel { Vendor = ParentViewModel.SelectedVendor };
            var selectedBills = Items.Where(x => x.Selected).ToList();

            // With nothing checked, the focused row alone becomes the payment target.
            if (selectedBills.Count == 0 && SelectedModel != null)
            {
                selectedBills.Add(SelectedModel);
            }

            if (selectedBills.Count > 0)
            {
                if (inputModel.Vendor == null)
                {
                    // CanAcceptPayment has already required one vendor across the checked rows, so
                    // the first bill's vendor stands for all of them.
                    var firstSelectedBill = selectedBills.First();
                    inputModel.Vendor = new OMS.Models.Shared.Vendor.VendorListDto
                    {
                        Id = firstSelectedBill.VendorId,
                        Name = firstSelectedBill.VendorName,
                    };
                }
                
                inputModel.TransactionIds = selectedBills.Select(x => x.Id.Value).ToList();
            }

            // The bulk payment dialog reads this entry, so it must be set before the dialog opens.
            ViewParams["InputParameter"] = inputModel;
            _navigationExplorer.ShowBillBulkPayments();
        }

        /// <summary>
        /// Runs only with a focused row, per the command's can-execute check.
        /// </summary>
        private async Task CreateVendorCreditByBill()
        {
            // An empty line list builds the credit from the whole bill.
            var result = await _vendorCreditService.CreateVendorCreditByBill(SelectedModel.Id.Value, new List<long>());

            if (result?.VendorCredit != null)
            {
                // Clearing Id and passing the prepared credit as InputModel opens the dialog on
                // this new, unsaved credit. The flag marks that it came from a bill.
                ViewParams["Id"] = null;
                ViewParams["InputModel"] = result.VendorCredit;
                ViewParams["CreatedFromBill"] = true;
                _navigationExplorer.ShowVendorCreditDialog();
                // The parent search is started so the bill's balance can reflect the new credit.
                ParentViewModel?.Search(false);

                return;
            }

            // A refused credit shows the server's reason as a warning.
            _messageDialog.ShowWarningDialog(result?.ErrorReason);
        }

        /// <summary>
        /// Collects the checked rows, or the focused row when none is checked, as landed cost
        /// sources for the landed cost dialog. Rows without an Id are skipped.
        /// </summary>
        private void AddLandedCost()
        {
            var selectedBills = Items.Where(x => x.Selected).ToList();

            if (selectedBills.Count == 0 && SelectedModel != null)
            {
                selectedBills.Add(SelectedModel);
            }

            var sourceOrders = new List<NameDto>();
            foreach (var item in selectedBills.Where(x => x.Id != null))
            {
                sourceOrders.Add(new NameDto
                {
                    Id = item.Model.Id,
                    Name = item.BillNumber,
                    BusinessObjectType = Shared.Common.Enums.BusinessObjectType.Bill
                });
            }

            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = sourceOrders
            };

            _navigationExplorer.ShowLandedCost();
        }

        /// <summary>
        /// Unlike AddLandedCost, only checked rows count here, with no fallback to the focused row.
        /// A null Items gives an empty list rather than an exception.
        /// </summary>
        public List<NameDto> GetSelectedBills()
        {
            if (Items == null)
            {
                return new List<NameDto>();
            }

            var sourceOrders = new List<NameDto>();
            foreach (var item in Items.Where(x => x.Selected && x.Model.Id != null))
            {
                sourceOrders.Add(new NameDto
                {
                    Id = item.Model.Id,
                    Name = item.Model.BillNumber,
                    BusinessObjectType = Shared.Common.Enums.BusinessObjectType.Bill
                });
            }

            return sourceOrders;
        }

        private async Task OpenNotesDialog()
        {
            // Cleared first so that, with no focused row, the branch below seeds a single
            // blank-memo note instead of reusing notes from a previous bill.
            _notesToSave = null;

            if (SelectedModel != null)
            {
                var notes = await _billService.LoadBillNotes(SelectedModel.Id!.Value);

                // The server may have no notes. An empty collection then falls into the branch
                // below.
                if (notes?.Notes?.Count > 0)
                {
                    _notesToSave = new ObservableCollection<OrderNoteModel>(notes.Notes);
                }
                else
                {
                    _notesToSave = new ObservableCollection<OrderNoteModel>();
                }
            }

            // When the bill has no notes, the editor gets one bill note prefilled with the bill's
            // memo, so the memo can be edited as a note.
            if (NotesToSave == null || !NotesToSave.Any())
            {
                _notesToSave = new ObservableCollection<OrderNoteModel>();
                var newNote = new OrderNoteModel
                {
                    NoteReferenceType = OMS.Shared.Common.Enums.NoteReferenceType.BillNotes,
                    Text = SelectedModel?.Memo
                };
                _notesToSave.Add(newNote);
            }

            // The notes popup is bound to NotesToSave.
            RaisePropertyChanged(() => NotesToSave);

            // The note editor shows them; its OK saves the edited notes, as the invoice quick view does.
            ViewParams["InputParameter"] = new OMS.Domain.Models.NoteOrderEditNavigationModel { NoteModel = NotesToSave.ToArray(), BusinessObjectType = OMS.Shared.Common.Enums.BusinessObjectType.Bill, TagModel = new OMS.Models.Shared.Notes.TagModel[0] };
            var dialogResult = _navigationExplorer.ShowNoteOrderEditDialog();
            // A cancelled dialog, or one without an edit result, saves nothing.
            if (dialogResult.Result != true || !dialogResult.HasOutputResult<OMS.Domain.Models.EditNoteModel>())
                return;

            _notesToSave = dialogResult.GetOutputResult<OMS.Domain.Models.EditNoteModel>().Notes;
            // The save goes through the command rather than a direct call, so the command's own
            // execution handling wraps the save.
            await SaveNotesDialogCommand.ExecuteAsync();
        }

        /// <summary>
        /// Sends NotesToSave for the focused bill and, on success, copies the first bill-type
        /// note's text into the row's memo. If no bill-type note remains, the memo becomes null.
        /// </summary>
        private async Task SaveNotesDialog()
        {
            if (SelectedModel == null)
            {
                return;
            }

            try
            {
                // Wait shows the busy state; the finally block always clears it, even when the
                // save throws.
                Wait(true);

                var result = await _billService.SaveBillNotes(new Domain.Models.Orders.TargetNoteModel { Id = SelectedModel?.Id, Notes = NotesToSave });

                if (result == true && SelectedModel != null)
                {
                    var memoNote = NotesToSave.FirstOrDefault(x => x.NoteReferenceType == OMS.Shared.Common.Enums.NoteReferenceType.BillNotes);
                    var memo = memoNote?.Text;

                    SelectedModel.Memo = memo;
                }
            }
            finally
            {
                Wait(false);
                // The working set is emptied whether or not the save succeeded, so the next
                // opening reloads from the server.
                _notesToSave = new ObservableCollection<OrderNoteModel>();
            }
        }

        private async Task SaveBillsExcelReport()
        {
            await SaveBillsExcelReportInternal(false);
        }

        private async Task SaveBillsExcelReportWithItems()
        {
            await SaveBillsExcelReportInternal(true);
        }

        /// <summary>
        /// Asks for a target path, requests the report from the server and copies the returned
        /// stream into the file. Cancelling the save dialog ends the method before any request or
        /// busy state.
        /// </summary>
        private async Task SaveBillsExcelReportInternal(bool showItems)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"Open_Bills_Report_{DateTime.Now.ToString("MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture)}.xlsx",
                Filter = "Excel files (*.xlsx)|*.xlsx"
            };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                Wait(true);

                using (var stream = await _billReportService.CreateOpenBillsListExcelReport(new UnpaidBillReportFilter
                       {
                           ObjectFilter = new UnpaidBillFilter { VendorId = ParentViewModel?.SelectedVendor?.Id, Take = int.MaxValue },
                           ReportType = OMS.Models.Shared.Item.Filters.ReportExportType.Excel,
                           ShowItems = showItems
                       }))
                using (var fileStream = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    await stream.CopyToAsync(fileStream);
                    await fileStream.FlushAsync();
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Imports bills in stages: server-side parsing, local parsing of the returned content,
        /// confirmation, import, then progress lookup. An error at either parse stage shows a file
        /// report and stops before anything is imported.
        /// </summary>
        private async Task ImportBills()
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = "Excel files (*.xlsx;*.xls)|*.xlsx;*.xls",
                Title = "Select bill file to import"
            };

            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                Wait(true);

                var excelParseResult = await _billService.ParseExcelToImportBills(openFileDialog.FileName);

                if (excelParseResult.HasErrors())
                {
                    _dialogHelper.ShowFileReportDialog(FileType.Excel, excelParseResult.GetFileContentReportErrors());

                    return;
                }

                // The second parse reads the content returned by the server; rows flagged Error
                // carry their message in Status.
                var bills = await _excelHelper.ParseBillItemsInfo(excelParseResult.FileStreamContent);

                if (bills.Any(x => x.Error))
                {
                    _dialogHelper.ShowFileReportDialog(FileType.Excel, bills.Where(x => x.Error).Select(x => x.Status).ToList());
                    return;
                }
                else
                {
                    _dialogHelper.ShowConfirmDialog($"Are you sure you want to import the selected bills?");
                }

                // A fresh id tags this import so its bulk action progress can be looked up right
                // after.
                var importBillsResultId = Guid.NewGuid();
                var importBillsResult = await _billService.ImportBills(bills.Where(x => !x.Error).Select(x => x.Id).ToList(), openFileDialog.FileName, importBillsResultId);

                // The progress models for that id replace the import call's result, and their
                // errors drive the row marking below.
                importBillsResult = await _orderBulkActionStatusService.GetBulkActionProgressModels(new List<Guid> { importBillsResultId });

                // The parent is refreshed, the list search restarted and column filters cleared so
                // that marked rows can be found.
                await RefreshParent();
                Search(true).Forget();
                ColumnSelector.GetCommand<DelegateCommand>(nameof(ColumnSelector.ClearFilters)).Execute(false);

                // Only errors with field details count, and only the first error per bill item is
                // kept. Two errors for item 12 yield one entry.
                var errorResults = importBillsResult.Where(x => x.HasErrors).SelectMany(x => x.Errors).Where(v => v.FieldErrors.Any()).GroupBy(x => x.BillItemId)
                    .Select(x => x.First()).ToList();
                if (errorResults.Any())
                {
                    // Rows are matched by comparing their Id to the error's BillItemId.
                    var items = Items.Where(x => errorResults.Select(err => err.BillItemId).Contains(x.Id.Value)).ToList();

                    // The column filter is then applied with true before the matched rows are
                    // marked invalid with their field errors.
                    ColumnSelector.GetCommand<DelegateCommand<bool>>(nameof(ColumnSelector.FilterCommand)).Execute(true);
                    foreach (var receivingItem in items)
                    {
                        receivingItem.IsValid = false;
                        receivingItem.Error = new OMS.Shared.Common.Models.ErrorsContext
                        {
                            FieldErrors = errorResults.FirstOrDefault(x => x.BillItemId == receivingItem.Id)?.FieldErrors.ToList()
                        };
                    }

                    _dialogHelper.ShowErrorDialog(
                        "Bills were imported, but some of the rows have errors. Check marked rows, edit the data as instructed, and save the bill to proceed.");
                }
                else
                {
                    _dialogHelper.ShowSuccessfulDialog("Bills were successfully imported.");
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Shows the focused bill in the parent's bill quick view.
        /// </summary>
        private void ShowQuickView()
        {
            if (SelectedModel?.Id is { } id)
            {
                ParentViewModel?.ShowQuickView(id);
            }
        }

        private void OpenSltQuickView(NameDto dto)
        {
            // A missing dto or one without an Id does nothing.
            if (dto?.Id is null)
            {
                return;
            }

            ParentViewModel?.ShowSltQuickView(dto.Id.Value);
        }

        private async Task<bool> ToggleResolvedLandedCost()
        {
            // Uses the checked rows with an Id, or falls back to the focused row. With neither, it
            // warns and returns false.
            var selectedIds = Items.Where(x => x.Selected).Select(x => x.Id).Where(x => x.HasValue).Select(x => x.Value).ToList();
            if (selectedIds.Count == 0)
            {
                if (SelectedModel?.Id == null)
                {
                    _dialogHelper.ShowWarningDialog("No vendor credit selected.");

                    return false;
                }

                selectedIds.Add(SelectedModel.Id.Value);
            }

            // Each bill's resolved flag is flipped from its current state on the row.
            var result = true;
            foreach (var id in selectedIds)
            {
                var row = Items.FirstOrDefault(x => x.Id == id);
                // A row whose flag is true is sent false, and a missing row or model counts as
                // false and is sent true. Because &= does not short-circuit, every id is still
                // sent after a failure, and the result is true only if all calls succeeded.
                result &= await _billService.MarkResolved(id, !(row?.Model?.IgnoreLandedCostNotFullyApplied ?? false));
            }

            // The parent is refreshed even after a partial failure, so the list shows what the
            // server now holds.
            await RefreshParent();
            return result;
        }

        /// <summary>
        /// Tags a single row through the parent, passing the bill number along with the id. Returns
        /// false without a row Id or without a parent.
        /// </summary>
        private async Task<bool> AssignTagToRow(OpenBillListItemViewModel row)
        {
            if (row.Id == null)
            {
                return false;
            }

            if (ParentViewModel == null)
            {
                return false;
            }

            await ParentViewModel.AssignTagToIds(new List<long> { row.Id.Value }, row.Model?.BillNumber);
            return true;
        }

        private async Task<bool> MarkAttentionNeededToRow(OpenBillListItemViewModel row)
        {
            if (row?.Id == null)
            {
                return false;
            }

            ViewParams["Id"] = new IdTypeModel(row.Id.Value, BusinessObjectType.Bill);
            // The dialog lists the bill's reasons and starts with none picked, not a document type or reason left behind.
            ViewParams["InputParameter"] = BusinessObjectType.Bill;
            // Clearing InputModel keeps a value left by an earlier dialog, such as a vendor
            // credit, from reaching this one.
            ViewParams.RemoveParams("InputModel");
            var result = await new OMS.View.Core.Controls.Dialog.DialogControl<OMS.Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonDto>(typeof(OMS.UserControls.Dialogs.MarkAttentionNeededDialog)).ShowDialog();

            // A null result means the dialog closed without a reason, so nothing is refreshed. The
            // method still returns true once the dialog has been shown.
            if (result != null)
            {
                await RefreshParent();
            }

            return true;
        }

        /// <summary>
        /// Refreshes the parent's filter dictionaries before re-running its search, so new values
        /// such as tags or reasons are available to the filters. Does nothing once the parent is
        /// gone.
        /// </summary>
        private async Task RefreshParent()
        {
            if (ParentViewModel != null)
            {
                await ParentViewModel.RefreshFilterDictionaries();
                await ParentViewModel.Search(false);
            }
        }
    }
}
