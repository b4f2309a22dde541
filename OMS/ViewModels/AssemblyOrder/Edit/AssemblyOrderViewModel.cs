/*
 * Backs the assembly order edit view. It loads a stored order or starts a new one, and keeps its
 * rows in OrderItems: group headers, sub lines, footers and blank rows. On save it sends only the
 * rows that hold an item. Its commands for printing, box labels, barcode export, notes, warehouse
 * search, row insertion, substitution and receiving act on those rows, and many of them open
 * dialogs through the navigation explorer, passing input in ViewParams or as an argument. Results
 * from the actions manager panel arrive through its Saved event; they are applied to the rows at
 * once and collected in _actions, which Save attaches to the model.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Locators;
using OMS.Controls.NoteOrder;
using OMS.Domain.Models;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Schedule.Helpers.Report;
using OMS.Schedule.Navigation;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.AssemblyOrder.Edit.ActionsManager;
using OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.ViewModels.AssemblyOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class AssemblyOrderViewModel : BaseOrderViewModel<AssemblyOrderModel, AssemblyOrderItemModel, AssemblyOrderItemViewModel>, IOrderViewModel
{
    /// <summary>
    /// Set while the box label input is being built, so CanPrintBoxLabel turns the command off and
    /// a second click cannot start a parallel build.
    /// </summary>
    private bool _isOpeningBoxLabel;
    private const int EmptyItemsCount = 40;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly IAssemblyOrderBoxLabelAdapter _boxLabelAdapter;
    private readonly AssemblyOrderService _assemblyOrderService;
    private readonly UserOrderActivityService _userOrderActivityService;
    private readonly ProductionSchedulePrintService _productionSchedulePrintService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly WarehouseService _warehouseService;
    private readonly ScheduleNavigationExplorer _scheduleNavigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ReportDataSourceService _reportService;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly DialogHelper _dialogHelper;
    /// <summary>
    /// Actions taken in the actions manager panel, gathered by
    /// AssemblyOrderActionsManagerPanelViewModelOnSaved and put on Model.Actions by Save whenever
    /// the list is not empty.
    /// </summary>
    private readonly List<ActionModel> _actions = [];
    private bool _selectAll;
    private TransactionPanelViewModel _transactionPanel;
    private ObservableRangeCollection<NameDto> _warehouses;
    /// <summary>
    /// Backing fields for the read-only CanEdit, CanDelete and CanReceive properties; Receive
    /// checks CanReceive before it opens anything.
    /// </summary>
    private bool _canEdit;
    private bool _canDelete;
    private bool _canReceive;

    #region BoxLabelCommands

    /// <summary>
    /// The command is disabled while a box label is being prepared and when the order has no rows;
    /// see CanPrintBoxLabel.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PrintBoxLabelCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintBoxLabelCommand, PrintBoxLabel, CanPrintBoxLabel);

    private bool CanPrintBoxLabel(BaseChildControl window)
    {
        // Blank rows count here, so a new order with only its empty row still enables the command;
        // PrintBoxLabel drops them before building and shows a message when the built input has no
        // source lines.
        return !_isOpeningBoxLabel && OrderItems?.Any() == true;
    }

    private async Task<bool> PrintBoxLabel(BaseChildControl window)
    {
        // When this resolves to false the method returns false before the busy flag is set, so the
        // command stays enabled.
        if (!await EnsureSavedBeforeBoxLabel())
        {
            return false;
        }

        _isOpeningBoxLabel = true;
        try
        {
            // Only rows holding an item go to the adapter; for example, three real lines and one
            // blank row send three.
            var input = await _boxLabelAdapter.Build(OrderItems.Where(x => !x.IsEmptyItem));

            // A null input and an input with a null or empty SourceLines list both end here with
            // an info message and a false result.
            if (input?.SourceLines == null || input.SourceLines.Count == 0)
            {
                ShowNoBoxLabelRowsMessage();
                return false;
            }

            // ShowBoxLabel takes no argument, so the input reaches the box label dialog only
            // through ViewParams and has to be stored before the dialog is opened.
            ViewParams["InputModel"] = input;
            OpenBoxLabelDialog();
        }
        catch (Exception e)
        {
            // A failure from the adapter or from opening the dialog ends in an error message and a
            // false command result.
            ShowBoxLabelFailedMessage(e);
            return false;
        }
        finally
        {
            // Runs on success, on the early return and on error, so the command becomes available
            // again in every case.
            _isOpeningBoxLabel = false;
        }

        return true;
    }

    private Task<bool> EnsureSavedBeforeBoxLabel()
    {
        return Task.FromResult(true);
    }

    private void OpenBoxLabelDialog()
    {
        _navigationExplorer.ShowBoxLabel();
    }

    private void ShowNoBoxLabelRowsMessage()
    {
        _messageDialog.Show(Dictionary.v_boxLabelNoEligibleSourceLines, OMS.Shared.Common.Enums.MessageType.Info);
    }

    private void ShowBoxLabelFailedMessage(Exception error)
    {
        _messageDialog.Show(Dictionary.v_boxLabelCouldNotBePrepared, OMS.Shared.Common.Enums.MessageType.Error);
    }

    #endregion

    /// <summary>
    /// Dependencies come from the container, and the shared ones also go to the base order view
    /// model. The Saved handler registered at the end is removed again in DestroyInternal.
    /// </summary>
    public AssemblyOrderViewModel(IValidationManager validationManager,
                                  ViewParams viewParams,
                                  NavigationExplorer navigationExplorer,
                                  Messenger messenger,
                                  AssemblyOrderService assemblyOrderService,
                                  NavigationManager navigationManager,
                                  UserOrderActivityService userOrderActivityService,
                                  AttachFilesListViewModel attachFilesListViewModel,
                                  ProductionSchedulePrintService productionSchedulePrintService,
                                  IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
                                  ITransactionNavigationHelper transactionNavigationHelper,
                                  WarehouseService warehouseService,
                                  AssemblyOrderActionsManagerPanelViewModel assemblyOrderActionsManagerPanelViewModel,
                                  ScheduleNavigationExplorer scheduleNavigationExplorer,
                                  MessageDialog messageDialog,
                                  IAssemblyOrderBoxLabelAdapter boxLabelAdapter,
                                  ReportDataSourceService reportService,
                                  ICheckAdminVerificationManager checkAdminVerificationManager,
                                  DialogHelper dialogHelper) : base(validationManager, viewParams,
        navigationManager, messenger, userOrderActivityService,
        transactionNavigationHelper, updateOrderItemRowNumberHelper)
    {
        _assemblyOrderService = assemblyOrderService;
        _userOrderActivityService = userOrderActivityService;
        _productionSchedulePrintService = productionSchedulePrintService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _warehouseService = warehouseService;
        _scheduleNavigationExplorer = scheduleNavigationExplorer;
        _messageDialog = messageDialog;
        _boxLabelAdapter = boxLabelAdapter;
        _reportService = reportService;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        AttachFilesList = attachFilesListViewModel;
        AssemblyOrderActionsManagerPanelViewModel = assemblyOrderActionsManagerPanelViewModel;
        // From here on, each save in the actions manager panel runs
        // AssemblyOrderActionsManagerPanelViewModelOnSaved against this order.
        AssemblyOrderActionsManagerPanelViewModel.Saved.Add(AssemblyOrderActionsManagerPanelViewModelOnSaved);
    }

    /// <summary>
    /// Identifies the order type to shared code, such as the notes dialog opened by OpenNotesDialog
    /// and the print model built in PrintReport.
    /// </summary>
    public override BusinessObjectType BusinessObjectType => BusinessObjectType.AssemblyOrder;

    #region Attach Files

    public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);

    public AttachFilesListViewModel AttachFilesList { get; set; }

    private void AttachFiles()
    {
        AttachFilesList.Show(null);
    }

    #endregion

    #region Order Actions

    public AssemblyOrderActionsManagerPanelViewModel AssemblyOrderActionsManagerPanelViewModel { get; private set; }

    /// <summary>
    /// Close, void and delete share CanCloseOrder, so all three are off for an order with no rows
    /// or one that is Completed or Void.
    /// </summary>
    public DelegateCommand CloseOrderCommand => GetCommand<DelegateCommand, BaseChildControl>(() => CloseOrderCommand, CloseOrder, CanCloseOrder);

    public DelegateCommand VoidOrderCommand => GetCommand<DelegateCommand, BaseChildControl>(() => VoidOrderCommand, VoidOrder, CanCloseOrder);

    public DelegateCommand DeleteOrderCommand => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteOrderCommand, DeleteOrder, CanCloseOrder);

    #endregion

    #region Print Report

    public AsyncDelegateCommand<BaseChildControl> PrintReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintReportCommand, PrintReport, CanPrintReport);

    public AsyncDelegateCommand<BaseChildControl> QuickPrintReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => QuickPrintReportCommand, QuickPrintReport, CanPrintReport);

    public DelegateCommand SaveReportCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveReportCommand, SaveReport, CanPrintReport);

    public DelegateCommand QuickSaveReportCommand => GetCommand<DelegateCommand, BaseChildControl>(() => QuickSaveReportCommand, QuickSaveReport, CanPrintReport);

    /// <summary>
    /// Blank rows count, so any row at all, even the initial empty one, enables the print, quick
    /// print, save and quick save report commands.
    /// </summary>
    private bool CanPrintReport(BaseChildControl window)
    {
        return OrderItems.Any();
    }

    private async Task<bool> PrintReport(BaseChildControl window)
    {
        // Repeats the command guard, so a direct call on an order without rows returns false
        // before a print model is built.
        if (!CanPrintReport(window))
        {
            return false;
        }

        // Standard print mode; QuickPrintReport builds the same model but hands it to the shipping
        // report service instead.
        OrderReportPrintModel printModel = GetPrintModel(BusinessObjectType.AssemblyOrder, window, OrderPrintModeType.Standard);

        return await App.ReportService.Print(printModel);
    }

    #endregion

    #region Notes

    public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);

    /// <summary>
    /// Only re-raises NotesCount, so bindings read the current size of Notes again.
    /// </summary>
    public DelegateCommand UpdateNotesCountCommand => GetCommand(() => UpdateNotesCountCommand, () => RaisePropertyChanged(nameof(NotesCount)));

    #endregion

    #region Warehouse

    /// <summary>
    /// Pages through warehouses by name; SearchWarehouses decides whether a page replaces the list
    /// or is appended to it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses);

    #endregion

    #region Item Tab Actions

    /// <summary>
    /// Enabled only when a row is selected and that row is not a header.
    /// </summary>
    public SimpleAsyncDelegateCommand InsertEmptyItemCommand => GetAsyncCommand(() => InsertEmptyItemCommand, InsertEmptyItem, () => SelectedOrderItem != null && !SelectedOrderItem.IsHeader);
    public DelegateCommand DeleteOrderItemCommand => GetCommand(() => DeleteOrderItemCommand, DeleteItem, CanDeleteItem);
    public DelegateCommand VoidOrderItemCommand => GetCommand(() => VoidOrderItemCommand, VoidItem, CanVoidItem);

    #endregion

    #region Stock Level Actions

    /// <summary>
    /// Group header rows are excluded here, but Substitute itself acts only on group sub rows, so
    /// other rows enable the command without any effect.
    /// </summary>
    public SimpleAsyncDelegateCommand SubstituteCommand => GetAsyncCommand(() => SubstituteCommand, Substitute, () => SelectedOrderItem != null && !(SelectedOrderItem is AssemblyOrderGroupItemViewModel));

    #endregion

    #region Receive

    public SimpleAsyncDelegateCommand ReceiveCommand => GetAsyncCommand(() => ReceiveCommand, Receive);

    #endregion

    public bool CanEdit => _canEdit;

    public bool CanDelete => _canDelete;

    public bool CanReceive => _canReceive;

    public bool SelectAll => _selectAll;

    /// <summary>
    /// A null notes list reads as zero; OpenNotesDialog and UpdateNotesCountCommand raise the
    /// change.
    /// </summary>
    public int NotesCount => Notes?.Count ?? 0;

    public TransactionPanelViewModel TransactionPanel
    {
        get => _transactionPanel;
        private set
        {
            _transactionPanel = value;
            RaisePropertyChanged(nameof(TransactionPanel));
        }
    }

    public ObservableRangeCollection<NameDto> Warehouses
    {
        get => _warehouses;
        private set
        {
            _warehouses = value;
            RaisePropertyChanged(nameof(Warehouses));
        }
    }

    /// <summary>
    /// Sums Amount over the rows that hold an item; for example, lines of 10 and 5.5 plus a blank
    /// row give 15.5. The panel gets the value passed through RoundHelper.RoundTotal, while Total
    /// keeps the unrounded sum. TransactionPanel must be set, which holds after InitializeInternal
    /// and no longer holds after DestroyInternal.
    /// </summary>
    public void CalculateTotalAmount()
    {
        Total = OrderItems
            .Where(x => !x.IsEmptyItem)
            .Sum(x => x.Amount);
        TransactionPanel.OrderInfo.Total = RoundHelper.RoundTotal(Total);

    }

    #region Override

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        await RefreshInternal();
    }

    /// <summary>
    /// A missing row list blocks saving. When real rows exist every one must be valid, so a single
    /// invalid line makes the result false even if the base check passes; with only blank rows the
    /// base check alone decides.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        if (OrderItems == null)
        {
            return false;
        }

        bool base1 = base.CanSave(window);

        bool items = true;
        var realItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();
        if (realItems.Any())
        {
            items = realItems.All(x => x.IsValid());
        }

        return base1 && items;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // The handler is detached while the base save runs, so a messenger Save raised in the
        // meantime does not start this method again; it is attached again just before the result
        // is returned.
        AssemblyOrderItemsMessenger.Instance.Save -= Save;

        // A new order is stored as Open on its first save; other statuses are left unchanged.
        if (Status == AssemblyOrderStatus.New)
        {
            Status = AssemblyOrderStatus.Open;
        }

        // The total that is stored is the one currently held by the transaction panel.
        Total = TransactionPanel.OrderInfo.Total;

        // With no collected actions, Model.Actions keeps whatever it already held instead of being
        // replaced by an empty list.
        if (_actions.Any())
        {
            Model.Actions = _actions;
        }

        // The lines sent are the rows that hold an item, added in the editor or loaded.
        Model.OrderItems = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

        bool result = await base.Save(window);

        // The messenger's selected data is cleared only when the last message dialog ended with
        // OK.
        if (_messageDialog.GetDialogResult() == MessageBoxResult.OK)
        {
            AssemblyOrderItemsMessenger.Instance.ClearSelectedData();
        }

        AssemblyOrderItemsMessenger.Instance.Save += Save;
        return result;
    }

    /// <summary>
    /// Stores the order with the actions Save put on it, and tells the assembly order list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // A failed service save returns false; no message is shown here and no update is sent.
        if (!await _assemblyOrderService.Save(Model, Model.Actions))
        {
            return false;
        }

        // AssemblyOrdersUpdate is sent with the saved model only after the service reports
        // success.
        Messenger.Send(EventMessageTypes.AssemblyOrdersUpdate, Model);

        return true;
    }

    protected override void InitViewParamsInternal()
    {
        // A null Id means there is no stored order to load, and it also leaves the transaction
        // panel's business object id null.
        Id = ViewParams.Get<long?>("Id");
    }

    /// <summary>
    /// A new order starts with an empty notes list, which the notes dialog and the note control add to.
    /// </summary>
    protected override void InitModel(AssemblyOrderModel model)
    {
        model.Notes = [];
        base.InitModel(model);
    }

    protected override async Task<bool> InitializeInternal()
    {
        await AssemblyOrderActionsManagerPanelViewModel.Initialize();
        // A stored order is loaded by its Id first; a new one keeps its model.
        await RefreshInternal();
        // Base initialization and the transaction panel setup run together; the panel fields below
        // are set only after both have finished, because they read TransactionPanel.
        Task baseInit = base.InitializeInternal();

        await Task.WhenAll(baseInit, InitializeTransactionPanel());
        // CalculatedTotal keeps the total loaded with the order, while the editable Total is taken
        // from the panel's DisplayTotal.
        TransactionPanel.OrderInfo.CalculatedTotal = Total;
        TransactionPanel.OrderInfo.Total = TransactionPanel.DisplayTotal;
        TransactionPanel.BussinesObjectId = Id == null ? null : (long)Id;
        // The panel holds a reference to this view model until DestroyInternal destroys the panel.
        TransactionPanel.Order = this;
        AttachFilesList.RecordsCount = Model?.NumberOfAttachedFiles;

        // A new order starts with one blank row, in which its first line is picked.
        if (OrderItems == null)
        {
            await InitOrderItems();
            AddNewEmptyOrderItem();
        }

        // Selects the first row, or nothing when the list is empty.
        SelectedOrderItem = OrderItems.FirstOrDefault();

        return true;
    }

    protected override void DestroyInternal()
    {
        if (TransactionPanel != null)
        {
            TransactionPanel.Destroy();
            TransactionPanel = null;
        }

        if (AttachFilesList != null)
        {
            AttachFilesList?.Destroy();
            AttachFilesList = null;
        }

        // The Saved handler is removed before the panel is destroyed, so no later result from the
        // panel reaches this order. Base teardown runs last, after each child view model is
        // released.
        if (AssemblyOrderActionsManagerPanelViewModel != null)
        {
            AssemblyOrderActionsManagerPanelViewModel.Saved.Remove(AssemblyOrderActionsManagerPanelViewModelOnSaved);
            AssemblyOrderActionsManagerPanelViewModel.Destroy();
            AssemblyOrderActionsManagerPanelViewModel = null;
        }

        base.DestroyInternal();
    }

    #endregion

    private async Task<AssemblyOrderGroupSubItemViewModel> InitOrderGroupSubItem()
    {
        // Each sub row is resolved fresh from the container, and its parent is set before its
        // Initialize runs.
        AssemblyOrderGroupSubItemViewModel orderSubItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<AssemblyOrderGroupSubItemViewModel>();
        orderSubItemViewModel.ParentViewModel = this;
        await orderSubItemViewModel.Initialize();
        return orderSubItemViewModel;
    }

    protected override AssemblyOrderItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
    {
        var data = DependencyLocatorBase.DependencyContainer.Resolve<AssemblyOrderItemViewModel>();
        data.ParentViewModel = this;
        // Initialize is started without being awaited, so the row is added and returned before its
        // initialization finishes.
        data.Initialize().Forget();

        // With needAdd false the row is only created and returned, and the caller places it.
        if (needAdd) OrderItems.Add(data);

        return data;
    }

    private async Task InsertEmptyItem()
    {
        // For a row outside any group, headerOrderItem stays null and the new row is not attached
        // to a group.
        AssemblyOrderGroupItemViewModel headerOrderItem = null;
        if (SelectedOrderItem is AssemblyOrderGroupItemViewModel groupItem)
        {
            headerOrderItem = groupItem;
        }
        else if (SelectedOrderItem is AssemblyOrderGroupItemFooterViewModel footerItem)
        {
            // Inserting before a footer -> insert as subgroup of the group that the footer belongs to
            headerOrderItem = footerItem.HeaderItem;
        }
        else if (SelectedOrderItem is AssemblyOrderGroupSubItemViewModel subItemViewModel)
        {
            // Inserting regular item -> insert as subgroup of the group the selected item belongs to
            headerOrderItem = subItemViewModel.HeaderItem;
        }

        // The new row takes the selected row's index and so appears above it; for example, with
        // the selection at index 3 the new row becomes index 3 and the selected row moves to 4.
        int index = OrderItems.IndexOf(SelectedOrderItem);

        AssemblyOrderGroupSubItemViewModel newOrderItem = await InitOrderGroupSubItem();
        newOrderItem.HeaderItem = headerOrderItem;
        // A freshly inserted line starts with no available quantity.
        newOrderItem.AvailableQty = 0M;
        // The row is appended to the end of the group's GroupItems, wherever it sits in
        // OrderItems.
        headerOrderItem?.GroupItems.Add(newOrderItem);

        OrderItems.Insert(index, newOrderItem);
    }

    private bool CanCloseOrder(BaseChildControl window)
    {
        if (OrderItems == null)
        {
            return false;
        }

        // For example, an Open order with two rows gives true, while the same order once Completed
        // or Void, or any order with zero rows, gives false.
        return OrderItems.Count > 0 && Status != AssemblyOrderStatus.Completed && Status != AssemblyOrderStatus.Void;
    }

    #region Export Item Barcodes

    public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes, CanExportItemBarcodes);

    private async Task ExportItemBarcodes()
    {
        SaveFileDialog dialog = new SaveFileDialog()
        {
            Filter = "CSV files (*.csv)|*.csv",
            FilterIndex = 2,
            RestoreDirectory = true
        };

        // A cancelled or closed dialog returns false or null and ends the export before anything
        // is written.
        if ((dialog.ShowDialog() ?? false) == false)
        {
            return;
        }

        // we need to use using statements to ensure the stream will be closed even if an exception ocurrs
        // so that we do not have a message dialog about file in use and still open from previous progress
        using (Stream resultStream = await ScanBarCodeExportHelper.ExportItemBarcodes(OrderItems))
        {
            // FileMode.Create replaces an existing file with the same name.
            await using FileStream fs = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write);
            fs.Position = 0;

            await resultStream.CopyToAsync(fs);
            await resultStream.FlushAsync();
        }
    }

    /// <summary>
    /// The parameterless form of the same check, used by QuickPrintReport.
    /// </summary>
    private bool CanPrintReport()
    {
        return OrderItems.Any();
    }

    #endregion

    private async Task<bool> QuickPrintReport(BaseChildControl window)
    {
        if (!CanPrintReport())
        {
            return false;
        }

        OrderReportPrintModel printModel = GetPrintModel(BusinessObjectType.AssemblyOrder, window, OrderPrintModeType.Standard);
        // The shipping report service is resolved from the container on each call, and its Prepare
        // result becomes the command result.
        return await DependencyLocatorBase.DependencyContainer.Resolve<AssemblyShippingReportService>().Prepare(printModel);
    }

    private void SaveReport(BaseChildControl window)
    {
    }

    private void QuickSaveReport(BaseChildControl window)
    {
    }

    private void OpenNotesDialog()
    {
        // The dialog works on the order's own Notes list, with tags and descriptions hidden and an
        // empty tag list.
        new EditNoteCommand().Execute(new EditNoteModel()
        {
            Notes = Notes,
            Description = null,
            BusinessObjectType = BusinessObjectType,
            ShowTags = false,
            ShowDescriptions = false,
            Tags = new System.Collections.ObjectModel.ObservableCollection<TagModel>()
        });
        // Raised after the command returns, so the shown count follows any change made to Notes.
        RaisePropertyChanged(nameof(NotesCount));
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        IList<WarehouseShortDto> warehouses = await _warehouseService.SearchByName(filter.GetNameFilter());
        // A search from the start (Skip 0) replaces the list, and later pages are appended; for
        // example, Skip 0 loads the first 20 and Skip 20 adds the next ones.
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<NameDto>(warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }
        // True when this page returned anything, so an empty page signals the end of the results.
        return warehouses.Any();
    }

    private bool CanDeleteItem()
    {
        if (OrderItems == null || OrderItems.Count == 0)
        {
            return false;
        }

        // Checked rows take precedence, and the selected row is used only when nothing is checked;
        // the result is true when any row is checked or a row is selected.
        var checkedItems = OrderItems.Where(x => x.Selected).ToList();
        if (checkedItems.Count == 0 && SelectedOrderItem != null)
        {
            checkedItems.Add(SelectedOrderItem);
        }
        return checkedItems.Count > 0;
    }

    private bool CanVoidItem()
    {
        if (OrderItems == null || OrderItems.Count == 0)
        {
            return false;
        }

        var checkedItems = OrderItems.Where(x => x.Selected).ToList();
        if (checkedItems.Count == 0 && SelectedOrderItem != null)
        {
            checkedItems.Add(SelectedOrderItem);
        }

        if (checkedItems.Count > 0)
        {
            // Every candidate must be a group header row that is not already Void; for example,
            // checking one group together with one sub row gives false.
            return checkedItems.All(x => x is AssemblyOrderGroupItemViewModel item && item.Status != AssemblyOrderItemStatus.Void);
        }

        return false;
    }

    private void AssemblyOrderActionsManagerPanelViewModelOnSaved(object sender, EventArgs e)
    {
        // Results are read from ViewParams under "ActionsManagerResult"; when there are none the
        // handler ends without changes.
        IEnumerable<ActionModel> actionsManagerResult = ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult");
        if (actionsManagerResult == null || !actionsManagerResult.Any())
        {
            return;
        }

        foreach (ActionModel action in actionsManagerResult.ToList())
        {
            // The row whose Id matches the action's ObjectId.
            AssemblyOrderItemViewModel orderItem = OrderItems.FirstOrDefault(x => x.Id == action.ObjectId);
            if (action.Action == ActionType.Delete)
            {
                _actions.Add(action);

                //delete grouped
                List<AssemblyOrderItemViewModel> itemsToDelete = new List<AssemblyOrderItemViewModel>()
                {
                    orderItem
                };

                AssemblyOrderGroupItemViewModel orderGroupItem = orderItem as AssemblyOrderGroupItemViewModel;
                if (orderGroupItem != null)
                {
                    // Deleting a group also removes its sub rows and footer, so none of its rows
                    // stay in the grid.
                    itemsToDelete.AddRange(orderGroupItem.GroupItems);
                    itemsToDelete.Add(orderGroupItem.FooterItem);
                }

                OrderItems.RemoveRange(itemsToDelete);
            }
            else if (action.Action == ActionType.Void)
            {
                _actions.Add(action);
                // Voiding a group also voids each of its sub rows.
                orderItem.Status = AssemblyOrderItemStatus.Void;

                AssemblyOrderGroupItemViewModel groupItem = orderItem as AssemblyOrderGroupItemViewModel;
                if (groupItem != null)
                {
                    foreach (AssemblyOrderGroupSubItemViewModel subItemViewModel in groupItem.GroupItems)
                    {
                        subItemViewModel.Status = AssemblyOrderItemStatus.Void;
                    }
                }
            }
            else if (action.Action == ActionType.ScheduleFor || action.Action == ActionType.EditQty)
            {
                // The action takes the row's current original and ordered quantities, and EditQty
                // also takes the row's allocation type, before it is recorded.
                action.OriginalQty = orderItem.OriginalQty.Value;
                action.NewQty = orderItem.Ordered.Value;
                if (action.Action == ActionType.EditQty)
                {
                    action.AllocationType = orderItem.AllocationType;
                }

                _actions.Add(action);
            }
            else if (action.Action == ActionType.Transfer || action.Action == ActionType.CancelTransfer || action.Action == ActionType.Revaluation)
            {
                // These actions close this edit view and are not added to _actions.
                NavigationManager.CloseOwnerByViewModel(this);
            }
            else
            {
                // Any other action is kept as it came.
                _actions.Add(action);
            }
        }

        // Rows are renumbered after the loop, since rows may have been removed.
        UpdateRowNumbers();

        // Only the first result's NextAction decides whether a save is started.
        ActionsManagerNextAction? result = actionsManagerResult.First()?.NextAction;
        if (result == ActionsManagerNextAction.Save)
        {
            // The save is started without being awaited, and its result is not checked here.
            Save(null);
        }
    }

    private async Task Substitute()
    {
        // Only group sub rows can be substituted; for any other row the command does nothing.
        if (SelectedOrderItem is AssemblyOrderGroupSubItemViewModel item)
        {
            // The user's default assembly warehouse code is part of the substitute input.
            string assemblyWarehouseCode = UserDefaultServiceHelper.GetUserDefault(Services.UserDefaultKeys.AssemblyWarehouse);
            // The available quantity is the row's Ordered value, or 0 when it has none; the order
            // and the row's warehouse and item must have ids, since Value is read on each of them.
            AssemblySubstituteInputModel model = new AssemblySubstituteInputModel()
            {
                AvailableQty = item.Ordered.GetValueOrDefault(),
                AssemblyItemId = ((IdModel)Model).Id.Value,
                WarehouseId = item.Model.WarehouseId.Value,
                ItemId = item.Model.ItemId.Value,
                AssemblyWarehouseCode = assemblyWarehouseCode,
                OutsideScheduleHorizon = Model.OutsideScheduleHorizon,
            };

            // A null result means no component was chosen, and nothing changes.
            ItemSubstitutedBillOfMaterialDto selectedBillOfMaterialItem = await _navigationExplorer.GetAssemblySubstituteView(model);
            if (selectedBillOfMaterialItem != null)
            {
                // The pick replaces the component on the sub line, and the order is stored before
                // it is reopened from the server.
                item.Model.Item = new OMS.Models.Shared.Item.SellingItem.SellingItemModel
                {
                    Id = selectedBillOfMaterialItem.ItemId,
                    Name = selectedBillOfMaterialItem.ItemName,
                    Description = selectedBillOfMaterialItem.ItemDescription,
                    Type = selectedBillOfMaterialItem.ItemType
                };
                item.Model.Qty = selectedBillOfMaterialItem.Qty;
                item.Model.UnitOfMeasure = selectedBillOfMaterialItem.UnitOfMeasure;

                // If the save fails, the view stays open with the substituted values in the row.
                if (!await Save(null))
                {
                    return;
                }

                NavigationManager.CloseOwnerByViewModel(this);

                // The order is reopened by its Id, so the view shows the stored state.
                await _navigationExplorer.GetAssemblyOrderEditView((long)Id);
            }
        }
    }

    private async Task Receive()
    {
        // Does nothing unless CanReceive is true.
        if (CanReceive)
        {
            // The grid returns the ids of the orders picked for receiving.
            IList<long> selectedOrderIds = await _navigationExplorer.ShowReceiveAssemblyOrDisassemblyOrdersGrid(BusinessObjectType.AssemblyOrder, ((IdModel)Model).Id.Value);

            // With at least one id, this view closes and the receive report opens for this order
            // and the picked ids; an empty pick leaves the view open.
            if (selectedOrderIds.Any())
            {
                NavigationManager.CloseOwnerByViewModel(this);
                await _navigationExplorer.GetAssemblyOrderReceiveReportView(((IdModel)Model).Id.Value, selectedOrderIds);
            }
        }
    }

    /// <summary>
    /// Opens the allocation manager with the given line preselected. With toActionsManager only that
    /// line is sent; otherwise every real (non-empty, non-header) line of the order. The dialog
    /// writes the chosen allocation types back onto the lines.
    /// </summary>
    public void CheckAllocationInfo(AssemblyOrderItemViewModel selectedItem, bool toActionsManager)
    {
        var items = toActionsManager
            ? new List<AssemblyOrderItemViewModel> { selectedItem }
            : OrderItems.Where(x => !x.IsEmptyItem && !x.IsHeader).ToList();

        // The allocation manager reads its input from this view parameter key.
        ViewParams["CheckAvailabilityInputModel"] = new AssemblyOrderAllocationManagerInputModel
        {
            Items = items,
            SelectedItem = selectedItem,
            WarehouseId = Warehouse?.Id,
            AssemblyOrderStatus = Status,
        };

        _navigationExplorer.ShowAssemblyOrderAllocationManagmentDialog();
        // The command guards are checked again against the rows as they stand once the dialog call
        // returns.
        RaiseCanExecuteChanged();
    }
}
