/*
 * Builds the price-level, sale-order deposit, escape-key and refund/credit-filling parts of the
 * invoice editor view model. Applying a price level records it as the active one and asks each
 * filled line to reprice itself. SavingPriceLevelAreNecessary then compares that active level with
 * the levels the invoice was stored with. Filling from a refund resolves the refund's credit,
 * fetches it, and sends its lines to the invoice service. The created items and the skipped inputs
 * are turned into rows, which the caller adds to OrderItems before validating customer, billing
 * address and store. HandleEscape closes at most one open panel per call, the price-level panel
 * before the payment panel.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Settings;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Invoice.CreateNewInvoiceItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;
using OMS.ECommerce.Models;
using OMS.UserControls.Dialogs;
using OMS.Models;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Models.Shared.Dictionaries;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.CustomerCredit;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Invoice.Managers;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Core;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.WorkOrder;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>,
        ICustomerPaymentBasedViewModel, IDiscountableOrderModel, IInvoiceDetailedPanelParent, IHandleEscOrder,
        IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
    {
        /// <summary>
        /// Sends the invoice to its customer by e-mail (the invoice report attached).
        /// </summary>
        [Any]
        public IInvoiceReportsManager SendNotificationCommands => _invoiceReportsManager;

        /// <summary>
        /// False only for POS sales and online invoices. It depends on Model.Type, so
        /// AfterAllInitsCompleted raises it again once the model is loaded.
        /// </summary>
        public bool HasHoverMenu => Model.Type != InvoiceType.POSSale && Model.Type != InvoiceType.OnlineInvoice;
        public bool NewCustomerSkipQuickSave { get; private set; }
        public event Action? RequestCustomerUpdate;
        public event Action OrderItemsViewModelsChanged;

        /// <summary>
        /// The placeholder empty row does not count, so an invoice holding only that row gives
        /// false.
        /// </summary>
        public bool HasNonEmptyOrderItems => this.OrderItems.Any(x => !x.IsEmptyItem);

        /// <summary>
        /// Unlike most properties here, setting this raises no change notification, so a view that
        /// is already bound keeps the old value.
        /// </summary>
        private bool _showInvoiceStatus = true;
        public bool ShowInvoiceStatus
        {
            get { return _showInvoiceStatus; }
            set { _showInvoiceStatus = value; }
        }

        private bool _showFromFormalEstimate;
        public bool ShowFromFormalEstimate
        {
            get { return _showFromFormalEstimate; }
            set { _showFromFormalEstimate = value; }
        }

        [Any]
        public DelegateCommand UsePriceLevelCommand { get; set; }

        #region DependencyPropertiesRegion

        private SaleOrderModel _selectedSaleOrder;

        public SaleOrderModel SelectedSaleOrder
        {
            get => _selectedSaleOrder;
            set
            {
                // Assigning the value the property already holds raises nothing.
                if (_selectedSaleOrder != value)
                {

                    _selectedSaleOrder = value;


                    RaisePropertyChanged(nameof(SelectedSaleOrder));
                }
            }
        }
        #endregion

        #region SavedPriceLevelAreNecessary

        public bool IsSavingPriceLevelForInvoice { private get; set; } = false;
        /// <summary>
        /// The checks run in order and the first that fails returns false. Estimates, POS sales,
        /// disabled price levels and a missing customer never need a save. Example: levels enabled,
        /// a regular invoice, a customer selected and active level 5 with no stored ids gives true.
        /// </summary>
        public bool SavingPriceLevelAreNecessary()
        {
            if (!PriceLevelsEnabled) return false;
            if (Model.Type == InvoiceType.Estimate) return false;
            if (Model.Type == InvoiceType.POSSale) return false;

            if (SelectedCustomer == null) return false;


            // A null active level, meaning none has been applied yet, also gives false.
            return _activePriceLevel != null && !_dbPriceLevelIds.Contains(_activePriceLevel.Id);

        }

        /// <summary>
        /// The price levels the invoice was stored with. This version's invoice carries none, so
        /// any price level applied in the editor counts as not stored yet.
        /// </summary>
        private readonly IList<long?> _dbPriceLevelIds = new List<long?>();

        /// <summary>
        /// The price level last applied to the lines.
        /// </summary>
        private PriceLevelDto _activePriceLevel;

        #endregion

        private bool _priceLevelsEnabled;
        /// <summary>
        /// The attributes bind this property to the model's member of the same name in both
        /// directions.
        /// </summary>
        [ViewModelToModelUpdate(nameof(PriceLevelsEnabled))]
        [Model(nameof(PriceLevelsEnabled))]
        public bool PriceLevelsEnabled
        {
            get => _priceLevelsEnabled;
            set
            {
                // Every assignment raises the change, even when the value is unchanged.
                _priceLevelsEnabled = value;
                RaisePropertyChanged(nameof(PriceLevelsEnabled));
            }
        }
        
        /// <summary>
        /// Rates are reapplied only when price levels are enabled: each filled line takes its rate
        /// from its price level again. The applied level is remembered as the active one.
        /// </summary>
        private void ChangeItemsRateCore(PriceLevelDto priceLevel)
        {
            // The level is recorded before the enabled check, so it is remembered even while
            // levels are off and counts once they are turned on.
            _activePriceLevel = priceLevel;
            if (PriceLevelsEnabled)
            {
                // ToList takes a snapshot of the filled lines first, so the rows are not
                // enumerated while they update.
                foreach (var item in OrderItems.Where(x => !x.IsEmptyItem).ToList())
                {
                    // Forget starts each line's update without awaiting it, so this method returns
                    // before the rates have changed.
                    item.UpdatePriceLevelInfo(true).Forget();
                }
            }
        }

        /// <summary>
        /// Raised after a property of the invoice changed, so its bindings refresh. Every property
        /// name falls to the default case once it is raised.
        /// </summary>
        public void AfterPropertyChanged<T>(string propertyName, IBaseChildControl? control = null, T? args = default)
        {
            // The change is raised before the switch, so bindings refresh for any property name.
            RaisePropertyChanged(propertyName);
            switch (propertyName)
            {
                default: return;
            }
        }

        /// <summary>
        /// Each binding model is created once and kept for the view model's lifetime; only its
        /// contents change.
        /// </summary>
        private readonly DecimalNumberBindingModel _tenderedCashBindingModel = new DecimalNumberBindingModel();
        public DecimalNumberBindingModel TenderedCashBindingModel
        {
            get => _tenderedCashBindingModel;
        }

        private readonly DecimalNumberBindingModel _dueBindingModel = new DecimalNumberBindingModel();
        public DecimalNumberBindingModel DueBindingModel
        {
            get => _dueBindingModel;
        }

        /// <summary>
        /// Defaults to true, so printing after save is allowed unless it is switched off.
        /// </summary>
        private bool _authorizePrintAfterSave = true;
        public bool AuthorizePrintAfterSave
        {
            get => _authorizePrintAfterSave;
            set
            {
                _authorizePrintAfterSave = value;
                RaisePropertyChanged(nameof(AuthorizePrintAfterSave));
            }
        }

        /// <summary>
        /// Created items and skipped inputs both become new rows, and each row is also added to vms
        /// for the caller. Created items come first, then skipped inputs, each group in input
        /// order.
        /// </summary>
        private async Task ApplyCreatedInvoiceItems(IEnumerable<NewInvoiceItemModel> items,
            IEnumerable<InvoiceItemInfo> skippedInputs, ICollection<InvoiceItemViewModel> vms)
        {
            foreach (var item in items) 
            {
                var vm = AddNewEmptyOrderItem(false);
                vm.InitValidationManager();
                vms.Add(vm);

                vm.ItemName = item.Item.Name;
                vm.Qty = item.Qty;
                
             
                    // Selecting the item comes before the price-level lookup, which needs the
                    // selected item.
                    await vm.SetSelectedItemBase(item.Item);
                  
                   // The quantity is set again after selection, so the input quantity stands
                   // whatever selecting the item did to it.
                   vm.Qty = item.Qty;
                    var updateResult = await vm.UpdatePriceLevelInfoBase();
                    // The input rate overrides the price-level rate only if one was given and the
                    // lookup succeeded. Example: rate 12.5 with a successful lookup gives 12.5; a
                    // null rate keeps the price-level rate.
                    if (item.Rate.HasValue && updateResult)
                    {
                        vm.Rate = item.Rate;
                    }
                
              

                TrySetDescription(vm, item.Description);
                TrySetTags(vm, item.Tags);
            
            }


            // Inputs the service could not match keep their typed name, quantity and rate, with no
            // selected item.
            foreach (var skipInput in skippedInputs)
            {
                var vm = AddNewEmptyOrderItem(false);
                vm.InitValidationManager();
                vms.Add(vm);

                vm.ItemName = skipInput.ItemName;
                vm.Qty = skipInput.Qty;
                vm.Rate = skipInput.Rate;
                // Marked non-empty so the row counts as a filled line for HasNonEmptyOrderItems
                // and rate reapplication.
                vm.IsEmptyItem = false;

                // Validating SelectedItem shows the missing item on the row straight away.
                vm.Validate(() => vm.SelectedItem);

                  TrySetDescription(vm, skipInput.Description);
                TrySetTags(vm, skipInput.Tags);
            }
         
          
        }


        #region Commands

        #region CloseWindowCommands

        private SaleOrderModel GetActiveSaleOrderForNewShortEst()
        {
            // Each call returns a new, empty sale order.
            var activeSaleOrder = new SaleOrderModel();

            return activeSaleOrder;
        }

        private bool _enableDepositsFromSalesOrders;
        public bool EnableDepositsFromSalesOrders
        {
            get
            {
                return _enableDepositsFromSalesOrders;
            }
            set
            {
                _enableDepositsFromSalesOrders = value;

                // Turning the flag off leaves the list and the exists-flag as they were.
                if (_enableDepositsFromSalesOrders == true)
                {
                    // The flag is cleared and then set from the list, and each assignment raises a
                    // notification.
                    CustomerSalesOrdersExist = false;
                    CustomerSalesOrdersExist = this._customerSalesOrders.Any();
                    // The list is copied into a fresh collection, and SelectedSaleOrder is raised
                    // again so the view matches its selection against the new items.
                    SalesOrderViewModels = new ObservableCollection<SaleOrderModel>(this._customerSalesOrders);
                    RaisePropertyChanged(nameof(SelectedSaleOrder));
                }
                RaisePropertyChanged(nameof(EnableDepositsFromSalesOrders));

            }
        }

        /// <summary>
        /// The customer's sale orders deposits may come from; none are loaded into this list yet.
        /// </summary>
        private readonly IList<SaleOrderModel> _customerSalesOrders = new List<SaleOrderModel>();

        private bool _customerSalesOrdersExist;

        public bool CustomerSalesOrdersExist
        {
            get => _customerSalesOrdersExist;
            set
            {
                _customerSalesOrdersExist = value;
                RaisePropertyChanged(nameof(CustomerSalesOrdersExist));
            }
        }

        private bool _isPriceLevelPanelActive;

        /// <summary>
        /// True while the price-level panel is open.
        /// </summary>
        public bool IsPriceLevelPanelActive
        {
            get => _isPriceLevelPanelActive;
            set
            {
                _isPriceLevelPanelActive = value;
                RaisePropertyChanged(nameof(IsPriceLevelPanelActive));
            }
        }

        private ObservableCollection<SaleOrderModel> _salesOrderViewModels = new ObservableCollection<SaleOrderModel>();
        public ObservableCollection<SaleOrderModel> SalesOrderViewModels
        {
            get => _salesOrderViewModels;
            set
            {
                _salesOrderViewModels = value;
                RaisePropertyChanged(nameof(SalesOrderViewModels));
            }
        }

        public async Task<bool> HandleEscape()
        {
           

            // The price-level panel is closed first, and each call closes at most one panel.
            if (IsPriceLevelPanelActive)
            {
                IsPriceLevelPanelActive = false;
                return true;
            }
            if (PaymentPanel != null && PaymentPanel.ShowPaymentPanel)
            {
                // The open payment part is closed without saving it.
                PaymentPanel.HidePaymentPanelCommand.Execute(null);
                await Task.CompletedTask;
                return true;
            }
            // With no panel open, the result depends only on the type: false for a POS sale, true
            // for every other type.
            if (Model.Type == InvoiceType.POSSale)
                return false;
            else return true;
        }

        #endregion CloseWindowCommands

         public async Task SendFromEmal()
        {
          // The invoice report is e-mailed to the customer through the invoice's report manager.
          await SendNotificationCommands.EmailReport(this, GetReportOrderItems(), GetReportExpenses());
        }
      

        public async Task PaymentLink()
        {
            // A customer must be selected, since its Id is cast to long. The returned link data is
            // shown in the payment-link dialog.
            var result = await _customerService.CreatePaymentLink((long)SelectedCustomer.Id, Model.Id, Number,
                BusinessObjectType.Invoice, null, null);
            var control = new DialogControl<object>(typeof(PaymentLinkDialog));
            await control.ShowDialog(result);
        }

        public async Task InitMerchantPayment(MerchantPaymentInitModel model)
        {
            // The invoice is saved first so its Id and Number exist. If the save fails, the model
            // passed in is left untouched.
            if (!await QuickSave(null))
                return;
            model.BusinessObjectType = BusinessObjectType.Invoice;
            model.OrderId = Model.Id;
            model.OrderNumber = Model.Number;
            model.CustomerId = SelectedCustomer.Id;
            model.Email = Email;
            // A missing store leaves WarehouseId null.
            model.WarehouseId = Warehouse?.Id;
        }

        public async Task TMSLink()
        {
            await OpenTMSLink();
        }

        /// <summary>
        /// Opens the transport route page of the web portal for the invoice's shipments.
        /// </summary>
        private Task OpenTMSLink()
        {
            // Runs only when the invoice has shipment ids; a null model or list does nothing.
            if (Model?.ShipOrderIds?.Count > 0)
            {
                DependencyLocatorBase.Resolve<OMS.Core.Helpers.WebPortalNavigationHelper>().OpenConnectRoute(Model.ShipOrderIds);
            }

            // The work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        #endregion Commands

        #region Public/Protected Methods

        /// <summary>
        /// Run once every initialization step is done: the fields that depend on the loaded
        /// model are raised again.
        /// </summary>
        protected async Task AfterAllInitsCompleted()
        {
            RaisePropertyChanged(nameof(HasHoverMenu));
            RaisePropertyChanged(nameof(HasNonEmptyOrderItems));
            await Task.CompletedTask;
        }

        /// <summary>
        /// Rows are added before refund fields are copied onto the model. Customer, billing address
        /// and store are validated last so their errors reflect the filled values.
        /// </summary>
        public async Task FillFromCustomerRefund(CheckModel refund)
        {
            // Lines come from the credit the refund pays out. A refund with no credit adds no
            // rows, but its fields are still copied.
            var vms = await MapCustomerRefundToInvoiceItemViewModels(refund);

            foreach (var vm in vms)
            {
                this.OrderItems.Add(vm);
            }

            Model.SetFieldsFromRefund(refund);

            Validate(() => SelectedCustomer);
            Validate(() => OrderBillingAddress);

            Validate(() => Warehouse);
        }

        public async Task FillFromCustomerCredit(CustomerCreditModel invoice)
        {
            // Unlike the refund path, no model fields are copied here; only rows are added and the
            // same three validations run.
            var vms = await MapCustomerCreditToInvoiceItemViewModels(invoice);

            foreach (var vm in vms)
            {
                this.OrderItems.Add(vm);
            }

            Validate(() => SelectedCustomer);
            Validate(() => OrderBillingAddress);

            Validate(() => Warehouse);
        }

        /// <summary>
        /// The lines of the credit the refund pays out; a refund without a credit gives none.
        /// </summary>
        private async Task<IList<InvoiceItemViewModel>> MapCustomerRefundToInvoiceItemViewModels(CheckModel refund)
        {
            // The direct credit id is preferred, with the nested credit's Id as the fallback. A
            // null refund yields an empty list without any service call.
            var creditId = refund?.RelatedCustomerCreditId ?? refund?.CustomerCredit?.Id;
            if (creditId == null)
            {
                return new List<InvoiceItemViewModel>();
            }

            var credit = await DependencyLocatorBase.Resolve<OMS.Remote.Services.Orders.CustomerCredit.CustomerCreditService>().Get(creditId.Value);
            return await MapCustomerCreditToInvoiceItemViewModels(credit);
        }

        /// <summary>
        /// Invoice lines for the credit's lines: the items are looked up by name for this
        /// invoice's customer and store, with the credit's quantity and rate; lines whose item is
        /// not found come as rows with the name only.
        /// </summary>
        private async Task<IList<InvoiceItemViewModel>> MapCustomerCreditToInvoiceItemViewModels(CustomerCreditModel credit)
        {
            var vms = new List<InvoiceItemViewModel>();
            // Lines without an item are dropped, and the credit's ItemCost becomes the rate.
            // Example: three lines with one null Item give two inputs.
            var infos = credit?.OrderItems?
                .Where(x => x.Item != null)
                .Select(x => new InvoiceItemInfo
                {
                    ItemName = x.Item.Name,
                    Qty = x.Qty,
                    Rate = x.ItemCost
                })
                .ToList();

            // A null credit, no lines, or only item-less lines return an empty list without
            // calling the service.
            if (infos == null || infos.Count == 0)
            {
                return vms;
            }

            // Customer and store ids may be null. A null result is treated as no created items and
            // no skipped inputs.
            var result = await _invoiceService.CreateByInfo(infos, SelectedCustomer?.Id, Warehouse?.Id, null);
            await ApplyCreatedInvoiceItems(result?.Items ?? new List<NewInvoiceItemModel>(),
                result?.SkippedInputs ?? new List<InvoiceItemInfo>(), vms);

            return vms;
        }

        #endregion Public/Protected Methods
       

      


    }
}
