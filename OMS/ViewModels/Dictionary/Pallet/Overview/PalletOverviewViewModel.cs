/*
 * Looks up a pallet by a scanned number and lays out the result as a set of overview block view
 * models. SearchAsync loads the result through PalletService. It then clears the previous state
 * and fills one child view model per result section. BuildBlocks picks the visible regular blocks
 * into Blocks, sorted by block type, and the first visible wide block into WideBlock. The pallet
 * id and item list kept from the last fill feed the label reprint commands. HasResult gates the
 * details command.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using Expr = System.Linq.Expressions.Expression;

namespace OMS.ViewModels.Dictionary.Pallet.Overview;

public partial class PalletOverviewViewModel : BaseViewModel
{
    private readonly PalletService _palletService;
    private readonly MessageDialog _messageDialog;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Item rows kept from the last result, used by the item label reprint; Clear resets them to
    /// null.
    /// </summary>
    private IList<PalletOverviewItemDto>? _items;
    /// <summary>
    /// Pallet id from the last result, used by the pallet label reprint; Clear resets it to null.
    /// </summary>
    private long? _palletId;

    private string? _scanNumber;
    private bool _hasResult;
    private SetFocusModel? _scanFocusModel;

    private PalletOverviewHeaderViewModel? _header;
    private PalletOverviewInventoryViewModel? _inventory;
    private PalletOverviewReceivedViewModel? _received;
    private PalletOverviewCustomerViewModel? _customer;
    private PalletOverviewProductionViewModel? _production;
    private PalletOverviewPurchaseViewModel? _purchase;
    private PalletOverviewShipAddressViewModel? _shipTo;
    private PalletOverviewScheduleViewModel? _schedule;
    private PalletOverviewAvailableViewModel? _available;
    private PalletOverviewPromisedToViewModel? _promisedTo;
    private PalletOverviewItemsViewModel? _palletItems;
    private PalletOverviewBlockViewModel? _wideBlock;

    /// <summary>
    /// Visible regular blocks of the current result, rebuilt by BuildBlocks and emptied by Clear.
    /// </summary>
    public ObservableRangeCollection<PalletOverviewBlockViewModel> Blocks { get; } = new();

    public PalletOverviewViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, PalletService palletService,
        MessageDialog messageDialog, ITransactionNavigationHelper transactionNavigationHelper, LabelPrintProvider labelPrintProvider,
        NavigationExplorer navigationExplorer) : base(navigationManager, messenger, viewParams)
    {
        _palletService = palletService;
        _messageDialog = messageDialog;
        _transactionNavigationHelper = transactionNavigationHelper;
        _labelPrintProvider = labelPrintProvider;
        _navigationExplorer = navigationExplorer;
    }

    #region [Commands]

    public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand, SearchAsync);

    /// <summary>
    /// Enabled only while a search result is shown.
    /// </summary>
    public DelegateCommand OpenAllDetailsCommand => GetCommand(() => OpenAllDetailsCommand, OpenAllDetails, () => HasResult);

    #endregion

    #region [Props]

    public string? ScanNumber
    {
        get => _scanNumber;
        set
        {
            _scanNumber = value;
            RaisePropertyChanged(() => ScanNumber);
        }
    }

    public SetFocusModel? ScanFocusModel
    {
        get => _scanFocusModel;
        private set
        {
            _scanFocusModel = value;
            RaisePropertyChanged(() => ScanFocusModel);
        }
    }

    public PalletOverviewBlockViewModel? WideBlock
    {
        get => _wideBlock;
        private set
        {
            _wideBlock = value;
            RaisePropertyChanged(() => WideBlock);
        }
    }

    public bool HasResult
    {
        get => _hasResult;
        private set => SetProperty(() => HasResult, ref _hasResult, value);
    }

    public PalletOverviewHeaderViewModel? Header
    {
        get => _header;
        private set
        {
            _header = value;
            RaisePropertyChanged(() => Header);
        }
    }

    public PalletOverviewInventoryViewModel? Inventory
    {
        get => _inventory;
        private set
        {
            _inventory = value;
            RaisePropertyChanged(() => Inventory);
        }
    }

    public PalletOverviewReceivedViewModel? Received
    {
        get => _received;
        private set
        {
            _received = value;
            RaisePropertyChanged(() => Received);
        }
    }

    public PalletOverviewCustomerViewModel? Customer
    {
        get => _customer;
        private set
        {
            _customer = value;
            RaisePropertyChanged(() => Customer);
        }
    }

    public PalletOverviewProductionViewModel? Production
    {
        get => _production;
        private set
        {
            _production = value;
            RaisePropertyChanged(() => Production);
        }
    }

    public PalletOverviewPurchaseViewModel? Purchase
    {
        get => _purchase;
        private set
        {
            _purchase = value;
            RaisePropertyChanged(() => Purchase);
        }
    }

    public PalletOverviewShipAddressViewModel? ShipTo
    {
        get => _shipTo;
        private set
        {
            _shipTo = value;
            RaisePropertyChanged(() => ShipTo);
        }
    }

    public PalletOverviewScheduleViewModel? Schedule
    {
        get => _schedule;
        private set
        {
            _schedule = value;
            RaisePropertyChanged(() => Schedule);
        }
    }

    public PalletOverviewAvailableViewModel? Available
    {
        get => _available;
        private set
        {
            _available = value;
            RaisePropertyChanged(() => Available);
        }
    }

    public PalletOverviewPromisedToViewModel? PromisedTo
    {
        get => _promisedTo;
        private set
        {
            _promisedTo = value;
            RaisePropertyChanged(() => PromisedTo);
        }
    }

    public PalletOverviewItemsViewModel? PalletItems
    {
        get => _palletItems;
        private set
        {
            _palletItems = value;
            RaisePropertyChanged(() => PalletItems);
        }
    }

    #endregion

    #region [Actions]

    /// <summary>
    /// The details dialog reads its input from the "InputParameter" view parameter, so the value is
    /// set before the dialog is shown; the header's pallet number is used first, and the raw scan
    /// text if the header has none.
    /// </summary>
    private void OpenAllDetails()
    {
        if (!HasResult)
            return;

        ViewParams["InputParameter"] = Header?.PalletNumber ?? ScanNumber;
        _navigationExplorer.ShowPalletOverviewDetailDialog();
    }

    #endregion

    #region [Enable/Disable logic]

    public SimpleAsyncDelegateCommand ReprintPalletLabelCommand =>
        GetAsyncCommand(() => ReprintPalletLabelCommand, ReprintPalletLabelAsync);

    public SimpleAsyncDelegateCommand ReprintItemLabelCommand =>
        GetAsyncCommand(() => ReprintItemLabelCommand, ReprintItemLabelAsync);

    public AsyncDelegateCommand<NameDto?> OpenTransactionCommand =>
        GetAsyncCommand<AsyncDelegateCommand<NameDto?>, NameDto?>(() => OpenTransactionCommand, OpenTransactionAsync);

    /// <summary>
    /// Returns false without navigating when the reference has no id.
    /// </summary>
    private async Task<bool> OpenTransactionAsync(NameDto? reference)
    {
        if (reference?.Id == null)
            return false;

        await _transactionNavigationHelper.OpenTransaction(reference.BusinessObjectType, reference.Id);
        return true;
    }

    /// <summary>
    /// Prints with the pallet id of the last filled result.
    /// </summary>
    private async Task ReprintPalletLabelAsync()
    {
        await _labelPrintProvider.PrintPalletLabelAsync(_palletId);
    }

    private async Task ReprintItemLabelAsync()
    {
        await _labelPrintProvider.PrintPalletItemLabelAsync(_items);
    }

    #endregion

    /// <summary>
    /// Only moves focus to the scan field; nothing is loaded until a search runs.
    /// </summary>
    protected override Task<bool> InitializeInternal()
    {
        FocusScanField();

        return Task.FromResult(true);
    }

    /// <summary>
    /// The old result is cleared only after the load finishes, so it stays on screen during the
    /// wait; if the load throws, Clear and Fill are skipped and the old result remains.
    /// </summary>
    private async Task SearchAsync()
    {
        var result = await _palletService.LoadOverviewAsync(ScanNumber);

        Clear();
        Fill(result);
    }

    /// <summary>
    /// Assigns a fresh SetFocusModel with Focus set to true each time this is called.
    /// </summary>
    private void FocusScanField() => ScanFocusModel = new SetFocusModel
    {
        Focus = true
    };

    private void Fill(PalletOverviewResultDto result)
    {
        // When the header is missing, the source type falls back to Manual; the customer and items
        // blocks both receive it.
        var sourceType = result.Header?.SourceType ?? PalletSourceType.Manual;

        _palletId = result.PalletId;
        Header = new PalletOverviewHeaderViewModel(result.Header);
        Inventory = new PalletOverviewInventoryViewModel(result.Inventory);
        Received = new PalletOverviewReceivedViewModel(result.Received);
        Customer = new PalletOverviewCustomerViewModel(result.Customer, sourceType);
        Production = new PalletOverviewProductionViewModel(result.Production);
        Purchase = new PalletOverviewPurchaseViewModel(result.Purchase);
        ShipTo = new PalletOverviewShipAddressViewModel(result.ShipTo);
        Schedule = new PalletOverviewScheduleViewModel(result.ScheduleInfo);
        Available = new PalletOverviewAvailableViewModel(result.Available);
        PromisedTo = new PalletOverviewPromisedToViewModel(result.Allocations);
        PalletItems = new PalletOverviewItemsViewModel(result.Items, sourceType);
        _items = result.Items;
        BuildBlocks();
        HasResult = true;
    }

    /// <summary>
    /// Rebuilds the layout from the child view models that Fill has just set.
    /// </summary>
    private void BuildBlocks()
    {
        var items = new PalletOverviewBlockViewModel?[]
        {
            Inventory,
            Received,
            Customer,
            Production,
            Purchase,
            ShipTo,
            Schedule,
            Available
        };

        // The pattern drops both null and hidden blocks, and the sort uses BlockType, not the
        // array order, so the display order follows the enum.
        Blocks.ReplaceRange(items.Where(x => x is { IsVisible: true }).OrderBy(x => x!.BlockType));

        var wideBlocks = new PalletOverviewBlockViewModel?[]
        {
            PromisedTo,
            PalletItems,
        };

        // When both wide blocks are visible, PromisedTo wins, because only the first match is
        // kept.
        WideBlock = wideBlocks.FirstOrDefault(x => x is { IsVisible: true });
    }

    /// <summary>
    /// Resets all result state; setting HasResult to false turns the details command off again.
    /// </summary>
    private void Clear()
    {
        _palletId = null;
        _items = null;

        Header = null;
        Inventory = null;
        Received = null;
        Customer = null;
        Production = null;
        Purchase = null;
        ShipTo = null;
        Schedule = null;
        Available = null;
        PromisedTo = null;
        PalletItems = null;

        Blocks.Clear();

        WideBlock = null;
        HasResult = false;
    }
}
