/*
 * Builds the order's reports, e-mails, payment link and production labels, runs the price
 * comparison and quote request flow, and explains why ship orders cannot ship. Report and 3PL
 * actions check save validation first. Each label print first passes CheckIsPrintedAndChanges.
 * SendQuoteRequest stores the comparison result on the order as JSON and updates the order items.
 * It then saves the draft changes and branches on processed status, quoting status and
 * CheckPriceCostType. From there it either saves and closes the window, or saves and opens the
 * created vendor quotes. It keeps Model.IgnoreCheckPriceCost set and the busy state on until it
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Services;
using OMS.Remote;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Extensions.ShipOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UserControls.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.ViewModels.SaleOrder.Base;
using OMS.Models.Shared.Reports;
using System.Windows;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
         ICustomerPaymentBasedViewModel,
         IDiscountableOrderModel,
         ICanAttachFileViewModel,
         ISaleOrderViewModel,
         ICustomerHoldOrder,
         IContainsMarkerDetailedPanel,
         ISyncEntityViewModel,
         IIdModel,
         ICalculateOrderTotal,
         IInvoiceDetailedPanelParent,
         IAddFreightParentViewModel,
         IHandleEscOrder,
         IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        private async Task<bool> SaveSalesReport(BaseChildControl window)
        {
            // Nothing is saved unless the order passes save validation.
            if (!_saleOrderSaveManager.IsOrderValid(window))
            {
                return false;
            }

            // Items come from GetItemModels(false, false), the same call the e-mail, 3PL and
            // report-info paths use, so every output sees the same item list.
            await _saleOrderPrintManager.SaveSalesReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window);
            return true;
        }

        /// <summary>
        /// Skips the save validation used by the sales report and always reports success once the
        /// merged report call completes; the report is keyed by the order id with the sale order
        /// type, and the order number is passed alongside.
        /// </summary>
        private async Task<bool> SaveSpecSheetReport(BaseChildControl window)
        {
            await _specSheetPrintService.SaveMergedReport(window, new SpecSheetReportModel { OrderId = Model.Id, OrderType = BusinessObjectType.SaleOrder }, Number);
            return true;
        }

        private async Task<bool> EmailReport(BaseChildControl window)
        {
            // Returns whatever the print manager reports for the e-mail, so a false result comes
            // from that call and not from local validation.
            return await _saleOrderPrintManager.EmailReport(Model, _saleOrderUtilsManager.GetItemModels(false, false));
        }

        private async Task GeneratePaymentLink()
        {
            // SelectedCustomer.Id.Value throws InvalidOperationException when the selected
            // customer has no id, so a saved customer must be selected before this runs.
            var context = await _customerService.CreatePaymentLink(SelectedCustomer.Id.Value, Model.Id, Number, BusinessObjectType.SaleOrder);
            DialogControl<object> dialog = new DialogControl<object>(typeof(PaymentLinkDialog));
            await dialog.ShowDialog(context);
        }

        private async Task<bool> EmailCurrencyReport(BaseChildControl window)
        {
            // Same call as EmailReport except printCurrency is true.
            return await _saleOrderPrintManager.EmailReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), printCurrency: true);
        }

        public async Task<bool> EmailTo3Pl(BaseChildControl window)
        {
            if (!_saleOrderSaveManager.IsOrderValid(window))
            {
                return false;
            }

            // The warehouse id is passed as null when no warehouse is set.
            var sent = await _saleOrderPrintManager.EmailTo3Pl(Model, _saleOrderUtilsManager.GetItemModels(false, false), Warehouse?.Id);

            if (sent)
            {
                // The order is reloaded before the success message, so the window shows the state
                // after the send.
                await RefreshAsync();
                _sendNotificationManager.Success("Successfully sent to 3PL");
            }
            else
            {
                _sendNotificationManager.Error("Failure sending to 3PL");
            }

            return sent;
        }

        private async Task<(string differences, List<SaleOrderItemModel> itemModels)> GetReportInfo()
        {
            // GetReportInfo writes the payment panel's current figures into Model before
            // returning, so report data built from Model matches what the panel shows.
            var settings = await _companySettingsProvider.Get();
            var differences = _saleOrderInitManager.GetDifferences(settings);
            var itemModels = _saleOrderUtilsManager.GetItemModels(false, false);
            Model.PaymentParts = PaymentPanel.PaymentViewModel.GetPaymentParts();
            // A null write-off list counts as 0. Only a positive total adds a part, so write-offs
            // of 10.00 and 5.50 add one "Write Off" part of 15.50.
            var writeOffs = PaymentPanel.PaymentViewModel.AppliedWriteOffs?.Sum(x => x.Amount) ?? 0;
            if (writeOffs > 0)
            {
                Model.PaymentParts.Add(new CommonPaymentPartDto() { Name = "Write Off", Amount = writeOffs });
            }

            Model.Refund = PaymentPanel.PaymentViewModel.Refund;
            Model.AmountDue = PaymentPanel.PaymentViewModel.AmountDue;
            // The custom format gives 1234.5 as "$1,234.50"; a negative amount gets a leading
            // minus, as "-$1,234.50".
            Model.AmountDueString = PaymentPanel.PaymentViewModel.AmountDue.ToString("$#,##0.00");
            return (differences, itemModels);
        }

        async Task PrintProductionLabel()
        {
            if (await CheckIsPrintedAndChanges())
            {
                // Netting-enabled items are preferred. If there are none, the fallback takes the
                // non-netting items, which is then the whole order. For example, A (netting, 5)
                // and B (not netting, 3) give only A:5, while two non-netting items give both.
                var orderItems = OrderItems.Where(x => x.IsNettingEnabled).ToList();
                if (orderItems.Count == 0)
                {
                    orderItems = OrderItems.Where(x => !x.IsNettingEnabled).ToList();
                }
                // Each pair is item id and ordered quantity; both use .Value, so an item with no
                // selected item id or no ordered quantity throws here.
                List<KeyValuePair<long, decimal>> items = orderItems.Select(x => new KeyValuePair<long, decimal>(x.SelectedItemShortModel.Id.Value, x.Ordered.Value)).ToList();
                // The two price variants are passed as callbacks, and each of them repeats the
                // save check and item selection when invoked.
                await _productionDoorStickerLabelService.PrintLabelA(items, PrintProductionLabelWithPrice, PrintProductionLabelWithoutPrice);
            }
        }

        async Task PrintProductionLabelWithPrice()
        {
            if (await CheckIsPrintedAndChanges())
            {
                var orderItems = OrderItems.Where(x => x.IsNettingEnabled).ToList();
                if (orderItems.Count == 0)
                {
                    orderItems = OrderItems.Where(x => !x.IsNettingEnabled).ToList();
                }
                List<KeyValuePair<long, decimal>> items = orderItems.Select(x => new KeyValuePair<long, decimal>(x.SelectedItemShortModel.Id.Value, x.Ordered.Value)).ToList();
                // The marker label context is built from the same filtered items as the
                // id/quantity pairs, so both describe one item set.
                await _productionDoorStickerLabelService.PrintLabelWithPrice(items, GetMarkerLabelAprContext(orderItems));
            }
        }

        async Task PrintProductionLabelWithoutPrice()
        {
            if (await CheckIsPrintedAndChanges())
            {
                var orderItems = OrderItems.Where(x => x.IsNettingEnabled).ToList();
                if (orderItems.Count == 0)
                {
                    orderItems = OrderItems.Where(x => !x.IsNettingEnabled).ToList();
                }
                List<KeyValuePair<long, decimal>> items = orderItems.Select(x => new KeyValuePair<long, decimal>(x.SelectedItemShortModel.Id.Value, x.Ordered.Value)).ToList();
                await _productionDoorStickerLabelService.PrintLabelWithoutPrice(items, GetMarkerLabelAprContext(orderItems));
            }
        }

        #region Properties
        /// <summary>
        /// Executes the compare price manager's ComparePrices, enabled only when CanComparePrices
        /// allows it.
        /// </summary>
        public DelegateCommand ComparePricesCommand => GetCommand<DelegateCommand, BaseChildControl>(() => ComparePricesCommand, _saleOrderComparePriceManager.ComparePrices, CanComparePrices);

        #endregion

        #region Methods

        public void OnCreateQuoteRequest(CreateQuoteRequestModel model)
        {
            // The null-conditional call makes this a no-op when nothing has subscribed.
            CreateQuoteRequest?.Raise(this, new GenericEventArgs<CreateQuoteRequestModel>(model));
        }

        public void OnRestoreQuoteRequest(CheckPriceCostModel model)
        {
            RestoreQuoteRequest?.Raise(this, new GenericEventArgs<CheckPriceCostModel>(model));
        }

        public void OnInitQuoteRequest(long? id)
        {
            InitQuoteRequest?.Raise(this, new GenericEventArgs<long?>(id));
        }

        public async Task SendQuoteRequest(CheckPriceCostModel model)
        {
            try
            {
                // Busy state and IgnoreCheckPriceCost are both reset in the finally block, so an
                // exception in any save step still leaves the window usable and the flag cleared.
                Wait(true);

                Model.IgnoreCheckPriceCost = true;

                // The backing field is set directly, so the change notification has to be raised
                // by hand for the view to hide the comparison panel.
                _isSaleOrderComparePricesShowing = false;
                RaisePropertyChanged(nameof(IsSaleOrderComparePricesShowing));

                // The whole comparison result is stored on the order; this and the acknowledgment
                // flag are set even when CanSaveQuote then refuses and nothing is saved.
                Model.CheckPriceCostJson = JsonConvert.SerializeObject(model);
                RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment;

                //Save (no quote) after choosing new vendors, or approving their costs
                if (_saleOrderSaveManager.CanSaveQuote(null))
                {
                    await _saleOrderComparePriceManager.UpdateSoItems(model);

                    // SaveModel is assigned before UpdateChangedItems runs, so the draft update
                    // works with this comparison result.
                    SaveModel = model;
                    await _saleOrderSaveDraftManager.UpdateChangedItems();

                    //Only if option is Quote for PO
                    if (model.CheckPriceCostType == CheckPriceCostType.VendorQuote)
                    {
                        await _saleOrderQuoteRequestManager.SaveQuoteRequestForPoAsync(model.SaveModel);
                    }

                    // A processed order skips all quote request handling and goes to the plain
                    // save-and-close branch at the end.
                    if (SalesOrderStatus.IsNotProcessed())
                    {
                        await _saleOrderQuoteRequestManager.UpdateQuoteRequestBySaleOrder(model.QuoteRequestId);

                        //SO has been saved, but there's a need to revert vendor quote state to default
                        if (model.CheckPriceCostType != CheckPriceCostType.VendorQuote)
                        {
                            // Only the VendorQuote option keeps approved vendor quotes; every
                            // other option reverts them after the quote request is updated.
                            await _saleOrderQuoteRequestManager.RevertApprovedVendorQuotes(model.QuoteRequestId);
                        }

                        bool refreshSoAndOpenQuotes = false;
                        // Only RequestVendorQuotes and RequestQuote keep the window open and
                        // refresh it; the other options close the window after saving.
                        if (model.CheckPriceCostType == CheckPriceCostType.RequestVendorQuotes || model.CheckPriceCostType == CheckPriceCostType.RequestQuote)
                        {
                            refreshSoAndOpenQuotes = true;
                        }

                        // Outside the two quote-request statuses the order is saved normally. In
                        // that case vendor quotes are opened only when the refresh flag is set.
                        if (QuotingStatus.NotIn(SaleOrderQuotingStatus.QuoteWithRestrictions, SaleOrderQuotingStatus.QuoteRequested))
                        {
                            await _saleOrderSaveManager.SaveAndCloseAfterValidation(async irrelevant =>
                            {
                                var res = await _saleOrderSaveManager.SaveAndCloseAsync(null);
                                if (res)
                                {
                                    if (refreshSoAndOpenQuotes)
                                    {
                                        await RefreshAsync();

                                        // TenderOrderId.Value throws if the refreshed order has no
                                        // tender order.
                                        var vendorQuotes = await _quotingService.LoadVendorQuotesByTenderOrder(Model.TenderOrderId.Value);
                                        foreach (VendorQuotePanelInfoDto od in vendorQuotes)
                                        {
                                            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, od.Id);
                                        }
                                    }
                                    else
                                    {
                                        OnWindowClosing();
                                    }
                                }

                                // The callback returns true even when the save fails; a failed
                                // save simply neither refreshes nor closes.
                                return true;
                            }, null);
                        }
                        else
                        {
                            // In a quote-request status the order is saved as a quote and the
                            // vendor quotes are opened whatever the option. The refresh flag then
                            // only chooses between refreshing and closing.
                            await _saleOrderSaveManager.SaveQuoteAsync(null);
                            //open created vendor quotes

                            var vendorQuotes = await _quotingService.LoadVendorQuotesByTenderOrder(Model.TenderOrderId.Value);
                            foreach (VendorQuotePanelInfoDto od in vendorQuotes)
                            {
                                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, od.Id);
                            }

                            if (refreshSoAndOpenQuotes)
                            {
                                await RefreshAsync();
                            }
                            else
                            {
                                OnWindowClosing();
                            }
                        }
                    }
                    else
                    {
                        await _saleOrderSaveManager.SaveAndCloseAfterValidation(async irrelevant =>
                        {
                            // Saves with the Close action and closes the window only when that
                            // save succeeds.
                            if (await _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.Close, true))
                            {
                                OnWindowClosing();
                            }

                            return true;
                        }, null);
                    }
                }
            }
            finally
            {
                Model.IgnoreCheckPriceCost = false;
                Wait(false);
            }
        }

        public async Task SaveQuoteRequest(CheckPriceCostModel model)
        {
            //check if there's nothing to save at all
            if ((model.SaveModel == null) || model.SaveModel.Items.All(f => !f.IsSelected))
            {
                return;
            }

            _isSaleOrderComparePricesShowing = false;
            RaisePropertyChanged(nameof(IsSaleOrderComparePricesShowing));

            Model.CheckPriceCostJson = JsonConvert.SerializeObject(model);
            RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment;

            //Save (no quote) after choosing new vendors, or approving their costs
            if (_saleOrderSaveManager.CanSaveQuote(null))
            {
                // Unlike SendQuoteRequest, this neither sets IgnoreCheckPriceCost nor saves the
                // order. It updates items, draft changes and the PO quote request, then refreshes
                // the transaction panel. The busy state starts only after UpdateSoItems.
                await _saleOrderComparePriceManager.UpdateSoItems(model);

                SaveModel = model;

                Wait(true);
                try
                {
                    await _saleOrderSaveDraftManager.UpdateChangedItems();
                    //Only if option is Quote for PO
                    if (model.CheckPriceCostType == CheckPriceCostType.VendorQuote)
                    {
                        await _saleOrderQuoteRequestManager.SaveQuoteRequestForPoAsync(model.SaveModel);
                    }

                    await TransactionPanel.RefreshData();
                }
                finally
                {
                    Wait(false);
                }
            }
        }

        public void ApproveQuoteRequest(bool actionResult)
        {
            // The approval result is handled by the compare price manager.
            _saleOrderComparePriceManager.OnApproveQuoteRequest(actionResult);
        }

        bool CanComparePrices(BaseChildControl model)
        {
            // Both conditions must hold: the manager's own check, and either editing allowed with
            // linked pick orders or CanAddOnlyServicedItems being false.
            return _saleOrderComparePriceManager.CanComparePrices(model)
                && (IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);
        }

        /// <summary>
        /// Anything but SalesOrder status gives false. A SalesOrder needing customer acknowledgment
        /// in the Production bucket gives true whatever the quoting status. Otherwise only
        /// QuoteApproved, RevisedByCalculations or RevisedByUser give true.
        /// </summary>
        private bool GetCanProcessSoWithQuotingStatus()
        {
            if (Model.Status != SaleOrderStatus.SalesOrder)
            {
                return false;
            }

            if (RequireCustomerAcknowledgment && Bucket == SaleOrderBucket.Production)
            {
                return true;
            }

            if (QuotingStatus == SaleOrderQuotingStatus.QuoteApproved ||
                QuotingStatus == SaleOrderQuotingStatus.RevisedByCalculations ||
                QuotingStatus == SaleOrderQuotingStatus.RevisedByUser)
            {
                return true;
            }

            return false;
        }

        private async Task<bool> SaveForShipAndInvoice(BaseChildControl window)
        {
            // When CheckOnAllShipOrderPrinted returns true (checked without a popup), nothing is
            // saved and false is returned.
            if (CheckOnAllShipOrderPrinted(showPopup: false))
            {
                return false;
            }

            // Saves with the Ship next action; the result of that save is returned as is.
            return await _saleOrderSaveManager.Save(window, SaveSaleOrderNextAction.Ship, false);
        }

        private async Task<bool> ResolveShippingRestrictionsAsync()
        {
            var detail = await DescribeUnshippedAsync();

            // The result is true only when the user chooses to take the customer's payment anyway.
            return _messageDialog.Show(Resources.Dictionary.m_openShippingRestrictionDenied + Environment.NewLine + Environment.NewLine + detail,
                MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private async Task<string> DescribeUnshippedAsync()
        {
            var openShipOrders = await LoadOpenShipOrdersAsync();
            List<string> restrictedShipOrders;
            // With no open ship orders the CanShip call is skipped and only the generic text is
            // returned.
            if (openShipOrders.Count == 0)
            {
                restrictedShipOrders = new List<string>();
            }
            else
            {
                var canShipCollection = await _shipOrderService.CanShip(openShipOrders.Select(o => o.Id.Value).ToList());
                // A ship order is listed when shipping is restricted or it cannot ship while on
                // hold; each becomes one "name: reason" line.
                restrictedShipOrders = canShipCollection
                    .Where(x => IsShippingRestricted(x) || x.CanNotShipOnHold)
                    .Select(DescribeRefusal).ToList();
            }

            // With two refused ship orders the result is the generic text, a blank line, then two
            // lines such as "name: reason".
            return restrictedShipOrders.Count == 0
                ? Resources.Dictionary.m_notEveryShipmentShipped
                : Resources.Dictionary.m_notEveryShipmentShipped + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, restrictedShipOrders);
        }

        private async Task<IList<ShipOrderShortDto>> LoadOpenShipOrdersAsync()
        {
            // Model.Id.Value requires a saved order.
            var linked = await _shipOrderService.LoadShortBySaleOrders(new List<long> { Model.Id.Value });
            // Keeps only ship orders that have an id, are not shipped and are not on Hold; the id
            // filter is what lets the CanShip call use Id.Value safely.
            return linked.Where(x => x.Id.HasValue && !x.Status.IsShipped() && x.Status != ShipOrderStatus.Hold).ToList();
        }

        private string DescribeRefusal(CanShipShipOrderResult canShip)
        {
            // The lock message wins when it has text; a null, empty or whitespace lock message
            // falls back to the formatted error message.
            return $"{canShip.Name}: {(string.IsNullOrWhiteSpace(canShip.ShippingLockMessage) ? canShip.FormattedErrorMessage : canShip.ShippingLockMessage)}";
        }

        private DialogResult ShowShipOrderVerification(ShipOrderShortDto shipOrder)
        {
            // The dialog reads its input from ViewParams, so this entry must be set before the
            // dialog is shown. The customer id is the selected customer's, else the order
            // customer's, else the default value.
            ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel
            {
                SaleOrderId = Model.Id,
                CustomerId = SelectedCustomer?.Id ?? (Model.Customer?.Id ?? default),
                OrderId = shipOrder.Id,
                OrderNumber = shipOrder.Name,
                Type = BusinessObjectType.ShipOrder
            };
            return _navigationExplorer.ShowCustomerAccountVerificationDialog();
        }

        #endregion

        /// <summary>
        /// Before a print or e-mail the user is asked to save unsaved changes; false when the user
        /// cancels or the save is refused.
        /// </summary>
        public async Task<bool> CheckIsPrintedAndChanges()
        {
            // The production label methods, including the price callbacks, all pass through this
            // check before printing.
            return await CheckChangedAndQuickSave(isPrintingOrEmailing: true);
        }
    }
}
