/*
 * Drives a list of bills. It turns search results into row view models, builds the column picker,
 * and maps row selection onto actions: delete, merge, approve, tag, pay, landed cost, vendor
 * credit, notes, Excel export and Excel import. Most actions hand their input to the next screen
 * by writing keys such as "Id", "InputModel" or "InputParameter" into the shared ViewParams, so
 * those writes must come before the NavigationExplorer Show call. Context from the host (quick
 * views, tag assignment, selected vendor, brand and category flags) is reached through
 * ParentViewModel, and those calls are skipped when it is null. Selection comes in two forms,
 * ticked rows (Selected) and the focused SelectedModel, and several commands fall back from the
 * first to the second.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Settings;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Orders;

namespace OMS.ViewModels.Bill.List;
using Dictionary = OMS.Resources.Dictionary;

public partial class BillListViewModel : SelectableListViewModel<BillListItemModel, BillFilter, BillListItemViewModel>
{
    #region Constant Fields

    /// <summary>
    /// Injected once in the constructor and never reassigned.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly BillService _billService;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly BillReportService _billReportService;
    private readonly DialogHelper _dialogHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly IExcelHelper _excelHelper;
    private readonly BillMapper _billMapper;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly ModulesSettingsStorage _modulesSettingsStorage;
    private readonly SecurityManager _securityManager;
    private readonly Remote.Services.Orders.VendorCredit.VendorCreditService _vendorCreditService;

    #endregion

    #region Fields

    /// <summary>
    /// Parent links are kept in WeakReferenceEx wrappers and read through Target by the properties
    /// below, so every use must allow for null.
    /// </summary>
    private WeakReferenceEx<BillsViewModel>? _parentViewModel;
    private WeakReferenceEx<OrderLinkedDocumentsViewModel>? _parentOrderLinkedDocumentsModel;
    /// <summary>
    /// Carries notes from OpenNotesDialog to SaveNotesDialog. It is seeded before the editor opens,
    /// replaced by the editor's output, and reset to an empty collection after each save attempt.
    /// </summary>
    private ObservableCollection<OrderNoteModel>? _notesToSave;

    #endregion

    /// <summary>
    /// service and billService have the same type: service goes to the base constructor, while
    /// billService is kept for this class's own calls.
    /// </summary>
    public BillListViewModel(
        ViewParams viewParams,
        BillService service,
        NavigationExplorer navigationExplorer,
        NavigationManager navigationManager,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        MessageDialog messageDialog,
        BillService billService,
        SyncEntityManager syncEntityManager,
        BillReportService billReportService,
        DialogHelper dialogHelper,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        IExcelHelper excelHelper,
        BillMapper billMapper,
        OrderBulkActionStatusService orderBulkActionStatusService,
        ModulesSettingsStorage modulesSettingsStorage,
        SecurityManager securityManager,
        Remote.Services.Orders.VendorCredit.VendorCreditService vendorCreditService) :
        base(viewParams, service, navigationManager, messenger)
    {
        _messageDialog = messageDialog;
        _navigationExplorer = navigationExplorer;
        // ColumnSelector is filled by InitColumnPicker and read again by the Excel export to pick
        // visible columns.
        ColumnSelector = columnSelector;
        _billService = billService;
        _syncEntityManager = syncEntityManager;
        _billReportService = billReportService;
        _dialogHelper = dialogHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _excelHelper = excelHelper;
        _billMapper = billMapper;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _modulesSettingsStorage = modulesSettingsStorage;
        _securityManager = securityManager;
        _vendorCreditService = vendorCreditService;
    }

    #region Commands

    /// <summary>
    /// Each command pairs an action with an optional can-execute method, such as CanAcceptPayment,
    /// that decides whether the command is enabled.
    /// </summary>
    public DelegateCommand AcceptPaymentCommand => GetCommand(() => AcceptPaymentCommand, AcceptPayment, CanAcceptPayment);

    public SimpleAsyncDelegateCommand BulkApproveCommand => GetAsyncCommand(() => BulkApproveCommand, BulkApprove, CanBulkApprove);

    public SimpleAsyncDelegateCommand BulkAssignTagCommand => GetAsyncCommand(() => BulkAssignTagCommand, BulkAssignTag, CanBulkAssignTag);

    /// <summary>
    /// Takes the row as its parameter, so it acts on that one row whatever is ticked.
    /// </summary>
    public AsyncDelegateCommand<BillListItemViewModel> AssignTagToRowCommand => GetAsyncCommand<AsyncDelegateCommand<BillListItemViewModel>, BillListItemViewModel>(() => AssignTagToRowCommand, AssignTagToRow);

    public DelegateCommand AddNewCommand => GetCommand(() => AddNewCommand, AddNew);

    public DelegateCommand AddLandedCostCommand => GetCommand(() => AddLandedCostCommand, AddLandedCost);

    public SimpleAsyncDelegateCommand MergeCommand => GetAsyncCommand(() => MergeCommand, Merge);

    public SimpleAsyncDelegateCommand CreateVendorCreditByBillCommand => GetAsyncCommand(() => CreateVendorCreditByBillCommand, CreateVendorCreditByBill, CanCreateVendorCreditByBill);

    public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);

    public DelegateCommand SaveNotesDialogCommand => GetCommand(() => SaveNotesDialogCommand, SaveNotesDialog);

    public DelegateCommand SaveBillsExcelReportCommand => GetCommand(() => SaveBillsExcelReportCommand, SaveBillsExcelReport);

    public DelegateCommand SaveBillsExcelReportWithItemsCommand => GetCommand(() => SaveBillsExcelReportWithItemsCommand, SaveBillsExcelReportWithItems);

    public SimpleAsyncDelegateCommand ImportBillsCommand => GetAsyncCommand(() => ImportBillsCommand, ImportBills);

    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    /// <summary>
    /// Receives a NameDto, whose Id is the SLT to open.
    /// </summary>
    public DelegateCommand OpenSltQuickViewCommand => GetCommand<DelegateCommand, NameDto>(() => OpenSltQuickViewCommand, OpenSltQuickView);

    #endregion

    #region Public Properties

    /// <summary>
    /// The setter wraps even a null value in a new wrapper, so reading it back gives null.
    /// </summary>
    public BillsViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BillsViewModel>(value);
    }

    public OrderLinkedDocumentsViewModel? ParentOrderLinkedDocumentsModel
    {
        get => _parentOrderLinkedDocumentsModel?.Target;
        set => _parentOrderLinkedDocumentsModel = new WeakReferenceEx<OrderLinkedDocumentsViewModel>(value);
    }

    public ObservableCollection<OrderNoteModel>? NotesToSave => _notesToSave;

    /// <summary>
    /// Filled from the "LinkedOrderId" view parameter and copied into the filter by
    /// ApplyLinkedInfoFilterParams.
    /// </summary>
    public long? LinkedSaleOrderId { get; set; }

    #endregion

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();
        // Only keys present in ViewParams overwrite the current values. Note that the key
        // "LinkedOrderId" differs from the property name.
        if (ViewParams.HasValue<ViewMode>(nameof(ViewMode))) ViewMode = ViewParams.Get<ViewMode>(nameof(ViewMode));
        if (ViewParams.HasValue<long?>("LinkedOrderId")) LinkedSaleOrderId = ViewParams.Get<long?>("LinkedOrderId");
    }

    /// <summary>
    /// Each result gets a freshly resolved row view model linked back to this list. Initialize is
    /// started with Forget and not awaited, so a row can be shown before it finishes. The Select is
    /// lazy: rows are built when the caller enumerates, and a second enumeration would resolve new
    /// instances.
    /// </summary>
    protected override IEnumerable<BillListItemViewModel> MapSearchResultToItems(IEnumerable<BillListItemModel> items)
    {
        return items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<BillListItemViewModel>();
            viewModel.Initialize().Forget();
            viewModel.ParentViewModel = this;
            viewModel.Model = x;
            return viewModel;
        });
    }

    /// <summary>
    /// Asks for confirmation. On Yes it deletes on the server, broadcasts BillDeleted with the id,
    /// then reloads the list. On No nothing changes.
    /// </summary>
    protected override async Task Delete()
    {
        // Nothing happens when no row is focused or the focused row has no id.
        if (SelectedModel?.Id == null)
            return;

        if (_messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            await _billService.DeleteBill(new DeleteBillModel { Id = SelectedModel.Id.Value });
            Messenger.Send(EventMessageTypes.BillDeleted, SelectedModel.Id.Value);
            await RefreshData();
        }
    }

    public override string NoItemsMessage => Dictionary.l_billsNotFound;

    /// <summary>
    /// Both overloads return the same empty string, so every instance yields the same hash id
    /// whatever its view params.
    /// </summary>
    public override object GetHashId(ViewParams viewParams) => string.Empty;

    public override object GetHashId() => string.Empty;

    /// <summary>
    /// Forwards to the parent and does nothing when there is no parent.
    /// </summary>
    public void ShowPurchaseOrderQuickView(long purchaseOrderId)
    {
        ParentViewModel?.ShowPurchaseOrderQuickView(purchaseOrderId);
    }

    #region Private Methods

    /// <summary>
    /// The incoming filter takes over the current sort order and direction, as in the other bill
    /// lists, so a new search from the filter panel keeps the column sort the user chose.
    /// </summary>
    public async Task Search(BillFilter filter)
    {
        filter.OrderBy = Filter.OrderBy;
        filter.OrderDirection = Filter.OrderDirection;
        // The filter object is replaced rather than edited, so RaisePropertiesChanged runs before
        // the search to refresh bindings that point at the old one.
        Filter = filter;
        RaisePropertiesChanged();
        await Search(true);
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        // Only the page just loaded goes to the sync manager: Skip and Take from the filter select
        // it from Items. For example, Skip 50 and Take 25 pass items 51 to 75. OfType drops rows
        // that are not ISyncEntityViewModel.
        var models = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();
        await _syncEntityManager.LoadStatuses(models);
    }

    protected override void ApplyLinkedInfoFilterParams()
    {
        // Runs as part of the base search flow, so the linked order id set from view params
        // narrows the results.
        Filter.LinkedSaleOrderId = LinkedSaleOrderId;
    }

    /// <summary>
    /// Builds the columns in display order. Each Map call takes the column name, a flag, and
    /// optionally a predicate that decides whether the column is offered.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        List<ColumnSelectorItemViewModel> columns = [];

        var colVendor = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colVendor.Map("Vendor", true);
        columns.Add(colVendor);

        var colReferenceNumber = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colReferenceNumber.Map("Reference Number", true);
        columns.Add(colReferenceNumber);

        var colMemo = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colMemo.Map("Memo", true);
        columns.Add(colMemo);

        var colBooking = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Booking # and Container # are offered only outside the Consignment tab and only to users
        // holding UserRoles.IDUOver40F. The lambda reads the parent tab and the user roles each
        // time it is called, not once.
        colBooking.Map("Booking #", true, () =>
            ParentViewModel?.SelectedType != BillTabType.Consignment &&
            _securityManager.CurrentUser.Roles.Contains(UserRoles.IDUOver40F));
        columns.Add(colBooking);

        var colReservation = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colReservation.Map("Container #", true, () =>
            ParentViewModel?.SelectedType != BillTabType.Consignment &&
            _securityManager.CurrentUser.Roles.Contains(UserRoles.IDUOver40F));
        columns.Add(colReservation);

        var colCode = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colCode.Map("Bill #", true);
        columns.Add(colCode);

        var colBillDate = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colBillDate.Map("Bill Date", true);
        columns.Add(colBillDate);

        var colDueDate = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colDueDate.Map("Due Date", true);
        columns.Add(colDueDate);

        var colPaymentTerm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colPaymentTerm.Map("Payment Term", true);
        columns.Add(colPaymentTerm);

        var colDiscountDate = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colDiscountDate.Map("Discount Date", true);
        columns.Add(colDiscountDate);

        var colAvailableDiscount = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colAvailableDiscount.Map("Available Discount", true);
        columns.Add(colAvailableDiscount);

        var colUsedDiscount = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colUsedDiscount.Map("Used Discount", true);
        columns.Add(colUsedDiscount);

        var colAmount = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colAmount.Map("Amount", true);
        columns.Add(colAmount);

        var colPayment = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colPayment.Map("Payment", true);
        columns.Add(colPayment);

        var colOpenBalance = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colOpenBalance.Map("Open Balance", true);
        columns.Add(colOpenBalance);

        var colStatus = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colStatus.Map("Status", true);
        columns.Add(colStatus);

        var colSltNumber = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // SLT # needs a parent whose CanViewSlt is true and a tab other than Deleted. With no
        // parent the first test fails, so the column is hidden.
        colSltNumber.Map("SLT #", true, () =>
            ParentViewModel?.CanViewSlt == true && ParentViewModel.SelectedType != BillTabType.Deleted);
        columns.Add(colSltNumber);

        var colBrand = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Brand and Category follow the parent's UseBrands and UseCategories flags and are hidden
        // when there is no parent.
        colBrand.Map("Brand", true, ShowBrandColumn);
        columns.Add(colBrand);

        var colCategory = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colCategory.Map("Category", true, ShowCategoryColumn);
        columns.Add(colCategory);

        var colPurchaseOrderNumbers = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colPurchaseOrderNumbers.Map("Purchase Order #", true);
        columns.Add(colPurchaseOrderNumbers);

        // Enabled modules are read once here, and the local Predicate captures the result. Turning
        // MultiLocation on later does not show the Store column until the picker is rebuilt.
        var modules = await _modulesSettingsStorage.GetEnabledModules();
        var enabledMultiLocationModule = modules.Contains(ModuleType.MultiLocation);
        var colLocation = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colLocation.Map("Store", true, Predicate);
        columns.Add(colLocation);

        bool Predicate()
        {
            return enabledMultiLocationModule;
        }

        // Column choices are stored under "BillListColumns". The last argument is false only in
        // Minimal view mode.
        return await ColumnSelector.Init(columns, "BillListColumns", ViewMode != ViewMode.Minimal);
    }

    /// <summary>
    /// Prefills a task for the focused bill: InputModel carries the bill id and number, and Id is
    /// cleared before the task editor opens.
    /// </summary>
    protected override void AddUserTask()
    {
        var inputModel = new UserTaskModel
        {
            EntityType = UserTaskEntityType.Bills,
            TaskEntity = new NameDto
            {
                Id = SelectedModel.Id,
                Name = SelectedModel.BillNumber
            }
        };

        ViewParams["Id"] = null;
        ViewParams["InputModel"] = inputModel;
        _navigationExplorer.ShowUserTaskEdit();
    }

    protected override void ShowEditDialog()
    {
        // Unlike AddNew, this leaves "Id" as it is, so the bill editor gets whatever id is already
        // in ViewParams.
        _navigationExplorer.ShowBill();
    }

    private void AddNew()
    {
        // Clears "Id" before opening the bill editor.
        ViewParams["Id"] = null;
        _navigationExplorer.ShowBill();
    }

    private void AddLandedCost()
    {
        // Only ticked rows with ids become source orders (see GetSelectedBills).
        ViewParams["InputParameter"] = new LandedCostInputParameter
        {
            SourceOrders = GetSelectedBills()
        };
        _navigationExplorer.ShowLandedCost();
    }

    private async Task CreateVendorCreditByBill()
    {
        // The command is disabled in the same case (CanCreateVendorCreditByBill), so this guards
        // direct calls.
        if (SelectedModel?.Id is null)
            return;

        // An empty line list builds the credit from the whole bill.
        var response = await _vendorCreditService.CreateVendorCreditByBill(SelectedModel.Id.Value, new List<long>());

        // A null response, or one without a credit, shows the server's reason. If there is no
        // reason, it falls back to the bills-not-found text.
        if (response?.VendorCredit == null)
        {
            _messageDialog.Show(response?.ErrorReason ?? Dictionary.l_billsNotFound, MessageType.Warning);
            return;
        }

        // The vendor credit dialog gets the prepared credit as InputModel, a null Id, and
        // CreatedFromBill set to true.
        ViewParams["Id"] = null;
        ViewParams["InputModel"] = response.VendorCredit;
        ViewParams["CreatedFromBill"] = true;
        _navigationExplorer.ShowVendorCreditDialog();

        // After the dialog is shown, the parent list is asked to search again.
        ParentViewModel?.Search(false);
    }

    private bool CanCreateVendorCreditByBill() => SelectedModel?.Id != null;

    /// <summary>
    /// Shows the focused bill in the parent's bill quick view.
    /// </summary>
    private void ShowQuickView()
    {
        if (SelectedModel?.Id is { } id)
            ParentViewModel?.ShowQuickView(id);
    }

    /// <summary>
    /// The id is ignored; it simply asks the parent to search again.
    /// </summary>
    private void DeletedBill(long id)
    {
        ParentViewModel?.Search(false);
    }

    private bool ShowBrandColumn()
    {
        return ParentViewModel?.UseBrands ?? false;
    }

    private bool ShowCategoryColumn()
    {
        return ParentViewModel?.UseCategories ?? false;
    }

    private async Task Merge()
    {
        // Bills without an id are dropped from the merge list; at least two are needed.
        var billIds = Items?
            .Where(x => x.Selected && x.Id.HasValue)
            .Select(x => x.Id!.Value).ToList() ?? new List<long>();
        // For example, one ticked bill, or two ticked where one has no id, leaves fewer than two
        // ids, and nothing happens.
        if (billIds.Count < 2)
            return;

        // The server checks that the bills can be merged before the merged bill opens.
        if (!await _billService.CanMergeBillItems(billIds))
        {
            _messageDialog.Show(Dictionary.m_mergeBillVendorErrorMessage, MessageType.Warning);
            return;
        }

        // The bill editor builds the merged bill from the ids it reads from ViewParams.
        ViewParams["Id"] = null;
        ViewParams["BillMergeModel"] = new BillMergeModel { BillIds = billIds };
        _navigationExplorer.ShowBill();

        // Refreshes the list once the bill editor has been opened with the merge model.
        Search();
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Returns ticked rows that have a model id as NameDto entries typed Bill. The list is empty
    /// when Items is null or nothing is ticked.
    /// </summary>
    public List<NameDto> GetSelectedBills()
    {
        if (Items == null)
            return new List<NameDto>();

        List<NameDto> list = [];
        foreach (var val in Items.Where(x => x.Selected && x.Model.Id.HasValue).ToList())
            list.Add(new NameDto
            {
                Id = val.Model.Id,
                Name = val.Model.BillNumber,
                BusinessObjectType = BusinessObjectType.Bill
            });

        return list;
    }

    /// <summary>
    /// Loads the bill's notes and takes the first BillNotes note. If there is none, it seeds a new
    /// one from the row's Memo. A missing bill from the server ends the method without opening the
    /// editor.
    /// </summary>
    private async void OpenNotesDialog()
    {
        if (SelectedModel == null)
            return;

        var bill = await _billService.LoadBillNotes(SelectedModel.Id!.Value);
        if (bill == null)
            return;

        var billNote = bill.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.BillNotes) ?? new OrderNoteModel
        {
            NoteReferenceType = NoteReferenceType.BillNotes,
            Text = SelectedModel.Memo
        };

        _notesToSave = [billNote];

        // The note editor shows the memo; its OK saves the edited notes, as the invoice quick view does.
        ViewParams["InputParameter"] = new NoteOrderEditNavigationModel { NoteModel = _notesToSave.ToArray(), BusinessObjectType = BusinessObjectType.Bill, TagModel = new OMS.Models.Shared.Notes.TagModel[0] };
        var dialogResult = _navigationExplorer.ShowNoteOrderEditDialog();
        // On cancel, or when the editor returns no EditNoteModel, nothing is saved and
        // _notesToSave still holds the seeded note.
        if (dialogResult.Result != true || !dialogResult.HasOutputResult<EditNoteModel>())
            return;

        _notesToSave = dialogResult.GetOutputResult<EditNoteModel>().Notes;
        // Saving goes through the command, so SaveNotesDialog reads the edited notes from
        // NotesToSave.
        SaveNotesDialogCommand.Execute(null);
    }

    /// <summary>
    /// Sends the focused bill id with NotesToSave. On success the row's Memo takes the text of the
    /// first BillNotes note, or null if there is none.
    /// </summary>
    private async void SaveNotesDialog()
    {
        if (SelectedModel == null)
            return;

        try
        {
            Wait(true);
            var targetNote = new TargetNoteModel
            {
                Id = SelectedModel?.Id,
                Notes = NotesToSave
            };

            if (await _billService.SaveBillNotes(targetNote) && SelectedModel != null)
                SelectedModel.Memo = NotesToSave!.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.BillNotes)?.Text;
        }
        finally
        {
            // Runs on failure too, so the busy state is cleared and the pending notes are emptied
            // after every attempt.
            Wait(false);
            _notesToSave = [];
        }
    }

    /// <summary>
    /// Exports the list without bill items.
    /// </summary>
    private void SaveBillsExcelReport()
    {
        SaveBillsExcelReportInternal(false);
    }

    /// <summary>
    /// Exports the list with bill items, via the same path with showItems set.
    /// </summary>
    private void SaveBillsExcelReportWithItems()
    {
        SaveBillsExcelReportInternal(true);
    }

    private async void SaveBillsExcelReportInternal(bool showItems)
    {
        // An empty list ends here. A null Items makes the comparison false, so the flow continues
        // to the file dialog.
        if (Items?.Count == 0)
            return;

        Wait(true);

        var dlg = _dialogHelper.ShowExcelFileDialog(Dictionary.l_bills);
        // Cancelling the file dialog clears the busy state before returning.
        if (dlg == null)
        {
            Wait(false);
            return;
        }

        // Only selected rows with ids are exported (all rows of the filter when none is
        // selected), and only columns visible in the picker.
        var request = new BillReportFilter
        {
            ObjectFilter = Filter,
            ReportType = ReportExportType.Excel,
            SelectedIds = Items?
                .Where(x => x.Selected && x.Id.HasValue)
                .Select(x => x.Id!.Value)
                .ToList(),
            ShowItems = showItems,
            VisibleColumns = ColumnSelector.Columns
                .Where(x => x.ShowVisibility == Visibility.Visible)
                .Select(x => x.ColumnKey)
                .ToList()
        };

        try
        {
            // The report stream from the server is copied into the chosen file, which is created
            // or overwritten. Both streams are disposed when the block ends.
            await using var reportStream = await _billReportService.CreateBillsListExcelReport(request);
            await using var fileStream = new System.IO.FileStream(dlg.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            await reportStream.CopyToAsync(fileStream);
        }
        catch (Exception e)
        {
            // Any failure in creating or writing the report is shown in a message dialog instead
            // of being thrown.
            _messageDialog.Show(e);
        }
        finally
        {
            Wait(false);
        }

        await _dialogHelper.ShowSuccessfullExcelFileExportMessage(dlg.FileName);
    }

    private void OpenSltQuickView(NameDto dto)
    {
        // Ignores a null parameter or one without an id.
        if (dto?.Id is null)
            return;

        ParentViewModel?.ShowSltQuickView(dto.Id.Value);
    }

    /// <summary>
    /// Files are handled one at a time: each is parsed, its valid rows are mapped, and the batch is
    /// sent as a bulk action. A parse error, or a file with no valid rows, shows an error and stops
    /// the loop, so later files are not processed.
    /// </summary>
    private async Task ImportBills()
    {
        var file = _dialogHelper.ShowOpenFileDialog(Dictionary.l_excelFilesType);
        var saveFile = true;
        foreach (var path in file)
        {
            this.Wait(true);
            await using var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            var result = await _excelHelper.ParseBillFile(stream);

            if (result.HaveError)
            {
                this.Wait(false);
                _messageDialog.ShowError(Dictionary.l_excel_commonImportErrorMessage);
                break;
            }

            var billsToImport = result.Records;
            var importModel = new BillXlsImportInputModel
            {
                Bills = billsToImport.Where(x => x is { Error: false }).FillEmptyIds().MapToBillXlsItemModel(_billMapper).ToList(),
                FileName = path
            };
            if (importModel.Bills.Count == 0)
            {
                this.Wait(false);
                _messageDialog.ShowError(Dictionary.l_noDataToImport);
                break;
            }

            var importResult = await _orderBulkActionStatusService.ProccessOrderBulkAction(importModel, importModel.GetImportType(), CancellationToken.None);

            this.Wait(false);
            // saveFile keeps only the last processed file's result. It stays true when no file was
            // chosen, which still triggers a refresh.
            saveFile = importResult.Result;
        }

        if (saveFile)
            Search();
    }

    /// <summary>
    /// Enabled when all ticked rows share one vendor, or when nothing is ticked but a row is
    /// focused. For example, ticked bills of vendors 5, 5 and 7 give false, while 5 and 5 give
    /// true.
    /// </summary>
    private bool CanAcceptPayment()
    {
        var selectedBills = Items!.Where(x => x.Selected).ToList();
        if (selectedBills.Count == 0 && SelectedModel == null)
            return false;

        if (selectedBills.Count > 0)
        {
            var vendorId = selectedBills.First().VendorId;
            return selectedBills.All(x => x.VendorId == vendorId);
        }

        return true;
    }

    /// <summary>
    /// The vendor comes from the parent's selected vendor; if that is null, it is built from the
    /// first bill. With nothing ticked, the focused row is used. Each bill id is asserted non-null
    /// when the ids are collected.
    /// </summary>
    private void AcceptPayment()
    {
        var accept = new BillBulkPaymentInputModel
        {
            Vendor = ParentViewModel!.SelectedVendor
        };

        var selectedBills = Items!.Where(x => x.Selected).ToList();

        if (selectedBills.Count == 0 && SelectedModel != null)
            selectedBills.Add(SelectedModel);

        if (selectedBills.Count > 0)
        {
            if (accept.Vendor == null)
            {
                var firstBill = selectedBills.First();
                accept.Vendor = new VendorListDto
                {
                    Id = firstBill.VendorId,
                    Name = firstBill.VendorName
                };
            }

            accept.TransactionIds = selectedBills.Select(x => x.Id!.Value).ToList();
        }

        ViewParams["InputParameter"] = accept;
        _navigationExplorer.ShowBillBulkPayments();
    }

    /// <summary>
    /// False for an empty list. With a focused row it is always enabled; otherwise at least one row
    /// must be ticked.
    /// </summary>
    private bool CanBulkApprove()
    {
        if (Items == null || Items.Count == 0)
            return false;

        if (SelectedModel == null)
            return Items.Any(x => x.Selected);

        return true;
    }

    private async Task BulkApprove()
    {
        Wait(true);
        // The approval runs only after the server confirms access; the busy indicator is not
        // cleared if either call throws.
        // Ticked rows are approved; with none ticked, the focused row is.
        var ids = Items!.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        if (ids.Count == 0 && SelectedModel?.Id is { } focusedId)
            ids.Add(focusedId);

        try
        {
            // The list is refreshed only when the server reports success. With no ids, no server
            // call is made.
            if (ids.Count > 0 && await _billService.BulkApproveBills(ids))
                Search();
        }
        finally
        {
            Wait(false);
        }
    }

    private bool CanBulkAssignTag()
    {
        // Enabled when Items exists and a row is ticked or focused.
        return Items != null && (Items.Any(x => x.Selected) || SelectedModel != null);
    }

    private async Task BulkAssignTag()
    {
        if (ParentViewModel == null || Items == null)
            return;

        // Passes only ticked rows that have an id.
        await AssignTagInternal(Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Model).ToList());
    }

    private async Task<bool> AssignTagToRow(BillListItemViewModel row)
    {
        if (ParentViewModel == null)
            return false;

        // A row without an id gives false without calling the parent. Otherwise the bill number
        // goes along as the label.
        if (row.Id == null)
            return false;

        await ParentViewModel.AssignTagToIds([row.Id.Value], row.BillNumber);
        return true;
    }

    private async Task AssignTagInternal(IList<BillListItemModel> bills)
    {
        if (bills == null || bills.Count == 0 || ParentViewModel == null)
            return;

        var selectedIds = bills
            .Where(b => b.Id.HasValue)
            .Select(b => b.Id!.Value)
            .ToList();

        if (selectedIds.Count == 0)
            return;

        // The label is set only for a single id. For example, two ids give a null label, and one
        // id gives the first bill's number.
        var singleDocumentLabel = selectedIds.Count == 1 ? bills[0].BillNumber : null;
        await ParentViewModel.AssignTagToIds(selectedIds, singleDocumentLabel);
    }

    #endregion Public Methods
}
