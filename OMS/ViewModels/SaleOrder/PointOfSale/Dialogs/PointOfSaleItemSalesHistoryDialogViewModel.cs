/*
 * Shows an item's price history as a dialog within point of sale. InitViewParamsInternal reads a
 * VendorPriceHistoryPanelInputParams from ViewParams under "InputModel". InitializeInternal then
 * sets up and loads child lists: vendor price history for the item and unit of measure, sale
 * history for customers other than the given one, and sale history for that customer. Commands
 * open a bill, PO or vendor quote through the transaction navigation helper, or show list cost
 * history through the navigation explorer. Choosing an invoice opens nothing here: it closes the
 * owning dialog with a result model carrying the invoice id.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.ViewModels.Item.SubpanelViewModels;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleItemSalesHistoryDialogViewModel : EditViewModel, IItemSalesHistoryViewModel, IInvoiceDetailedPanelParent
    {
        /// <summary>
        /// Opens a bill, PO or vendor quote, given the business object type and an id.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Used by ShowInvoiceQuickView to find the dialog that hosts this view model.
        /// </summary>
        private readonly NavigationManager _navigationManager;
        /// <summary>
        /// Stays null unless InitViewParamsInternal finds an input model. InitializeInternal and
        /// OpenListCostHistory both read ItemId.Value from it, so ItemId must have a value.
        /// </summary>
        private VendorPriceHistoryPanelInputParams _param;
        private ItemHistoryTab _selectedTab;

        public PointOfSaleItemSalesHistoryDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper,
            NavigationExplorer navigationExplorer)
             : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;
            _navigationManager = navigationManager;

            // The two sale price lists share a type and differ only in the customer filters set in
            // InitializeInternal.
            ItemVendorPriceHistoryOtherVendorList = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryListViewModel>();
            ItemVendorPriceHistoryCurrentVendorList = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryListViewModel>();
            SalePriceHistoryOtherCustomerList = DependencyLocatorBase.DependencyContainer.Resolve<SalePriceHistoryListViewModel>();
            SalePriceHistoryCurrentCustomerList = DependencyLocatorBase.DependencyContainer.Resolve<SalePriceHistoryListViewModel>();
        }

        #region Commands

        // Open one of PO, Bill, Vendor Quote:
        public DelegateCommand OpenBillCommand =>
            GetCommand<DelegateCommand, long?>(() => OpenBillCommand, OpenBill);

        /// <summary>
        /// The long? type argument is the id that the view passes as the command parameter to the
        /// handler.
        /// </summary>
        public DelegateCommand OpenPoCommand =>
            GetCommand<DelegateCommand, long?>(() => OpenPoCommand, OpenPo);

        public DelegateCommand OpenVendorQuoteCommand =>
            GetCommand<DelegateCommand, long?>(() => OpenVendorQuoteCommand, OpenVendorQuote);

        /// <summary>
        /// Open list cost history.
        /// </summary>
        public DelegateCommand OpenListCostHistoryCommand =>
            GetCommand<DelegateCommand>(() => OpenListCostHistoryCommand, OpenListCostHistory);

        /// <summary>
        /// Close the current dialog.
        /// </summary>
        public DelegateCommand CancelDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        // Open Invoice
        public DelegateCommand OpenInvoiceCommand =>
            GetCommand<DelegateCommand, long?>(() => OpenInvoiceCommand, OpenInvoice);

        #endregion

        #region Invocation Methods

        /// <summary>
        /// Open Bill Quick View.
        /// </summary>
        private void OpenBill(long? billId)
        {
            // A null id does nothing, so a row without a linked bill opens nothing.
            if (!billId.HasValue)
                return;

            _transactionNavigationHelper.OpenTransaction(
                BusinessObjectType.Bill,
                billId.Value);
        }

        /// <summary>
        /// Open PO Quick View.
        /// </summary>
        private void OpenPo(long? poId)
        {
            if (!poId.HasValue)
                return;

            _transactionNavigationHelper.OpenTransaction(
                BusinessObjectType.PurchaseOrder,
                poId.Value);
        }

        /// <summary>
        /// Open Vendor Quote Quick View.
        /// </summary>
        private void OpenVendorQuote(long? vendorQuoteId)
        {
            if (!vendorQuoteId.HasValue)
                return;

            _transactionNavigationHelper.OpenTransaction(
                BusinessObjectType.VendorQuote,
                vendorQuoteId.Value);
        }

        /// <summary>
        /// Open list cost history.
        /// </summary>
        private void OpenListCostHistory()
        {
            // Writes into this dialog's own ViewParams under the same "InputModel" key that
            // InitViewParamsInternal reads, just before the list cost history view is shown. It
            // needs _param, so it only works after an input model was found.
            ViewParams["InputModel"] = new ItemListCostHistoryInputModel
            {
                ItemId = _param.ItemId.Value,
                UniOfMeasureId = _param.UnitOfMeasureId
            };
            _navigationExplorer.ShowListCostHistory();
        }

        /// <summary>
        /// Close the current dialog.
        /// </summary>
        private void CancelDialog(BaseDialogContent dialog)
        {
            // A null dialog is ignored. Otherwise the dialog closes with a null result, unlike the
            // invoice path, which returns a result model.
            dialog?.DialogContainer.SetResult(null);
        }

        /// <summary>
        /// Open Invoice Quick View.
        /// </summary>
        private void OpenInvoice(long? invoiceId)
        {
            // The bool result of ShowInvoiceQuickView is dropped here.
            ShowInvoiceQuickView(invoiceId);
        }

        /// <summary>
        /// Returns false and leaves the dialog open when no owner dialog is found or the id is
        /// null. Otherwise it closes the owner and returns true.
        /// </summary>
        public bool ShowInvoiceQuickView(long? invoiceId)
        {
            var ownerDialog = _navigationManager.FindOwnerDialogByViewModel(this);
            if (ownerDialog == null || !invoiceId.HasValue)
                return false;

            // For example, invoice id 42 closes the dialog with a result whose InvoiceId is 42,
            // and whoever opened the dialog acts on it.
            ownerDialog.DialogContainer.SetResult(
                new PointOfSaleItemSalesHistoryDialogResultModel { InvoiceId = invoiceId.Value });

            return true;
        }

        #endregion

        #region Properties

        public ItemHistoryTab SelectedTab
        {
            get => _selectedTab;
            // Raises a change notification so the bound view follows the selected tab.
            set { _selectedTab = value; RaisePropertyChanged(() => SelectedTab); }
        }

        /// <summary>
        /// toggle for comparing by current vendor
        /// </summary>
        public bool ShowByCurrentVendor { get; set; }

        /// <summary>
        /// Sale Price History List ViewModel
        /// </summary>
        public SalePriceHistoryListViewModel SalePriceHistoryOtherCustomerList { get; set; }

        /// <summary>
        /// Sale Price History List ViewModel
        /// </summary>
        public SalePriceHistoryListViewModel SalePriceHistoryCurrentCustomerList { get; set; }

        /// <summary>
        /// Item Price History List ViewModel
        /// </summary>
        public ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryCurrentVendorList { get; set; }

        /// <summary>
        /// Item Vendor Price History List ViewModel
        /// </summary> 
        public ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryOtherVendorList { get; set; }

        #endregion

        #region Initialize

        /// <summary>
        /// Parse input params.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            // Takes the value only when the key holds that type. Otherwise _param stays null and
            // InitializeInternal returns false.
            if (ViewParams.HasValue<VendorPriceHistoryPanelInputParams>("InputModel"))
            {
                _param = ViewParams.Get<VendorPriceHistoryPanelInputParams>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Base initialization runs before any child list is set up.
            await base.InitializeInternal();

            // With no input model there is nothing to filter by, so none of the lists is set up or
            // loaded.
            if (_param == null)
                return false;

            ItemVendorPriceHistoryOtherVendorList.ItemId = _param.ItemId.Value;
            ItemVendorPriceHistoryOtherVendorList.UnitOfMeasureId = _param.UnitOfMeasureId;
            // On each list, the filters and ParentViewModel are all set before its Initialize
            // call.
            ItemVendorPriceHistoryOtherVendorList.ParentViewModel = this;
            // The lists load one after another. Each is awaited, so the next does not start until
            // the previous one finishes.
            await ItemVendorPriceHistoryOtherVendorList.Initialize();

            SalePriceHistoryOtherCustomerList.ItemIds = new List<long> { _param.ItemId.Value };
            SalePriceHistoryOtherCustomerList.UnitOfMeasureId = _param.UnitOfMeasureId;
            // With CustomerId 7, this list is given ExcludeCustomerId 7 and the next one
            // CustomerId 7, so the item's sale history splits around that customer.
            SalePriceHistoryOtherCustomerList.ExcludeCustomerId = _param.CustomerId;
            SalePriceHistoryOtherCustomerList.ParentViewModel = this;
            await SalePriceHistoryOtherCustomerList.Initialize();

            SalePriceHistoryCurrentCustomerList.ItemIds = new List<long> { _param.ItemId.Value };
            SalePriceHistoryCurrentCustomerList.CustomerId = _param.CustomerId;
            SalePriceHistoryCurrentCustomerList.UnitOfMeasureId = _param.UnitOfMeasureId;
            SalePriceHistoryCurrentCustomerList.ParentViewModel = this;
            await SalePriceHistoryCurrentCustomerList.Initialize();

            return true;
        }

        #endregion
    }
}
