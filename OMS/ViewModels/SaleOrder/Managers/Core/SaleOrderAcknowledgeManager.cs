/*
 * Handles the customer-acknowledgement step of a sale order view model. It decides whether the
 * order needs the customer's acknowledgement, e-mails the order report, and saves the order and
 * closes its window. Initialize binds the view model that the other methods read through
 * GetViewModel and passes it to the utils manager, so it is expected to run first.
 * SaveCustomerAcknowledge forces the e-mail, which saves without closing, then saves again and
 * closes the window on success. The two CheckIsRequiredAcknowledgement overloads ask the order
 * service whether the customer or items need acknowledgement, and they only ever turn the flag on.
 */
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

        /// <summary>
        /// Shows the busy state for the whole sequence and clears it in finally, even if the e-mail
        /// or the save throws. The e-mail is forced whatever RequireCustomerAcknowledgment says.
        /// Its result is not checked, so the closing save below runs whether or not the e-mail went
        /// out.
        /// </summary>
        public async Task<bool> SaveCustomerAcknowledge(BaseChildControl window)
        {
            SaleOrderViewModel viewModel = GetViewModel();

            viewModel.Wait(true);

            try
            {
             
                await SendEmail(true, true);
             
                return await SaveCustomerAcknowledgeInternal(window);
            }
            finally
            {
                viewModel.Wait(false);
            }
        }

        /// <summary>
        /// Returns the save result. The window is closed with the success parameter only when the
        /// save succeeds and doNotCloseWindow is false. SendEmail passes a default window with
        /// doNotCloseWindow set to true, so no close is attempted on that path.
        /// </summary>
        public async Task<bool> SaveCustomerAcknowledgeInternal(BaseChildControl window, bool doNotCloseWindow = false)
        {
            SaleOrderViewModel viewModel = GetViewModel();
       
            bool result = await viewModel.SaveAsync();

            if (!result || doNotCloseWindow)
            {
                return result;
            }

            _navigationExplorer.CloseWindow(window, _saleOrderUtilsManager.GetSuccessCloseParam());

            return result;
        }
        
        /// <summary>
        /// E-mails the order report to the customer for acknowledgement. Unless forced, it is
        /// sent only while the order asks for the customer's acknowledgement; with needToSave the
        /// order is saved first (the window stays open) and nothing is sent when the save fails.
        /// </summary>
        public async Task<bool> SendEmail(bool force = false, bool needToSave = true)
        {
            SaleOrderViewModel viewModel = GetViewModel();

            if (!force && !viewModel.RequireCustomerAcknowledgment)
            {
                return false;
            }

            if (needToSave && !await SaveCustomerAcknowledgeInternal(default, true))
            {
                return false;
            }

            return await viewModel.EmailReport(false, false);
        }

        /// <summary>
        /// Does nothing for view-only orders or when the flag is already set. With no item, or an
        /// item that has no selected model, it checks the distinct ids of all order items together
        /// with the selected customer. Otherwise it checks only that item's id and sends no
        /// customer.
        /// </summary>
        public async Task CheckIsRequiredAcknowledgement(SaleOrderItemViewModel item)
        {
            SaleOrderViewModel viewModel = GetViewModel();

            if (viewModel.IsView || viewModel.RequireCustomerAcknowledgment)
            {
                return;
            }

            List<long> itemIds = item?.SelectedItemShortModel == null
                ? viewModel.OrderItems.Where(x => x.SelectedItemShortModel?.Id.HasValue == true).Select(x => x.SelectedItemShortModel.Id.Value).Distinct().ToList()
                : [ item.SelectedItemShortModel.Id.Value ];

            // The flag is checked again after the await because it may have been set in the
            // meantime. A true answer from the service only ever raises the flag and never clears
            // it.
            if (await _saleOrderService.IsRequiredAcknowledgement(item?.SelectedItemShortModel == null ? viewModel.SelectedCustomer?.Id : null, itemIds) && !viewModel.RequireCustomerAcknowledgment)
            {
                viewModel.RequireCustomerAcknowledgment = true;
            }
        }

        /// <summary>
        /// Batch form for several items. It returns early on a null or empty list, skips items with
        /// no selected id, and never sends the customer id. As an async void method it cannot be
        /// awaited, so the flag may be set after the call has returned.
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

            if (await _saleOrderService.IsRequiredAcknowledgement(null, itemIds) && !viewModel.RequireCustomerAcknowledgment)
            {
                viewModel.RequireCustomerAcknowledgment = true;
            }
        }
    }
}
