/*
 * Turns messenger events into navigation. Register binds each event type to a handler. Some
 * handlers open a transaction through the transaction helper, passing a business object type and
 * id. The others write their input into the shared ViewParams under a string key, then ask the
 * NavigationExplorer to show a view. Handlers run only after Initialize registers them, and
 * Dispose unregisters this listener.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using System.Collections.Generic;
using OMS.Domain.Navigation.Customer;
using OMS.Domain.Navigation.Vendor;
using OMS.Quoting.Models.QuoteRequest;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation.Messages;

namespace OMS.Navigation.Listener.Navigation
{
    public class NavigationListener : INavigationListener
    {
        private readonly Messenger _messenger;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ViewParams _viewParams;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public NavigationListener(
            Messenger messenger,
            NavigationExplorer navigationExplorer,
            ViewParams viewParams,
            ITransactionNavigationHelper transactionNavigationHelper)
        {
            _navigationExplorer = navigationExplorer;
            _messenger = messenger;
            _viewParams = viewParams;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public void Initialize()
        {
            Register();
        }

        public void Dispose()
        {
            _messenger.Unregister(this);
        }

        /// <summary>
        /// Being virtual, a subclass override that skips calling base loses every binding below.
        /// Each call passes this as owner, the same object Dispose hands to Unregister.
        /// </summary>
        protected virtual void Register()
        {
            _messenger.Register<FilterPoMessage>(EventMessageTypes.OpenPoList, OpenPurchaseOrderList, this);
            // Payload types differ per event: purchase order edit takes a long, while sales order
            // and ship order take a long?, so a sender must publish the matching type.
            _messenger.Register<long>(EventMessageTypes.OpenPoEdit, OpenPoEdit, this);
            _messenger.Register<long?>(EventMessageTypes.OpenSoEdit, OpenSoEdit, this);
            _messenger.Register<IList<long>>(EventMessageTypes.OpenPoRequestsList, OpenPoRequestsList, this);
            _messenger.Register<QuoteRequestModel>(EventMessageTypes.SendEmailFromQuoting, SendEmailFromQuoting, this);
            _messenger.Register<ShowVendorModel>(EventMessageTypes.OpenVendor, OpenVendor, this);
            _messenger.Register<ShowCustomerModel>(EventMessageTypes.OpenCustomer, OpenCustomer, this);
            _messenger.Register<long?>(EventMessageTypes.OpenShipOrder, OpenShipOrder, this);
        }

        private void OpenShipOrder(long? id)
        {
           _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, id);
        }

        private void OpenPoEdit(long id)
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, id);
        }

        private void OpenPurchaseOrderList(FilterPoMessage filter)
        {
            // The filter is stored under "InputParameter" before the list view is shown, so the
            // value is in place when ShowPurchaseOrders runs.
            _viewParams["InputParameter"] = filter;
            _navigationExplorer.ShowPurchaseOrders();
        }

        private void OpenSoEdit(long? id)
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, id);
        }

        private void OpenPoRequestsList(IList<long> ids)
        {
            _navigationExplorer.ShowPurchaseOrders();
        }

        private void SendEmailFromQuoting(QuoteRequestModel quoteRequest)
        {
            // A null quote request returns without building a model or opening the dialog.
            if (quoteRequest == null)
            {
                return;
            }

            // The quote request becomes the template order of a print-preview-save email for the
            // rate quote page.
            var model = new SendEmailModel()
            {
                EmailTemplateActionType = EmailTemplateActionType.PrintPreviewSave,
                PageType = PageType.RateQuote,
                TemplateOrder = quoteRequest
            };

            _viewParams["SendEmailModel"] = model;
            _navigationExplorer.ShowSendEmailDialog();
        }

        private void OpenVendor(ShowVendorModel model)
        {
            _viewParams["InputModel"] = model;
            _navigationExplorer.ShowVendorEdit();
        }
        
        private void OpenCustomer(ShowCustomerModel model)
        {
            // ViewParams is shared, so "Id" is cleared first. Otherwise a value left there by an
            // earlier navigation would remain alongside the new input model.
            _viewParams["Id"] = null;
            _viewParams["InputModel"] = model;
            _navigationExplorer.ShowManageCustomerEdit();
        }
    }
}
