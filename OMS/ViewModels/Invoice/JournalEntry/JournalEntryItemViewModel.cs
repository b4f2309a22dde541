/*
 * Wraps one journal entry line for display, exposing its account, amount, debit or credit side and
 * entry type as read-only values. The parent is held only weakly.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.JournalEntry;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Models.Shared.ChartOfAccount; 
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.JournalEntry;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.JournalEntry
{
    public class JournalEntryItemViewModel : EditViewModel<JournalEntryItemDto>
    {
        private ChartOfAccountShortInfoDto _chartOfAccount;
        private WeakReferenceEx<IJournalEntryParentViewModel> _parentViewModel;

        public JournalEntryItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// A weak reference, so an item does not keep its parent journal entry view model alive.
        /// The getter returns null once that parent is collected or if none was set.
        /// </summary>
        public IJournalEntryParentViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IJournalEntryParentViewModel>(value);
        }

        /// <summary>
        /// Comes from the backing field when it is set, otherwise from Model.ChartOfAccount.
        /// </summary>
        public ChartOfAccountShortInfoDto ChartOfAccount => _chartOfAccount ?? Model.ChartOfAccount;

        /// <summary>
        /// Read straight from Model on each access, so Model must be set before any of these
        /// properties is read.
        /// </summary>
        public decimal? Amount => Model.Amount;

        public TransactionType TransactionType => Model.TransactionType;

        public JournalEntryType Type => Model.Type;
    }
}
