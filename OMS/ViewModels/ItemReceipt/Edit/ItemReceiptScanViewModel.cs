/*
 * Drives a receiving scan screen. The user picks an open item receipt, scans a location and a
 * pallet, scans or looks up an item, and enters a quantity. Each scan is stored as a log entry of
 * that receipt. Barcode and lookup commands resolve each input through the remote services: a
 * single match becomes current, while no match or several matches mark the scan as an exception
 * whose reason is written into the model's logs. Choosing an item fills carton data from its
 * purchase carton rules, and the carton case manager keeps case counts in step with the scanned
 * quantity. Focus moves along the Fields table and skips locked fields; leaving the last open
 * field saves the scan and resets the unlocked fields, and IsException decides how each save is
 * stored.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Pallet;
using OMS.Domain.Models.ScanLog;
using OMS.Helpers.Report;
using OMS.Managers.Sound;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.ScanLog;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Dictionary.InventoryLocation.Dialogs;
using OMS.UserControls.Dictionary.Pallet.Dialogs;
using OMS.UserControls.Items.Dialogs;
using OMS.UserControls.ItemReceipt;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace OMS.ViewModels.ItemReceipt.Edit;

public partial class ItemReceiptScanViewModel : EditViewModel<ItemReceiptScanModel>
{
    private readonly ICartonCaseManager _cartonCaseManager;
    private readonly ItemReceiptService _itemReceiptService;
    private readonly ItemService _itemService;
    private readonly ScanLogPrintService _scanLogPrintService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly PalletService _palletService;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly SoundManager _soundManager;
    private readonly FormBuilderSettingsProvider _formBuilderSettingsProvider;
    private readonly ItemReceiptPrintService _itemReceiptPrintService;
    private readonly HotKeysService _hotKeysService;
    private readonly MessageDialog _messageDialog;
    private readonly ScanLogService _scanLogService;
    private readonly ItemReceiptItemService _itemReceiptItemService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly CommandExecutionManager _commandExecutionManager;
    /// <summary>
    /// The full receipt, filled by LoadItemReceiptAsync and OpenItemReceipt, which assign this
    /// field directly without a change notification; SetItemAsync reads its Items to find the
    /// receipt line for the scanned item.
    /// </summary>
    private ItemReceiptModel _itemReceipt;
    /// <summary>
    /// Pages of open receipts for the receipt picker, replaced on the first page and appended to on
    /// later pages by SearchReceiptsAsync.
    /// </summary>
    private ObservableRangeCollection<ItemReceiptListItemModel> _itemReceipts;
    /// <summary>
    /// Pages of the item lookup list, replaced on the first page and appended to on later pages by
    /// SearchItemsByNameAsync.
    /// </summary>
    private ObservableRangeCollection<SellingItemModel> _items;

    private string _searchItemQuery;

    private bool _isException;
    private bool _bulkReceivePallets;
    private string _searchPalletQuery;
    private string _searchLocationQuery;
    private string _itemErrorMessage;
    private string _expirationDateTxt;
    private string _piecesPerUnitLabel;
    /// <summary>
    /// Quantities already logged for the current item on this receipt. It starts as an empty list
    /// so TotalScannedQty can sum it before any item is chosen.
    /// </summary>
    private IList<NameQtyDto> _inventoryQtys = new List<NameQtyDto>();
    private decimal _purchaseOrderQty;

    public ItemReceiptScanViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        ItemReceiptScanItemDetailViewModel itemDetail,
        ItemReceiptScanBulkReceivePalletsViewModel bulkScanning,
        ItemReceiptService itemReceiptService,
        ItemService itemService,
        ICartonCaseManager cartonCaseManager,
        NavigationExplorer navigationExplorer,
        ScanLogPrintService scanLogPrintService,
        PalletService palletService,
        InventoryLocationService inventoryLocationService,
        SoundManager soundManager,
        FormBuilderSettingsProvider formBuilderSettingsProvider,
        ItemReceiptPrintService itemReceiptPrintService,
        HotKeysService hotKeysService,
        MessageDialog messageDialog,
        ScanLogService scanLogService,
        ItemReceiptItemService itemReceiptItemService,
        CompanySettingsProvider companySettingsProvider,
        CommandExecutionManager commandExecutionManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        // Both child view models get this view model as their parent before InitializeInternal
        // initializes them.
        ItemDetail = itemDetail;
        ItemDetail.ParentViewModel = this;
        BulkScanning = bulkScanning;
        BulkScanning.ParentViewModel = this;
        _itemReceiptService = itemReceiptService;
        _itemService = itemService;
        _cartonCaseManager = cartonCaseManager;
        _navigationExplorer = navigationExplorer;
        _scanLogPrintService = scanLogPrintService;
        _palletService = palletService;
        _inventoryLocationService = inventoryLocationService;
        _soundManager = soundManager;
        _formBuilderSettingsProvider = formBuilderSettingsProvider;
        _itemReceiptPrintService = itemReceiptPrintService;
        _hotKeysService = hotKeysService;
        _messageDialog = messageDialog;
        _scanLogService = scanLogService;
        _itemReceiptItemService = itemReceiptItemService;
        _companySettingsProvider = companySettingsProvider;
        _commandExecutionManager = commandExecutionManager;
        // Sets the focus order of the scan form. MoveNextFieldAsync and ResetFocus walk these keys
        // in the dictionary's enumeration order and skip locked entries, and Reset clears only the
        // fields whose entry is unlocked. Every name used with Fields elsewhere must be a key
        // here, or the indexer throws KeyNotFoundException.
        Fields = new Dictionary<string, FocusableField>()
        {
            { nameof(SelectedItemReceipt), new FocusableField(0) },
            { nameof(SearchLocationQuery), new FocusableField(1) },
            { nameof(SearchPalletQuery), new FocusableField(2) },
            { nameof(SearchItemQuery), new FocusableField(3) },
            { nameof(ScannedQty), new FocusableField(4) },
            { nameof(PiecesPerUnit), new FocusableField(5) },
            { nameof(QtyCasePack), new FocusableField(6) },
            { nameof(CasePack), new FocusableField(7) },
            { nameof(Length), new FocusableField(7) },
            { nameof(Width), new FocusableField(7) },
            { nameof(Height), new FocusableField(7) },
            { nameof(ItemWeight), new FocusableField(7) },
            { nameof(ExpirationDate), new FocusableField(8) }
        };
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    public AsyncDelegateCommand<SearchFilterModel> SearchReceiptsCommand => GetAsyncCommand(() => SearchReceiptsCommand, SearchReceiptsAsync);

    public AsyncDelegateCommand<string> SearchItemCommand => GetAsyncCommand(() => SearchItemCommand, SearchItemAsync);

    public AsyncDelegateCommand<string> SearchPalletByBarcodeCommand => GetAsyncCommand(() => SearchPalletByBarcodeCommand, SearchPalletByBarcodeAsync);

    public AsyncDelegateCommand<string> SearchLocationsCommand => GetAsyncCommand(() => SearchLocationsCommand, SearchLocationsAsync);

    /// <summary>
    /// Enabled only once a receipt with an id is loaded.
    /// </summary>
    public SimpleAsyncDelegateCommand ViewLogsCommand => GetAsyncCommand(() => ViewLogsCommand, ViewLogs, () => ItemReceipt?.Id != null);

    /// <summary>
    /// Enabled when there is an item or a recorded search term to print.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PrintLabelCommand => GetAsyncCommand(() => PrintLabelCommand, PrintLabelAsync, (window) => CanPrintLabel(window));

    /// <summary>
    /// Email is offered only for a saved receipt that is already read-only, that is, no longer
    /// taking scans.
    /// </summary>
    public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReportAsync, () => ItemReceipt?.Id > 0 && IsReadOnlyMode);

    public SimpleAsyncDelegateCommand AddItemReceiptCommand
        => GetAsyncCommand(() => AddItemReceiptCommand, AddItemReceiptAsync);

    public SimpleAsyncDelegateCommand OpenSearchLocationsDialogCommand => GetAsyncCommand(() => OpenSearchLocationsDialogCommand, OpenSearchLocationsDialogAsync);

    public SimpleAsyncDelegateCommand OpenSearchPalletsDialogCommand => GetAsyncCommand(() => OpenSearchPalletsDialogCommand, OpenSearchPalletsDialogAsync);

    public SimpleAsyncDelegateCommand OpenSearchItemsDialogCommand => GetAsyncCommand(() => OpenSearchItemsDialogCommand, OpenSearchItemsDialogAsync);

    /// <summary>
    /// Also bound to Alt+R in InitializeInternal; enabled only while a receipt is selected.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenItemReceiptCommand => GetAsyncCommand(() => OpenItemReceiptCommand, OpenItemReceipt, () => SelectedItemReceipt != null);

    /// <summary>
    /// Typed input sets it through SetProperty; SetScannedQty is the path that also recalculates cases.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NotNegativeRule(Order = 1)]
    public decimal? ScannedQty { get => Model.ScannedQty; set { if (SetProperty(() => ScannedQty, () => Model.ScannedQty, Model, value)) SetScannedQty(value); } }

    /// <summary>
    /// Written without validation. SetItemAsync fills it from the carton rule, and Reset clears it
    /// when its field is unlocked.
    /// </summary>
    public decimal? PiecesPerUnit
    {
        get => Model.PiecesPerUnit;
        set
        {
            Model.PiecesPerUnit = value;
            RaisePropertyChanged(() => PiecesPerUnit);
        }
    }

    public string PiecesPerUnitLabel
    {
        get => _piecesPerUnitLabel;
        set
        {
            _piecesPerUnitLabel = value;
            RaisePropertyChanged(() => PiecesPerUnitLabel);
        }
    }

    /// <summary>
    /// Read-only for binding. SetScannedQty, SetItemAsync and Reset change the model value and
    /// raise the change themselves.
    /// </summary>
    public decimal? QtyCasePack => Model.QtyCasePack;

    public decimal? CasePack => Model.CasePack;

    public decimal? Length
    {
        get => Model.Length;
        set
        {
            Model.Length = value;
            RaisePropertyChanged(() => Length);
        }
    }

    public decimal? Width
    {
        get => Model.Width;
        set
        {
            Model.Width = value;
            RaisePropertyChanged(() => Width);
        }
    }

    public decimal? Height
    {
        get => Model.Height;
        set
        {
            Model.Height = value;
            RaisePropertyChanged(() => Height);
        }
    }

    public decimal? ItemWeight
    {
        get => Model.ItemWeight;
        set
        {
            Model.ItemWeight = value;
            RaisePropertyChanged(() => ItemWeight);
        }
    }

    /// <summary>
    /// True when the case count is fractional. For example, CasePack 2.5 rounds to 2 (Math.Round
    /// rounds halves to even by default), which differs from 2.5, so the warning shows; 3.0 gives
    /// false. RevalidateCases raises it.
    /// </summary>
    public bool WarningsCasePack => CasePack.HasValue && Math.Round(CasePack.Value) != CasePack;

    public bool BulkReceivePallets => _bulkReceivePallets;

    /// <summary>
    /// Read from company settings in InitializeInternal and passed unchanged to every
    /// CalculateCasesByQty call.
    /// </summary>
    public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

    public DateTime? ExpirationDate
    {
        get => Model.ExpirationDate;
        set
        {
            Model.ExpirationDate = value;
            RaisePropertyChanged(() => ExpirationDate);
        }
    }

    public string ExpirationDateTxt => _expirationDateTxt;

    [RequiredRule(Order = 0)]
    public ItemReceiptListItemModel SelectedItemReceipt
    {
        get => Model.ItemReceipt;
        // A pick made through the binding always loads the full receipt.
        set => SetItemReceipt(value, true);
    }

    public PalletListModel SelectedPallet
    {
        get => Model.Pallet;
        set
        {
            Model.Pallet = value;
            RaisePropertyChanged(() => SelectedPallet);
        }
    }

    public ObservableRangeCollection<ItemReceiptListItemModel> ItemReceipts
    {
        get => _itemReceipts;
        set
        {
            _itemReceipts = value;
            RaisePropertyChanged(() => ItemReceipts);
        }
    }

    public ItemReceiptScanItemDetailViewModel ItemDetail { get; private set; }

    public ItemReceiptScanBulkReceivePalletsViewModel BulkScanning { get; private set; }

    public InventoryLocationListDto InventoryLocation
    {
        get => Model.InventoryLocation;
        set
        {
            Model.InventoryLocation = value;
            RaisePropertyChanged(() => InventoryLocation);
        }
    }

    public ObservableRangeCollection<SellingItemModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        set
        {
            // The lookup's pick is made current as a scanned item is; clearing writes the line.
            if (value?.Id != null)
            {
                // Fire-and-forget: Model.Item is written only after SetItemAsync's awaits finish,
                // so the getter still returns the previous item right after this set.
                SetItemAsync(value).Forget();
                return;
            }
            Model.Item = value;
            RaisePropertyChanged(() => SelectedItem);
        }
    }

    public IList<NameQtyDto> InventoryQtys
    {
        get => _inventoryQtys;
        set
        {
            _inventoryQtys = value;
            RaisePropertyChanged(() => InventoryQtys);
        }
    }

    public decimal PurchaseOrderQty
    {
        get => _purchaseOrderQty;
        set
        {
            _purchaseOrderQty = value;
            RaisePropertyChanged(() => PurchaseOrderQty);
        }
    }

    /// <summary>
    /// Sum of the logged quantities for the item plus the pending scan. For example, logs of 10 and
    /// 5 with 4 scanned give 19, and with PurchaseOrderQty 20 FullScanned stays false.
    /// UpdateInventory and ResetItem raise both values.
    /// </summary>
    public decimal TotalScannedQty => _inventoryQtys.Sum(x => x.Qty) + ScannedQty.GetValueOrDefault();

    public bool FullScanned => TotalScannedQty >= PurchaseOrderQty;

    public string ItemErrorMessage
    {
        get => _itemErrorMessage;
        set
        {
            _itemErrorMessage = value;
            RaisePropertyChanged(() => ItemErrorMessage);
        }
    }

    /// <summary>
    /// The field counts as valid once an item is chosen or while the scan is an exception (see
    /// ValidateItem), so an unmatched search does not block saving.
    /// </summary>
    [ActionRule(Order = 0, Action = nameof(ValidateItem), ValidateNullValue = true, ErrorMessage = "Field is required.")]
    public string SearchItemQuery
    {
        get => _searchItemQuery;
        set => SetProperty(() => SearchItemQuery, ref _searchItemQuery, value);
    }

    public string SearchPalletQuery
    {
        get => _searchPalletQuery;
        set
        {
            _searchPalletQuery = value;
            RaisePropertyChanged(() => SearchPalletQuery);
        }
    }

    public string SearchLocationQuery
    {
        get => _searchLocationQuery;
        set
        {
            _searchLocationQuery = value;
            RaisePropertyChanged(() => SearchLocationQuery);
        }
    }

    public bool ItemValid => !IsException;

    /// <summary>
    /// Raised with the receipt when a scan was saved as processed (not as an exception).
    /// </summary>
    public readonly OMS.Shared.Common.Weak.FastSmartWeakEvent<EventHandler<OMS.Core.Base.Events.GenericEventArgs<ItemReceiptModel>>> Processed = new();

    /// <summary>
    /// The receipt being scanned into, loaded in full.
    /// </summary>
    public ItemReceiptModel ItemReceipt
    {
        get => _itemReceipt;
        set
        {
            _itemReceipt = value;
            RaisePropertyChanged(() => ItemReceipt);
            RaisePropertyChanged(() => IsReadOnlyMode);
        }
    }

    /// <summary>
    /// The receipt can no longer take scans (it is received, processed or closed), so the screen
    /// only shows it.
    /// </summary>
    public bool IsReadOnlyMode => ItemReceipt?.Status is ItemReceiptStatus.Received or ItemReceiptStatus.Processed
        or ItemReceiptStatus.Closed or ItemReceiptStatus.Complete or ItemReceiptStatus.Completed;

    /// <summary>
    /// All three save commands share CanSave. Each checks and marks its own name in
    /// CommandExecutionManager while it runs.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveAndProcessCommand => GetAsyncCommand(() => SaveAndProcessCommand, SaveAndProcessAsync, CanSave);

    public AsyncDelegateCommand<BaseChildControl> SaveDraftCommand => GetAsyncCommand(() => SaveDraftCommand, SaveDraftAsync, CanSave);

    public AsyncDelegateCommand<BaseChildControl> SaveAndContinueCommand => GetAsyncCommand(() => SaveAndContinueCommand, SaveAndContinueAsync, CanSave);

    /// <summary>
    /// Chooses the receipt to scan into; with load, the full receipt is loaded (a closed receipt
    /// is refused by LoadItemReceiptAsync).
    /// </summary>
    private void SetItemReceipt(ItemReceiptListItemModel value, bool load)
    {
        // SetProperty stores the choice in the model and raises its change before the receipt is
        // loaded.
        SetProperty(() => SelectedItemReceipt, () => Model.ItemReceipt, Model, value);

        // Clearing the pick also drops the loaded receipt, which makes IsReadOnlyMode false.
        if (value == null)
        {
            ItemReceipt = null;
            return;
        }

        if (load)
        {
            // LoadItemReceiptAsync assigns _itemReceipt without a notification, so the
            // continuation raises ItemReceipt afterwards on the UI context. The task is not
            // awaited, so the setter returns before loading ends.
            LoadItemReceiptAsync().ContinueWith(_ => RaisePropertyChanged(() => ItemReceipt), TaskScheduler.FromCurrentSynchronizationContext()).Forget();
        }
    }

    /// <summary>
    /// Turns the scan into an exception and writes why into its log (with the details given, such
    /// as the searched name).
    /// </summary>
    private void AddException(ScanErrorCode code, object details = null)
    {
        // Only the latest code is kept, because ExceptionLog is overwritten, while
        // AddExceptionProperty appends. For example, PalletNotFound with new { Name = "A1" } gives
        // the code's display name followed by {"Name":"A1"}.
        IsException = true;

        var text = OMS.Shared.Common.Helpers.AttributeHelper.GetDisplayName(code);
        Model.ExceptionLog = details == null ? text : $"{text} {Newtonsoft.Json.JsonConvert.SerializeObject(details)}";
    }

    /// <summary>
    /// Adds a detail to the exception's secondary log under the key.
    /// </summary>
    private void AddExceptionProperty(string key, object value)
    {
        var line = $"{key}: {Newtonsoft.Json.JsonConvert.SerializeObject(value)}";
        // Entries accumulate one per line, so a key given twice appears twice.
        Model.SecondaryLog = string.IsNullOrEmpty(Model.SecondaryLog) ? line : $"{Model.SecondaryLog}{Environment.NewLine}{line}";
    }

    /// <summary>
    /// Raises Processed with the receipt.
    /// </summary>
    private void RaiseProcessed(ItemReceiptModel itemReceipt)
    {
        Processed.Raise(this, new OMS.Core.Base.Events.GenericEventArgs<ItemReceiptModel>(itemReceipt));
    }

    /// <summary>
    /// Stores the scan as a log of the receipt: processed unless it is an exception.
    /// </summary>
    protected override Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // Both flags come from IsException at save time, so the save command chosen does not
        // change how the log is stored.
        return _itemReceiptService.SaveScanLogAsync(Model, !IsException, IsException);
    }

    /// <summary>
    /// Loads the selected item again (after its details, image or barcode changed) and makes it
    /// current.
    /// </summary>
    public async Task RefreshItemAsync()
    {
        // Nothing to refresh without a chosen item.
        if (SelectedItem?.Id == null)
        {
            return;
        }

        // The reload uses the receipt's warehouse and vendor. It then goes through SetItemAsync,
        // so carton data, inventory totals and the receipt line are recomputed as for a fresh
        // scan.
        var item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
        {
            Ids = new[] { SelectedItem.Id.Value },
            UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.ItemReceipt,
            WarehouseId = SelectedItemReceipt?.WarehouseId,
            VendorId = SelectedItemReceipt?.VendorId
        });

        await SetItemAsync(item);
    }

    public bool IsException
    {
        get => _isException;
        set
        {
            _isException = value;
            RaisePropertyChanged(() => IsException);
        }
    }

    public IDictionary<string, FocusableField> Fields { get; }

    /// <summary>
    /// Writes the quantity without validation and recomputes cases. The carton case manager gets
    /// the current units per case, case count, this quantity and the item's unit of measure, and
    /// its CasePack and QtyCasePack replace the model's values. RevalidateCases then refreshes the
    /// warning and validation.
    /// </summary>
    public void SetScannedQty(decimal? scannedQty)
    {
        Model.ScannedQty = scannedQty;
        RaisePropertyChanged(() => ScannedQty);
        CartonCaseManagerResult cartonCaseManagerResult = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(Model.Item), DoNotRecalculateQtyAfterUnitPerCaseUpdated);
        Model.CasePack = cartonCaseManagerResult.CasePack;
        Model.QtyCasePack = cartonCaseManagerResult.QtyCasePack;
        RevalidateCases();
    }

    public override async Task Initialize()
    {
        await base.Initialize();
        // Validated at once so the item field shows its state before the first scan.
        Validate(() => SearchItemQuery);
    }

    public async Task SetItemAsync(SellingItemModel item)
    {
        if (item?.Id != null)
        {
            // An inactive item can be used only after the user agrees to activate it. Declining
            // clears the item and returns focus to the item search.
            if (item.IsInactive)
            {
                if (_messageDialog.Show(string.Format(OMS.Resources.Dictionary.m_Scan_IRC_DoYouWantToActivateItem, item.Name), MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    await _itemService.Activate(item.Id.Value);
                    item.IsInactive = false;
                }
                else
                {
                    SelectedItem = null;
                    Fields[nameof(SearchItemQuery)].Focus();
                    return;
                }
            }
            // The item name becomes the search term used for labels and the log window filter.
            Model.SearchTerm = item.Name;
            // A matched item clears any exception raised by an earlier failed search.
            IsException = false;
            ItemDetail.NewItem(item);
            await UpdateInventory(item);
            // Purchase-unit details for this vendor and warehouse carry the carton rules used
            // below.
            item.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel()
            {
                Ids = new List<long>() { item.Id ?? 0 },
                UomType = UnitOfMeasureBusinessObjectType.PurchaseUnit,
                VendorId = SelectedItemReceipt?.VendorId,
                WarehouseId = SelectedItemReceipt?.WarehouseId
            });
            // Model.Item is set before the case calculation so that GetCartonCaseManagerModel
            // passes this item's unit of measure.
            Model.Item = item;
            RaisePropertyChanged(() => SelectedItem);
            // The default purchase carton rule wins, else the first rule. With no rule at all,
            // every carton value below becomes null.
            CartonCBMRuleDto cartonCBMRule = item.AdditionalInfo.DefaultPurchaseCartonCBMRule ?? (item.AdditionalInfo.PurchaseCartonCBMRules?.FirstOrDefault());
            Model.PiecesPerUnit = cartonCBMRule?.PiecesPerUnit;
            Model.QtyCasePack = cartonCBMRule?.UnitsPerCase;
            Length = cartonCBMRule?.CartonLength;
            Width = cartonCBMRule?.CartonWidth;
            Height = cartonCBMRule?.CartonHeight;
            ItemWeight = cartonCBMRule?.CartonWeight;
            // Cases are recalculated only when a quantity is already entered, using the units per
            // case just taken from the rule. The results are mirrored into the bulk scanning view
            // model.
            if (ScannedQty != null)
            {
                CartonCaseManagerResult result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(Model.Item), DoNotRecalculateQtyAfterUnitPerCaseUpdated);
                Model.CasePack = result.CasePack;
                Model.QtyCasePack = result.QtyCasePack;
                BulkScanning.SetQtyCasePack(result.QtyCasePack);
                BulkScanning.SetCasePack(result.CasePack);
                RevalidateCases();
            }
            // The receipt line for this item, if there is one, ties the scan to that line and
            // supplies its unit of measure; without a line, the item's own unit is used.
            ItemReceiptItemModel receiptItem = _itemReceipt.Items.FirstOrDefault(x => x.Item?.Id == item.Id);
            Model.ItemReceiptItemId = receiptItem?.Id;
            Model.UnitOfMeasureId = receiptItem?.UnitOfMeasure?.Id ?? SelectedItem?.UnitOfMeasure?.Id;
            RaisePropertyChanged(() => PiecesPerUnit);
            RaisePropertyChanged(() => QtyCasePack);
            Validate(() => SearchItemQuery);
            // Fire-and-forget focus move past the item field. If no later field is unlocked, this
            // may save the scan.
            MoveNextFieldAsync(nameof(SearchItemQuery)).Forget();
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Company settings are read before base initialization; the form settings below decide
        // which fields are locked.
        var settings = await _companySettingsProvider.Get();
        await base.InitializeInternal();
        await ItemDetail.Initialize();
        await BulkScanning.Initialize();
        _hotKeysService.Register(this, OpenItemReceiptCommand, Key.R, ModifierKeys.Alt);
        FormBuilderSettingsModel formSettings = await _formBuilderSettingsProvider.Get();
        PiecesPerUnitLabel = formSettings.Item.PiecesPerUnit.DisplayName;
        DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.ItemReceiptDoNotRecalculateQtyAfterUnitPerCaseUpdated;

        // The expiration date is always locked, so focus moves skip it and Reset keeps its value.
        Fields[nameof(ExpirationDate)].Locked = true;
        Fields[nameof(SearchPalletQuery)].Locked = formSettings.ItemReceiptScan.ScanPallet.Locked;
        Fields[nameof(PiecesPerUnit)].Locked = formSettings.ItemReceiptScan.PiecesPerUnit.Locked;
        Fields[nameof(QtyCasePack)].Locked = formSettings.ItemReceiptScan.UnitPerCase.Locked;
        Fields[nameof(CasePack)].Locked = formSettings.ItemReceiptScan.TotalCases.Locked;
        Fields[nameof(Length)].Locked = formSettings.ItemReceiptScan.Length.Locked;
        Fields[nameof(Width)].Locked = formSettings.ItemReceiptScan.Width.Locked;
        Fields[nameof(Height)].Locked = formSettings.ItemReceiptScan.Height.Locked;
        Fields[nameof(ItemWeight)].Locked = formSettings.ItemReceiptScan.ItemWeight.Locked;

        // Focus starts on the receipt picker.
        Fields[nameof(SelectedItemReceipt)].Focus();
        return true;
    }

    protected override void Cancel(BaseChildControl window)
    {
        // In the exception state, cancel clears the scan for a new one instead of closing the
        // window.
        if (IsException)
        {
            Reset().Forget();
        }
        else
        {
            base.Cancel(window);
        }
    }

    protected override void DestroyInternal()
    {
        if (ItemDetail != null)
        {
            // Set to null after Destroy, so members that use ItemDetail must not run after this.
            ItemDetail.Destroy();
            ItemDetail = null!;
        }
        _hotKeysService.Dispose();
        base.DestroyInternal();
    }

    /// <summary>
    /// WarningsCasePack is raised first so the fractional-case warning matches the new value; then
    /// both case fields are validated and raised.
    /// </summary>
    private void RevalidateCases()
    {
        RaisePropertyChanged(() => WarningsCasePack);
        Validate(() => QtyCasePack);
        Validate(() => CasePack);
        RaisePropertyChanged(() => QtyCasePack);
        RaisePropertyChanged(() => CasePack);
    }

    private async Task UpdateInventory(SellingItemModel item)
    {
        // Needs both a loaded receipt and an item; otherwise the totals drop to an empty list and
        // zero.
        if (_itemReceipt?.Id != null && item?.Id != null)
        {
            // Two sequential calls: the logged quantities for this item on this receipt, then the
            // purchase order quantity for it.
            InventoryQtys = await _scanLogService.LoadScannedQtysAsync(_itemReceipt.Id.Value, BusinessObjectType.ItemReceipt, item.Id.Value);
            PurchaseOrderQty = await _itemReceiptItemService.LoadPurchaseOrderQty(_itemReceipt.Id.Value, item.Id.Value);
        }
        else
        {
            InventoryQtys = new List<NameQtyDto>();
            PurchaseOrderQty = 0;
        }
        // Raised explicitly because both totals are computed from the values set above.
        RaisePropertyChanged(() => TotalScannedQty);
        RaisePropertyChanged(() => FullScanned);
    }

    private async Task SearchItemAsync(string name)
    {
        // SearchItemInternalAsync returns false only for an empty name, so NotMatchingItem is
        // logged only then. The no-match and many-match cases are handled inside that method.
        if (await SearchItemInternalAsync(name) == false)
        {
            AddException(ScanErrorCode.NotMatchingItem);
        }
    }

    private async Task<bool> SearchItemInternalAsync(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            // Empty input clears the item without validation.
            Model.Item = null;
            RaisePropertyChanged(() => SelectedItem);
            return false;
        }
        // All matches are requested (Take is int.MaxValue) so that the exact-name check below sees
        // every candidate.
        var filter = new SearchFilterModel()
        {
            Search = name,
            Skip = 0,
            Take = int.MaxValue
        };
        // Includes inactive items so SetItemAsync can offer to activate one, and limits results to
        // the receipt's warehouse and vendor.
        var result = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.PurchaseUnit,
            IncludeAssemblyItems = true,
            WarehouseId = SelectedItemReceipt?.WarehouseId,
            VendorId = SelectedItemReceipt?.VendorId,
            ShowWithInactive = true,
        });
        if (result.Count == 1)
        {
            RaisePropertyChanged(() => SelectedItem);
            await SetItemAsync(result.First());
        }
        else if (result.Count > 1)
        {
            RaisePropertyChanged(() => SelectedItem);
            // Several matches are narrowed to those whose name equals the trimmed SearchItemQuery,
            // ignoring case. For example, the query " bolt " with matches "Bolt" and "Bolt M6"
            // picks "Bolt". It reads SearchItemQuery rather than the name argument.
            var searchedItems = result.Where(x => x.Name.Equals(SearchItemQuery.Trim(), StringComparison.InvariantCultureIgnoreCase)).ToList();
            if (searchedItems.Count == 1)
                await SetItemAsync(searchedItems.First());
            else
            {
                // Still ambiguous, so the scan is recorded as an exception and focus moves on.
                RefreshError(result, SearchItemQuery);
                MoveNextFieldAsync(nameof(SearchItemQuery)).Forget();
            }
        }
        else
        {
            // No match at all, so the scan is recorded as an exception and focus moves on.
            RefreshError(result, SearchItemQuery);
            MoveNextFieldAsync(nameof(SearchItemQuery)).Forget();
        }
        return true;
    }

    private void RefreshError(IList<SellingItemModel> result, string searchQuery)
    {
        // The trimmed query is kept as the search term before the query is cleared.
        // OpenSearchItemsDialogAsync later falls back to this term.
        Model.SearchTerm = searchQuery.Trim();
        SearchItemQuery = null;
        ItemDetail.Reset();
        IsException = true;
        // The unmatched text is shown in the item detail as its barcode.
        ItemDetail.ItemBarcode = Model.SearchTerm;
        // SelectedItem's setter writes null straight to the model because null has no id.
        SelectedItem = null;

        if (IsException)
        {
            // An error message and beep come only for zero or several matches; a single match
            // never reaches RefreshError.
            if (result.Count == 0)
            {
                ItemNotFoundError();
            }
            if (result.Count > 1)
            {
                ItemFoundMoreThanOneItemError();
            }
        }

        // Revalidated so that the item field turns valid through ValidateItem now that IsException
        // is true.
        Validate(() => SearchItemQuery);
    }

    private async Task OpenSearchItemsDialogAsync()
    {
        ViewParams["Warehouse"] = SelectedItemReceipt?.WarehouseId;
        // The dialog starts from the typed query, or from the last search term once RefreshError
        // has cleared the query.
        ViewParams["InputParameter"] = string.IsNullOrEmpty(SearchItemQuery) ? Model.SearchTerm : SearchItemQuery;
        var item = await NavigationManager.ShowDialogControl<object, SellingItemModel, ItemNotFoundDialog>();
        if (item != null)
        {
            await SetItemAsync(item);
        }
    }

    private void ItemNotFoundError()
    {
        ItemErrorMessage = OMS.Resources.Dictionary.t_itemNotFound;
        _soundManager.PlayPosErrorBeepSound();
    }

    private void ItemFoundMoreThanOneItemError()
    {
        ItemErrorMessage = OMS.Resources.Dictionary.m_BulkAssignPallet_FoundMoreThanOneItem;
        _soundManager.PlayPosErrorBeepSound();
    }

    private bool ValidateItem()
    {
        // An exception scan passes the item rule without an item.
        return IsException || SelectedItem != null;
    }

    private async Task SearchPalletByBarcodeAsync(string barcode)
    {
        await SearchPalletByBarcodeInternalAsync(barcode);
    }

    private async Task SearchPalletByBarcodeInternalAsync(string barcode)
    {
        // An empty barcode clears the pallet.
        if (string.IsNullOrEmpty(barcode))
        {
            ResetPallet();
            return;
        }
        // Take is 2, which is enough to tell one match from several.
        var result = await _palletService.FindAsync(new PalletFilter()
        {
            NameOrBarcode = barcode,
            Skip = 0,
            Take = 2
        });
        var pallets = result.ToList();
        if (pallets.Count == 1)
        {
            SelectedPallet = pallets.First();
        }
        else if (pallets.Count > 1)
        {
            // The ids of the several matches go into the exception's secondary log. If none of
            // them has an id, the input is only cleared with a beep.
            var searchedPallet = pallets.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            if (searchedPallet.Count == 0)
            {
                SearchPalletQuery = null;
                _soundManager.PlayPosErrorBeepSound();
            }
            else
            {
                AddException(ScanErrorCode.PalletMatchedMultipalePallet);
                AddExceptionProperty(ScanExceptionModel.ObjectTypeSearchedByBarcode, new { Ids = searchedPallet });
                _soundManager.PlayPosErrorBeepSound();
            }
            MoveNextFieldAsync(nameof(SearchPalletQuery)).Forget();
        }
        else
        {
            _soundManager.PlayPosErrorBeepSound();
            SearchPalletQuery = null;
            // Not found, so the scan becomes an exception with the searched barcode as its detail.
            // Focus does not move here, unlike in the multi-match branch.
            AddException(ScanErrorCode.PalletNotFound, new { Name = barcode });
        }
    }

    private async Task OpenSearchPalletsDialogAsync()
    {
        // The pallet dialog is limited to the receipt's warehouse and the chosen location.
        ViewParams["WarehouseId"] = SelectedItemReceipt?.WarehouseId;
        ViewParams["InventoryLocationId"] = InventoryLocation?.Id;
        var pallet = await NavigationManager.ShowDialogControl<object, PalletListModel, PalletNotFoundDialog>();
        if (pallet != null)
        {
            SelectedPallet = pallet;
        }
    }

    private async Task SearchLocationsAsync(string barcode)
    {
        await SearchLocationsInternalAsync(barcode);
    }

    private async Task SearchLocationsInternalAsync(string barcode)
    {
        if (string.IsNullOrEmpty(barcode))
        {
            // Empty input clears the location and, with it, the pallet.
            ResetInventoryLocation();
            return;
        }
        // Only the first match within the receipt's warehouse is used. An unmatched barcode clears
        // the input with a beep and does not create an exception.
        var result = await _inventoryLocationService.Search(new InventoryLocationFilter()
        {
            Name = barcode,
            WarehouseId = SelectedItemReceipt?.WarehouseId,
            Skip = 0,
            Take = 1
        });
        InventoryLocationListDto location = result.FirstOrDefault();
        if (location != null)
        {
            InventoryLocation = location;
        }
        else
        {
            SearchLocationQuery = null;
            _soundManager.PlayPosErrorBeepSound();
        }
        // Focus moves on whether or not a location was found.
        MoveNextFieldAsync(nameof(SearchLocationQuery)).Forget();
    }

    private async Task OpenSearchLocationsDialogAsync()
    {
        ViewParams["WarehouseId"] = SelectedItemReceipt?.WarehouseId;
        var location = await NavigationManager.ShowDialogControl<object, InventoryLocationListDto, InventoryLocationNotFoundDialog>();
        if (location != null)
        {
            InventoryLocation = location;
        }
    }

    private async Task<bool> SearchReceiptsAsync(SearchFilterModel arg)
    {
        // Only New and In Progress receipts are offered for scanning.
        var filter = new ItemReceiptFilter()
        {
            Query = arg.Search,
            ScanMode = true,
            Statuses = new List<ItemReceiptStatus> { ItemReceiptStatus.InProgress, ItemReceiptStatus.New },
            ViewAll = true,
            Skip = arg.Skip,
            Take = arg.Take
        };
        var items = await _itemReceiptService.Search(filter);
        // The first page replaces the list and later pages append to it. The return value tells
        // whether this page brought any rows.
        if (filter.Skip == 0)
        {
            ItemReceipts = new ObservableRangeCollection<ItemReceiptListItemModel>(items);
        }
        else
        {
            ItemReceipts.AddRange(items);
        }
        return items.Any();
    }

    private async Task<bool> SaveAndProcessAsync(BaseChildControl window)
    {
        // Returns false without saving when CommandExecutionManager reports that this command
        // cannot run. Otherwise the command is marked running, and the finally block marks it
        // finished even if the save throws.
        if (!_commandExecutionManager.CheckCommandCanExecute(nameof(SaveAndProcessCommand)))
        {
            return false;
        }
        try
        {
            _commandExecutionManager.SetCommandRunning(nameof(SaveAndProcessCommand));
            // The window closes with the save result whether or not saving succeeded.
            var result = await SaveInternalAsync(!IsException);
            NavigationManager.CloseWindow(window, new CloseParameter() { IsCancel = false, Result = result });
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(SaveAndProcessCommand));
        }
        return true;
    }

    private async Task<bool> SaveDraftAsync(BaseChildControl window)
    {
        if (!_commandExecutionManager.CheckCommandCanExecute(nameof(SaveDraftCommand)))
        {
            return false;
        }
        try
        {
            _commandExecutionManager.SetCommandRunning(nameof(SaveDraftCommand));
            // With processed set to false, the log is stored as SaveModelAsync decides, but
            // Processed is not raised.
            var result = await SaveInternalAsync(false);
            NavigationManager.CloseWindow(window, new CloseParameter() { IsCancel = false, Result = result });
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(SaveDraftCommand));
        }
        return true;
    }

    private async Task<bool> SaveAndContinueAsync(BaseChildControl window)
    {
        if (!_commandExecutionManager.CheckCommandCanExecute(nameof(SaveAndContinueCommand)))
        {
            return false;
        }
        try
        {
            _commandExecutionManager.SetCommandRunning(nameof(SaveAndContinueCommand));
            // Only a successful save clears the form for the next scan; after a failure the
            // entries stay.
            if (await SaveInternalAsync(!IsException))
            {
                await Reset();
            }
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(SaveAndContinueCommand));
        }
        return true;
    }

    private async Task<bool> SaveInternalAsync(bool processed)
    {
        // base.SaveAsync runs without a window. Processed is raised only after a successful save
        // and only when processed is true.
        var result = await base.SaveAsync(null);
        if (result)
        {
            if (processed)
                RaiseProcessed(ItemReceipt);
        }
        return result;
    }

    private async Task RefreshLocationAsync()
    {
        if (InventoryLocation == null)
        {
            return;
        }
        // Replaces the location with its reloaded edit form when the service returns one.
        InventoryLocationEditDto locationEditDto = await _inventoryLocationService.GetForEdit(InventoryLocation.Id);
        if(locationEditDto != null )
        {
            InventoryLocation = locationEditDto;
        }
    }

    private CartonCaseManagerModel GetCartonCaseManagerModel(SellingItemModel item = null)
    {
        // A snapshot of the current case fields and ScannedQty for the carton case manager. A null
        // item leaves the unit of measure null.
        return new()
        {
            QtyCasePack = Model.QtyCasePack,
            CasePack = Model.CasePack,
            Qty = ScannedQty,
            UnitOfMeasure = item?.UnitOfMeasure
        };
    }

    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        // Unlike the scan search, this lookup applies no warehouse, vendor or unit-of-measure
        // filter.
        var result = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            IncludeAssemblyItems = true
        });
        if (filter.Skip == 0)
            Items = new ObservableRangeCollection<SellingItemModel>(result);
        else
            Items.AddRange(result);
        return result.Any();
    }

    private async Task<bool> LoadItemReceiptAsync()
    {
        // Loads the receipt in full using Model.Id. A receipt that is already closed is rejected
        // with a warning, and the window closes.
        var itemReceipt = await _itemReceiptService.Get(Model.Id.Value, OrderLoadType.Full);
        if (itemReceipt.Status == ItemReceiptStatus.Closed)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_ClosedStatus, MessageType.Warning);
            NavigationManager.CloseWindow(null);
            return false;
        }
        // Assigned to the field without a notification; SetItemReceipt's continuation raises
        // ItemReceipt.
        _itemReceipt = itemReceipt;
        return true;
    }

    private async Task Reset()
    {
        // Each block clears a field only if its entry in Fields is unlocked, so locked values,
        // such as a fixed location, carry over to the next scan.
        if (!Fields[nameof(SelectedItemReceipt)].Locked)
        {
            SelectedItemReceipt = null;
        }
        if (!Fields[nameof(SearchLocationQuery)].Locked)
        {
            InventoryLocation = null;
            SearchLocationQuery = null;
        }
        if (!Fields[nameof(SearchPalletQuery)].Locked)
        {
            SelectedPallet = null;
            SearchPalletQuery = null;
        }
        if (!Fields[nameof(ScannedQty)].Locked)
        {
            // The model is written directly so that SetScannedQty's case recalculation does not
            // run on null.
            Model.ScannedQty = null;
            RaisePropertyChanged(() => ScannedQty);
            Validate(() => ScannedQty);
        }
        if (!Fields[nameof(QtyCasePack)].Locked)
        {
            Model.QtyCasePack = null;
            RaisePropertyChanged(() => QtyCasePack);
        }
        if (!Fields[nameof(CasePack)].Locked)
        {
            Model.CasePack = null;
            RaisePropertyChanged(() => CasePack);
        }
        if (!Fields[nameof(ExpirationDate)].Locked)
        {
            ExpirationDate = null;
        }
        if (!Fields[nameof(PiecesPerUnit)].Locked)
        {
            PiecesPerUnit = null;
        }
        if (!Fields[nameof(SearchItemQuery)].Locked)
        {
            ItemDetail.Reset();
            SelectedItem = null;
            SearchItemQuery = null;
            Model.ItemReceiptItemId = null;
            Model.UnitOfMeasureId = null;
            Model.SearchTerm = null;
        }
        // Runs after the item block. With the item cleared, the totals go back to empty and zero;
        // with the item field locked, the totals are reloaded for the kept item and now include
        // the scan just saved.
        await UpdateInventory(SelectedItem);
        if (!Fields[nameof(Length)].Locked)
        {
            Length = null;
        }
        if (!Fields[nameof(Width)].Locked)
        {
            Width = null;
        }
        if (!Fields[nameof(Height)].Locked)
        {
            Height = null;
        }
        if (!Fields[nameof(ItemWeight)].Locked)
        {
            ItemWeight = null;
        }
        // The next scan starts as a normal one.
        IsException = false;
        BulkScanning.Reset();
        // Focus goes to the first unlocked field, including the receipt picker.
        ResetFocus(false).Forget();
        Validate(() => SearchItemQuery);
    }

    private async Task ResetFocus(bool skipReceipt = false)
    {
        // After a 70 ms delay, the continuation runs on the synchronization context captured here,
        // so Focus is called on the caller's thread. skipReceipt leaves the receipt picker out of
        // the search.
        await Task.Delay(70).ContinueWith((x) =>
        {
            var keys = Fields.Keys.ToList();
            if (skipReceipt)
            {
                keys = keys.Where(name => name != nameof(SelectedItemReceipt)).ToList();
            }
            for (int i = 0; i < keys.Count; i++)
            {
                if (!Fields[keys[i]].Locked && !Fields[keys[i]].Locked)
                {
                    Fields[keys[i]].Focus();
                    return;
                }
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private async Task ViewLogs()
    {
        // Bulk pallet mode opens the bulk log dialog, and the receipt it returns replaces the
        // current one.
        if (BulkReceivePallets)
        {
            ViewParams[ViewParamKey.ItemReceiptId] = ItemReceipt?.Id;
            if (await NavigationManager.ShowDialogControl<object, ItemReceiptModel, ItemReceiptScanBulkLogsDialog>() is ItemReceiptModel receipt)
            {
                ItemReceipt = receipt;
            }
        }
        else
        {
            // Normal mode opens the scan log window, filtered by the last search term and, when a
            // receipt is loaded, by that receipt.
            ViewParams[ViewParamKey.ScanLogSelectedSearchTerm] = Model.SearchTerm;
            if (ItemReceipt?.Id != null)
            {
                ViewParams[ViewParamKey.ScanLogSelectedReceiptId] = ItemReceipt.Id.Value;
            }
            await NavigationManager.ShowControl<object, ItemReceiptModel, ItemReceiptScanLogsWindow>();
        }
    }

    private async Task<bool> PrintLabelAsync(BaseChildControl window)
    {
        // One label per case, rounded up: CasePack 2.3 gives 3 labels, and a missing case count
        // gives 0.
        int result = (int)Math.Ceiling(Model.CasePack.GetValueOrDefault());
        // Exception scans print the exception log instead of the item description; TotalQty
        // carries the units per case.
        ScanLogLabelReportRequestModel labelReportRequest = new ScanLogLabelReportRequestModel()
        {
            SearchTerm = Model.SearchTerm,
            ItemName = Model.Item?.Name,
            Description = IsException ? ItemDetail.ExceptionLog : ItemDetail.ItemDescription,
            TotalQty = Model.QtyCasePack.GetValueOrDefault(),
            UnitOfMeasureAbbreviation = Model.Item?.UnitOfMeasure?.Abbreviation,
            LabelsCount = result,
        };
        await _scanLogPrintService.PrintLabel(window, labelReportRequest);
        return true;
    }

    private bool CanPrintLabel(BaseChildControl window)
    {
        // A label needs an item or at least a recorded search term, which exception scans have.
        return Model.Item?.Id != null || !string.IsNullOrEmpty(Model.SearchTerm);
    }

    /// <summary>
    /// Clears the item and its totals and raises the computed totals along with the item.
    /// </summary>
    private void ResetItem()
    {
        Model.Item = null;

        InventoryQtys = new List<NameQtyDto>();
        PurchaseOrderQty = 0;

        RaisePropertyChanged(() => TotalScannedQty);
        RaisePropertyChanged(() => FullScanned);
        RaisePropertyChanged(() => SelectedItem);
    }

    private void ResetPallet()
    {
        Model.Pallet = null;
        RaisePropertyChanged(() => SelectedPallet);
    }

    private void ResetInventoryLocation()
    {
        Model.InventoryLocation = null;
        // A pallet chosen under the previous location is dropped with it.
        SelectedPallet = null;
        RaisePropertyChanged(() => InventoryLocation);
    }

    private async Task AddItemReceiptAsync()
    {
        // The busy indicator stays on while the quick-add dialog runs and the new receipt is
        // looked up.
        Wait(true);
        var navigationResponse = _navigationExplorer.ShowQuickAddItemReceiptDialog();
        // A created receipt is found again by number among New and In Progress receipts and
        // selected, which loads it through SelectedItemReceipt's setter.
        if (navigationResponse.OutputResult is ItemReceiptModel itemReceiptModel)
        {
            var result = await _itemReceiptService.Search(new ItemReceiptFilter()
            {
                Number = itemReceiptModel.Number,
                Statuses = new List<ItemReceiptStatus> { ItemReceiptStatus.InProgress, ItemReceiptStatus.New },
                ViewAll = true,
                Skip = 0,
                Take = 1
            });
            SelectedItemReceipt = result.FirstOrDefault();
        }
        Wait(false);
    }

    /// <summary>
    /// Enter on a field moves focus on, which may save the scan after the last field.
    /// </summary>
    private void KeyboardEnter(string name)
    {
        MoveNextFieldAsync(name).Forget();
    }

    /// <summary>
    /// Opens the full receipt dialog for the selected receipt, then reloads the receipt because it
    /// may have changed there. If it was closed, the form is reset and the selection cleared;
    /// otherwise the reloaded copy replaces _itemReceipt.
    /// </summary>
    private async Task OpenItemReceipt()
    {
        ViewParams["Id"] = SelectedItemReceipt.Id;
        _navigationExplorer.ShowItemReceiptDialog();
        var receipt = await _itemReceiptService.Get(SelectedItemReceipt.Id.Value);
        if (receipt.Status == ItemReceiptStatus.Closed)
        {
            await Reset();
            SelectedItemReceipt = null;
        }
        else
        {
            _itemReceipt = receipt;
        }
    }

    /// <summary>
    /// Leaves the current field and focuses the next unlocked one in the key order of Fields; for
    /// example, after SearchItemQuery it goes to ScannedQty when that field is unlocked. When no
    /// later field is unlocked and CanSave allows it, the scan is saved and the form reset as Save
    /// and Continue does. Unknown names do nothing.
    /// </summary>
    private async Task MoveNextFieldAsync(string currentName)
    {
        var keys = Fields.Keys.ToList();
        var index = keys.IndexOf(currentName);
        if (index < 0)
        {
            return;
        }
        Fields[keys[index]].FocusOut();
        for (int i = index + 1; i < keys.Count; i++)
        {
            if (!Fields[keys[i]].Locked && !Fields[keys[i]].Locked)
            {
                Fields[keys[i]].Focus();
                return;
            }
        }
        if (CanSave(null))
        {
            await SaveAndContinueAsync(null);
        }
    }

    private BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel> GetReportParamModel(bool printCurrency, bool quickSave)
    {
        // Report parameters built from the loaded receipt and its lines.
        return new BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel>()
        {
            Model = _itemReceipt,
            Items = _itemReceipt.Items,
            PrintCurrency = printCurrency,
            QuickSave = quickSave
        };
    }

    private async Task EmailReportAsync()
    {
        // A saved receipt is fetched again so that the email uses its stored state; an unsaved one
        // is sent as held in memory.
        var itemReceipt = ItemReceipt?.Id != null ? await _itemReceiptService.Get(ItemReceipt.Id.Value) : ItemReceipt;
        if (await _itemReceiptPrintService.SendByEmail(itemReceipt, GetReportParamModel(false, false)))
        {
            // Success is reported only when sending returns true.
            _messageDialog.Show(OMS.Resources.Dictionary.m_sendSuccessful, MessageType.Info);
        }
    }
}
