using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.QuickBooks;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dashboard.Quickbooks;

public class InventoryAdjustmentJournalDialogViewModel : EditViewModel
{
    #region Fields

    private readonly SyncerProcessesService _syncerProcessesService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private string? _adjustmentDate;
    private string _journalNumber;
    private DateTime? _journalDate;
    private SyncStatus _syncStatus;
    private string? _qbId;
    private IList<InventoryAdjustmentJournalLineDto> _lines;
    private bool _isDataLoading;
    private CancellationTokenSource? _cts;

    private decimal _totalDebit;
    private decimal _totalCredit;
    private decimal _totalIncrease;
    private decimal _totalDecrease;

    #endregion



    #region Ctor

    public InventoryAdjustmentJournalDialogViewModel(
        IValidationManager? validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        SyncerProcessesService syncerProcessesService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _syncerProcessesService = syncerProcessesService;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion



    #region Bindables

    public DelegateCommand OpenAdjustmentCommand =>
        GetCommand<DelegateCommand, InventoryAdjustmentJournalLineDto>(
            () => OpenAdjustmentCommand,
            OpenAdjustment);

    #endregion

    /// <summary>
    /// Journal number of the loaded line rows, or one derived from the adjustment date
    /// (e.g. <c>Adj-050126</c>) when no rows were returned.
    /// </summary>
    public string? JournalNumber
    {
        get => _journalNumber;
        private set
        {
            _journalNumber = value;
            RaisePropertyChanged(() => JournalNumber);
        }
    }

    /// <summary>
    /// Journal date of the loaded line rows, or the parsed adjustment date when no rows were returned.
    /// </summary>
    public DateTime? JournalDate
    {
        get => _journalDate;
        private set
        {
            _journalDate = value;
            RaisePropertyChanged(() => JournalDate);
        }
    }

    /// <summary>
    /// Sync state of the journal.
    /// </summary>
    public SyncStatus SyncStatus
    {
        get => _syncStatus;
        private set
        {
            _syncStatus = value;
            RaisePropertyChanged(() => SyncStatus);
        }
    }

    /// <summary>
    /// The QB <c>JournalEntry.Id</c> taken from the loaded line rows. Empty / null
    /// when the journal hasn't been created.
    /// </summary>
    public string? QBId
    {
        get => _qbId;
        private set
        {
            _qbId = value;
            RaisePropertyChanged(() => QBId);
        }
    }

    /// <summary>
    /// The denormalized DR/CR line rows for the journal. Populated from
    /// <c>SyncerProcessesService.LoadInventoryAdjustmentJournalLines</c> when the dialog opens.
    /// Null while loading or when the date param wasn't supplied.
    /// </summary>
    public IList<InventoryAdjustmentJournalLineDto> Lines
    {
        get => _lines;
        private set
        {
            _lines = value;
            RaisePropertyChanged(() => Lines);
        }
    }

    /// <summary>
    /// True while the line rows are being fetched.
    /// </summary>
    public bool IsDataLoading
    {
        get => _isDataLoading;
        private set
        {
            _isDataLoading = value;
            RaisePropertyChanged(() => IsDataLoading);
        }
    }

    /// <summary>
    /// Sum of all <see cref="InventoryAdjustmentJournalLineDto.Debit"/> values across <see cref="Lines"/>.
    /// </summary>
    public decimal TotalDebit => _totalDebit;

    /// <summary>
    /// Sum of all <see cref="InventoryAdjustmentJournalLineDto.Credit"/> values across <see cref="Lines"/>.
    /// Should match <see cref="TotalDebit"/> for a balanced journal.
    /// </summary>
    public decimal TotalCredit => _totalCredit;

    /// <summary>
    /// True when <c>|TotalDebit - TotalCredit|</c> is less than 0.01 (rounding tolerance).
    /// </summary>
    public bool IsBalanced => Math.Abs(_totalDebit - _totalCredit) < 0.01m;

    /// <summary>
    /// Movement summed over the adjustments whose quantity times cost is positive — the gross gain on inventory.
    /// </summary>
    public decimal TotalIncrease => _totalIncrease;

    /// <summary>
    /// Movement summed over the adjustments whose quantity times cost is negative — the gross loss on inventory.
    /// </summary>
    public decimal TotalDecrease => _totalDecrease;

    /// <summary>
    /// Difference between <see cref="TotalIncrease"/> and <see cref="TotalDecrease"/>.
    /// </summary>
    public decimal NetChange => _totalIncrease - _totalDecrease;

    #region Operations

    private void OpenAdjustment(InventoryAdjustmentJournalLineDto? line)
    {
        // An id of 0 means the row has no adjustment to open, so the command does nothing.
        if (line == null || line.InventoryAdjustmentId == 0)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(
            BusinessObjectType.InventoryAdjustment,
            line.InventoryAdjustmentId);
    }

    #endregion

    #region Protected

    protected override void InitViewParamsInternal()
    {
        // The date is taken only when it was supplied. Without it, InitializeInternal skips
        // loading and the dialog stays empty.
        if (ViewParams.HasValue<string>("InputParameter"))
        {
            _adjustmentDate = ViewParams.Get<string>("InputParameter");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        if (string.IsNullOrEmpty(_adjustmentDate))
        {
            return true;
        }

        // The source is created before loading so DestroyInternal can cancel a fetch that is still
        // running when the dialog closes.
        _cts = new();
        await LoadLines();

        return true;
    }

    #endregion

    #region Operations

    private async Task LoadLines()
    {
        try
        {
            IsDataLoading = true;
            // Falls back to a token that never cancels when no source exists.
            CancellationToken token = _cts?.Token ?? CancellationToken.None;
            var result = await _syncerProcessesService.LoadInventoryAdjustmentJournalLines(_adjustmentDate!, token);
            Lines = result ?? new List<InventoryAdjustmentJournalLineDto>();

            var first = _lines.FirstOrDefault();
            if (first != null)
            {
                // Every row of one journal carries the same header values, so the first row
                // supplies the number, date, id and status.
                JournalNumber = first.JournalNumber;
                JournalDate = first.JournalDate;
                QBId = first.QBId;
                SyncStatus = ComputeSyncStatus(first);
            }
            else
            {
                // With no rows, a number is built from the requested date in month, day and
                // two-digit-year form. If the date can't be parsed, the raw parameter text is used
                // as is.
                JournalNumber = DateTime.TryParse(_adjustmentDate, out var parsedDate)
                    ? $"Adj-{parsedDate:MMddyy}"
                    : $"Adj-{_adjustmentDate}";
                JournalDate = DateTime.TryParse(_adjustmentDate, out var parsed) ? parsed : null;
                // When no journal rows exist, nothing has been posted yet, so the status is
                // reported as unsynced.
                SyncStatus = SyncStatus.Unsynced;
            }

            // Debit and credit totals sum only rows that have a value, so rows with a null amount
            // count as zero, and an empty journal gives 0 and 0, which reads as balanced.
            _totalDebit = _lines.Where(l => l.Debit.HasValue).Sum(l => l.Debit!.Value);
            _totalCredit = _lines.Where(l => l.Credit.HasValue).Sum(l => l.Credit!.Value);
            _totalIncrease = 0m;
            _totalDecrease = 0m;
            // Each adjustment is counted once, using its first row, because one adjustment spans a
            // debit row and a credit row and summing both would double the movement.
            foreach (var group in _lines.GroupBy(l => l.InventoryAdjustmentId))
            {
                var groupFirst = group.First();
                // The movement is that row's debit, or its credit when there is no debit, or zero.
                // Only the sign of quantity times cost decides whether it is a gain or a loss.
                decimal movement = groupFirst.Debit ?? groupFirst.Credit ?? 0m;
                // For example, quantity -2 at cost 5 gives a delta of -10, so the row's amount of
                // 10 goes into TotalDecrease. A delta of exactly zero, including a missing
                // quantity or cost, is counted in neither total.
                decimal delta = (groupFirst.Quantity ?? 0m) * (groupFirst.Cost ?? 0m);
                if (delta > 0m) _totalIncrease += movement;
                else if (delta < 0m) _totalDecrease += movement;
            }

            // The totals are plain fields behind read-only properties, so the bindings only see
            // new values through these explicit notifications.
            RaisePropertyChanged(() => TotalDebit);
            RaisePropertyChanged(() => TotalCredit);
            RaisePropertyChanged(() => IsBalanced);
            RaisePropertyChanged(() => TotalIncrease);
            RaisePropertyChanged(() => TotalDecrease);
            RaisePropertyChanged(() => NetChange);

        }
        catch (Exception)
        {
            // On any failure, including cancellation, the grid is emptied, but the totals, number,
            // date and status keep their earlier values and are not re-raised.
            Lines = new List<InventoryAdjustmentJournalLineDto>();
        }
        finally
        {
            IsDataLoading = false;
        }
    }

    private static SyncStatus ComputeSyncStatus(InventoryAdjustmentJournalLineDto line)
    {
        // The orphan flag is checked before the id, so an orphaned row reports Failed even when it
        // has a QB id.
        if (line.IsOrphan == true)
        {
            return SyncStatus.Failed;
        }
        if (string.IsNullOrEmpty(line.QBId))
        {
            return SyncStatus.Unsynced;
        }
        return SyncStatus.Synced;
    }

    #endregion

    #region Destroy

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = null;
    }

    #endregion
}
