/*
 * Loads payment journal entries for a set of ids into a detail panel. InitData casts its parameter
 * to a list of ids and asks PaymentService for the matching journals, scoped to the first business
 * object document id found in ViewParams. Each returned entry is wrapped in a container-resolved
 * PaymentJournalEntryViewModel. ClearDataInternal drops the collection again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Remote.Services.Payment;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Payments.JournalEntry;

namespace OMS.ViewModels.Invoice.DetailedPanels
{
    public class InvoiceBulkPaymentDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region Ctor

        private readonly PaymentService _paymentService;

        public InvoiceBulkPaymentDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            PaymentService paymentService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _paymentService = paymentService;
        }

        #endregion

        #region Properties

        private ObservableRangeCollection<PaymentJournalEntryViewModel> _journals;

        public ObservableRangeCollection<PaymentJournalEntryViewModel> Journals { get => _journals; set { _journals = value; RaisePropertyChanged(() => Journals); } }

        #endregion

        #region Methods

        protected override async Task InitData(object param)
        {
            // The parameter must be an IList<long>; any other non-null type makes this cast throw.
            var ids = (IList<long>)param;
            
            var journalEntries = await _paymentService.Journals(new QueryParameters<PaymentPromptParameters>
            {
                BusinessObjectDocumentId = ((List<long?>)ViewParams["BusinessObjectDocumentId"])?.FirstOrDefault(),
                Parameters = new PaymentPromptParameters
                {
                    Ids = ids
                }
            });

            // A null service result sets Journals to null rather than to an empty collection.
            Journals = journalEntries?.Select(x =>
            {
                var journalEntryViewModel = DependencyLocatorBase.Resolve<PaymentJournalEntryViewModel>();
                journalEntryViewModel.Model = x;

                return journalEntryViewModel;
            }).ToObservableRangeCollection();
            
        }

        protected override void ClearDataInternal()
        {
            Journals = null;
        }
        #endregion
    }
}
