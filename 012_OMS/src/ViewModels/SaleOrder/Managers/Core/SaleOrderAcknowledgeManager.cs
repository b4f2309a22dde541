using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Helpers.Report;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.View.Core.UserControls.Base;
using OMS.Domain.Models.Payment;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder.Managers.Core
{
    public class SaleOrderAcknowledgeManager : BaseViewModelManager<SaleOrderViewModel>
    {
        private readonly SaleOrderUtilsManager _saleOrderUtilsManager;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly SaleOrderService _saleOrderService;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly PaymentsPrintService _paymentsPrintService;

        private readonly Messenger _messenger;

        public SaleOrderAcknowledgeManager(SaleOrderUtilsManager saleOrderUtilsManager, NavigationExplorer navigationExplorer, 
            SaleOrderService saleOrderService, Messenger messenger, 
            PaymentsPrintService paymentsPrintService, SaleOrderPrintService saleOrderPrintService)
        {
            _saleOrderUtilsManager = saleOrderUtilsManager;

            _navigationExplorer = navigationExplorer;
            _saleOrderService = saleOrderService;

            _messenger = messenger;

            _paymentsPrintService = paymentsPrintService;
            _saleOrderPrintService = saleOrderPrintService;
        }

        public void Initialize(SaleOrderViewModel viewModel)
        {
            SetViewModel(viewModel);

            _saleOrderUtilsManager.Initialize(viewModel);
        }

        public async Task<bool> SaveCustomerAcknowledge(BaseChildControl window)
        {
            SaleOrderViewModel viewModel = GetViewModel();

            // The busy indicator is cleared in finally so it never stays on after an exception.
            viewModel.Wait(true);

            try
            {
             
                // The email is forced and its save result is ignored here; the save that follows
                // decides the returned value and whether the window closes.
                await SendEmail(true, true);
             
                return await SaveCustomerAcknowledgeInternal(window);
            }
            finally
            {
                viewModel.Wait(false);
            }
        }

        public async Task<bool> SaveCustomerAcknowledgeInternal(BaseChildControl window, bool doNotCloseWindow = false)
        {
            SaleOrderViewModel viewModel = GetViewModel();
       
            bool result = await _saleOrderUtilsManager.SaveAsync();

            // With doNotCloseWindow the save result is returned and the window stays open, which
            // lets SendEmail save without leaving the screen.
            if (!result || doNotCloseWindow)
            {
                return result;
            }

            viewModel.CloseChildWindows(window);
            window?.OnBackBtnClick();

            return result;
        }
        
        public async Task<bool> SendEmail(bool force = false, bool needToSave = true)
        {
            // Unless forced, the email is sent only while this sale order is the active view.
            if (!force && _navigationExplorer.ActiveViewModel is not SaleOrderViewModel)
            {
                return false;
            }

            SaleOrderViewModel viewModel = GetViewModel();

            // The email goes only to customers that have email recipients and SelfIpp set;
            // otherwise nothing is saved, printed or noted.
            if (viewModel.SelectedCustomer?.EmailRecipients == null
                || !viewModel.SelectedCustomer.SelfIpp)
            {
                return false;
            }

            // When saving, the window is kept open and the email is skipped if the save fails.
            if (needToSave && !await SaveCustomerAcknowledgeInternal(default, true))
            {
                return false;
            }

            string[] urls;

            // The payment printer needs both a receive-payment record and a payment, so missing
            // ones are created before printing.
            if (viewModel.Model.ReceivePayment is null)
            {
                //new mode

                viewModel.Model.ReceivePayment = new ReceivePaymentModel
                {
                    Date = viewModel.Model.Date
                };

                viewModel.Model.IsDefaultPayments = true;
            }
            else if (viewModel.Model.ReceivePayment.Payment == null)
            {
                viewModel.Model.ReceivePayment.Payment = new PaymentModel();
            }

            // An existing saved payment is reloaded so the receipts reflect the stored date,
            // cards, checks, charges and cash amounts rather than whatever the order currently
            // holds in memory.
            if (viewModel.Model.ReceivePayment.Id is > 0)
            {
                //from server

                ReceivePaymentModel receivePayment = await new ReceivePaymentViewModel()
                    .Initialize(new ReceivePaymentModel().Set(x => x.Id = viewModel.Model.ReceivePayment.Id), false)
                    .AfterLoadTask;

                viewModel.Model.ReceivePayment.Date = receivePayment.Date;
                viewModel.Model.ReceivePayment.Payment.CreditCards = receivePayment.Payment.CreditCards;
                viewModel.Model.ReceivePayment.Payment.Checks = receivePayment.Payment.Checks;
                viewModel.Model.ReceivePayment.Payment.CustomerFinanceCharge = receivePayment.Payment.CustomerFinanceCharge;
                viewModel.Model.ReceivePayment.Payment.CustomerPayment = receivePayment.Payment.CustomerPayment;
                viewModel.Model.ReceivePayment.Payment.CashAmount = receivePayment.Payment.CashAmount;
            }

            urls = await _paymentsPrintService.SaveReceivePaymentsToCustomerDocumentsAsync(
                viewModel.Model.ReceivePayment.Payment,
                viewModel.Model.ReceivePayment)
                .ToArrayAsync();

            string[] defaultUrls;

            if (viewModel.Model.IsDefaultPayments)
            {
                //new or default mode
                defaultUrls = await _paymentsPrintService.SaveDefaultPaymentsToCustomerDocumentsAsync(
                viewModel.SelectedCustomer,
                viewModel.Model.Date)
                .ToArrayAsync();
            }
            else
            {
                defaultUrls = [];
            }

            string poUrls =
                await _saleOrderPrintService.SavePoListToCustomerDocumentsAsync(
                    viewModel.SelectedCustomer,
                    viewModel.OrderItems)
                .WhereNotEmpty()
                .FirstOrDefaultAsync();

            string selectionPressingUrl =
                await _saleOrderPrintService.SaveSellingPressingListToCustomerDocumentsAsync(
                    viewModel.SelectedCustomer.Id,
                    viewModel.OrderItems)
                .WhereNotEmpty()
                .FirstOrDefaultAsync();

            // The sale order document is saved with every other receipt and list URL attached, so
            // those must all be produced first. poUrls and selectionPressingUrl are the first
            // non-empty result of each and can be null when nothing was produced.
            string url = await _saleOrderPrintService.SaveSaleOrderToCustomerDocumentsAsync(
                viewModel.Model, [.. urls, .. defaultUrls, poUrls, selectionPressingUrl]);

            string notes = string.Format(Message.NameSent,
                string.Format(Locale.CustomerCommunicationSaleOrderAcknowledge, viewModel.Model.ShortReferenceNo));
            // The document id links the note to the saved sale order document.
            int documentId = CommonUtils.GetCustomerDocumentIdFromUrl(url);

            CustomerMailModel customerMail = new CustomerMailModel
            {
                ToAddress = viewModel.SelectedCustomer.EmailRecipients,
                Subject = $"Acknowledgement {viewModel.Model.ShortReferenceNo}",
                Source = Models.Enums.EmailSource.SaleOrderAcknowledge,
                SourceId = (int)viewModel.Id,
                OmsDocument = true,
                Attachments = [url],
                Message = this.CreateCustomerMailBody(viewModel.Model)
            };

            // The mail is recorded through the note view model, and it is persisted only by
            // SaveAll.
            viewModel.NoteViewModel.AddCustomerMail(notes, documentId, customerMail);

            await viewModel.NoteViewModel.SaveAll();

            return true;
        }

        public async Task CheckIsRequiredAcknowledgement(SaleOrderItemViewModel item)
        {
            SaleOrderViewModel viewModel = GetViewModel();

            // The flag is only ever set here, never cleared, so the check is skipped once it is
            // set or when the order is read-only.
            if (viewModel.IsView || viewModel.RequireCustomerAcknowledgment)
            {
                return;
            }

            // With no item, every distinct selected item is checked together with the customer;
            // with a single item, only that item is checked and the customer id is passed as null.
            // The single-item branch assumes the selected item's Id has a value.
            List<long> itemIds = item?.SelectedItemShortModel == null
                ? viewModel.OrderItems.Where(x => x.SelectedItemShortModel?.Id.HasValue == true).Select(x => x.SelectedItemShortModel.Id.Value).Distinct().ToList()
                : [ item.SelectedItemShortModel.Id.Value ];

            // The flag is re-read after the await because another check may have set it meanwhile.
            if (await _saleOrderService.IsRequiredAcknowledgement(item?.SelectedItemShortModel == null ? viewModel.SelectedCustomer?.Id : null, itemIds) && !viewModel.RequireCustomerAcknowledgment)
            {
                viewModel.RequireCustomerAcknowledgment = true;
            }
        }

        /// <summary>
        /// This is async void, so exceptions are not returned to the caller, and callers cannot
        /// wait for the flag to be updated.
        /// </summary>
        public async void CheckIsRequiredAcknowledgement(IList<SaleOrderItemViewModel> items)
        {
            SaleOrderViewModel viewModel = GetViewModel();

            if (viewModel.IsView || viewModel.RequireCustomerAcknowledgment || items?.Any() != true)
            {
                return;
            }

            List<long> itemIds = items
                .Where(x => x.SelectedItemShortModel?.Id.HasValue == true)
                .Select(x => x.SelectedItemShortModel.Id.Value)
                .Distinct()
                .ToList();

            // Only item ids are checked here, never the customer.
            if (await _saleOrderService.IsRequiredAcknowledgement(itemIds: itemIds) && !viewModel.RequireCustomerAcknowledgment)
            {
                viewModel.RequireCustomerAcknowledgment = true;
            }
        }
    }
}
