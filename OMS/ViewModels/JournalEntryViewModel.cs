/*
 * Loads, deletes and follows the links of one journal entry in an edit view.
 * InitViewParamsInternal copies the optional "Id" view parameter into _id, and InitializeInternal
 * uses it to fetch the entry from JournalEntryService into Model. A successful delete closes the
 * hosting child window with a positive result. Linked transactions open a receive-payment
 * transaction for customer entries, and the bill bulk-payment view for any other party type.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.JournalEntry;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels
{
    public class JournalEntryViewModel : EditViewModel<JournalEntryInfoDto>
    {
        private readonly JournalEntryService _journalEntryService;
        private readonly MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Stays null when the view is opened without an "Id" parameter, and then no entry is
        /// fetched.
        /// </summary>
        private long? _id;

        public JournalEntryViewModel(IValidationManager validationManager,
            ViewParams viewParams, 
            NavigationManager navigationManager,
            Messenger messenger, 
            JournalEntryService journalEntryService,
            MessageDialog messageDialog, 
            ITransactionNavigationHelper transactionNavigationHelper,
            NavigationExplorer navigationExplorer) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _journalEntryService = journalEntryService;
            _messageDialog = messageDialog;
            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// The command hands the hosting BaseChildControl to Delete so that window can be closed
        /// after a successful delete.
        /// </summary>
        public DelegateCommand DeleteCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => DeleteCommand, Delete);

        public DelegateCommand EditLinkedTransactionsCommand =>
            GetCommand(() => EditLinkedTransactionsCommand, EditLinkedTransactions, CanEditLinkedTransactions);

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            // The fetch depends on _id, so InitViewParamsInternal must have stored it by this
            // point; otherwise Model keeps whatever the base initialization produced.
            if (_id.HasValue)
            {
                Model = await _journalEntryService.Get(_id.Value);
            }

            return result;
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long>("Id"))
            {
                _id = ViewParams.Get<long>("Id");
            }
        }

        /// <summary>
        /// Any answer other than Yes leaves the entry and window untouched, and a false result from
        /// the service also keeps the window open.
        /// </summary>
        private async void Delete(BaseChildControl window)
        {
            if (MessageBox.Show(OMS.Resources.Dictionary._mDeleteJournalEntry, OMS.Resources.Dictionary._mConfirming,
                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            if (await _journalEntryService.Delete(Model.Id.Value))
            {
                // Result = true lets the code that opened the window tell a deletion apart from a
                // plain close.
                NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter() { Result = true });
            }
        }

        private void EditLinkedTransactions()
        {
            if (Model.CustomerType == CustomerType.Customer)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, Model.ReceivePaymentId);
            }
            else
            {
                // The bulk-payment view reads this from the shared view parameters, so it is
                // written before the view is shown; the entry itself is passed as a JournalEntry
                // payment.
                ViewParams["InputParameter"] = new BillBulkPaymentInputModel
                {
                    VendorId = Model.CustomerId,
                    PaymentType = BusinessObjectType.JournalEntry,
                    PaymentId = Model.Id
                };
                _navigationExplorer.ShowBillBulkPayments();
            }
        }

        private bool CanEditLinkedTransactions()
        {
            // A linked receive payment enables the command for any party type. For example, a
            // vendor entry with Amount -50 and no receive payment is enabled and leads to bulk
            // payments. A customer entry with Amount -50 and no receive payment is disabled.
            if (Model.ReceivePaymentId.HasValue)
            {
                return true;
            }

            if (Model.CustomerType == CustomerType.Vendor && Model.Amount < 0)
            {
                return true;
            }

            return false;
        }
    }
}
