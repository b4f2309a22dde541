/*
 * Shows a journal entry's sync status, last sync date, date and items as read-only properties for
 * binding.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.QuickBooks.Journal;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Payments.JournalEntry;

public class PaymentJournalEntryViewModel: EditViewModel<JournalEntryModel>
{
    /// <summary>
    /// Each getter reads through the current Model on every access. No change notification is
    /// raised here, so the view refreshes these values only when the whole view model is re-read.
    /// </summary>
    public EntitySyncStatus SyncStatus => Model.SyncStatus;
    public DateTime? LastSyncDate => Model.LastSyncDate;
    public DateTime? Date => Model.Date;
    public virtual IList<JournalEntryItemModel> Items => Model.Items;

    public PaymentJournalEntryViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
}
