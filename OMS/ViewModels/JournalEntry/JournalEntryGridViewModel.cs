/*
 * Holds a titled, customer-named list of journal entry item view models together with sync status
 * fields and an id exposed through IIdModel. It keeps no model of its own; its owner sets Title,
 * CustomerName and JournalEntryItems, and each setter raises a change notification.
 */
using System;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.JournalEntry;
using MireDex.Client.Utils;

namespace OMS.ViewModels.JournalEntry;

public class JournalEntryGridViewModel : EditViewModel, ISyncEntityViewModel, IIdModel
{
    private ObservableRangeCollection<JournalEntryItemViewModel> _journalEntryItems;
    /// <summary>
    /// Starts as JournalEntry; nothing here changes it.
    /// </summary>
    private BusinessObjectType _businessObjectType = BusinessObjectType.JournalEntry;

    private string _title;
    private string _customerName;

    /// <summary>
    /// Sync state required by ISyncEntityViewModel; here it is stored and announced only, never
    /// computed.
    /// </summary>
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;
    
    public JournalEntryGridViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public BusinessObjectType BusinessObjectType
    {
        get => _businessObjectType;
        set
        {
            _businessObjectType = value;
            RaisePropertyChanged(() => BusinessObjectType);
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            _title = value;
            RaisePropertyChanged(() => Title);
        }
    }

    public string CustomerName
    {
        get => _customerName;
        set
        {
            _customerName = value;
            RaisePropertyChanged(() => CustomerName);
        }
    }

    public EntitySyncStatus SyncStatus
    {
        get => _syncStatus;
        set
        {
            _syncStatus = value;
            RaisePropertyChanged(() => SyncStatus);
        }
    }

    public DateTime? LastSyncDate
    {
        get => _lastSyncDate;
        set
        {
            _lastSyncDate = value;
            RaisePropertyChanged(() => LastSyncDate);
        }
    }

    public ObservableRangeCollection<JournalEntryItemViewModel> JournalEntryItems
    {
        get => _journalEntryItems;
        set
        {
            _journalEntryItems = value;
            RaisePropertyChanged(() => JournalEntryItems);
        }
    }

    /// <summary>
    /// A list assigned before initialization is kept; only a missing one is replaced by an empty
    /// list. The change is raised either way so bindings refresh.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        if (JournalEntryItems == null)
        {
            JournalEntryItems = new ObservableRangeCollection<JournalEntryItemViewModel>();
        }

        RaisePropertyChanged(() => JournalEntryItems);

        return true;
    }

    /// <summary>
    /// Explicit IIdModel implementation forwarding to the base Id, so callers holding the interface
    /// read and write the same value as the view model.
    /// </summary>
    long? IIdModel.Id
    {
        get => base.Id;
        set => base.Id = value;
    }
}
