/*
 * Handles the quick-save paths of the sale order editor. Before a hold check, a manual save or a
 * minimize, pending changes go through CheckChangedAndQuickSave. A confirmed price/cost check
 * updates the items and the quote requests, then either saves and closes the order or saves the
 * quote and opens its vendor quotes. Small helpers refresh the customer panel, fill in the
 * additional order number and look up payment terms.
 */
using DevExpress.Mvvm;
using Newtonsoft.Json;
using OMS.Core.Helpers;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common;
using OMS.Managers;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Enums.SaleOrder;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Schedule.Shipping;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Services;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Remote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Measurements;
using OMS.Shared.Common.Providers;
using OMS.Utils;
using OMS.View.Core.Helpers;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.SaleOrder.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using OMS.Domain.Models.Schedule.Common.Interfaces;

namespace OMS.ViewModels.SaleOrder.Edit
{
    /// <summary>
    /// Представляет модель представления для продажи
    /// </summary>
    public partial class SaleOrderViewModel
        : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
          ICustomerPaymentBasedViewModel,
          IDiscountableOrderModel,
          ISaleOrderViewModel,
          ICustomerHoldOrder,
          IContainsMarkerDetailedPanel,
          IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// The hold data is fetched only after CheckChangedAndQuickSave succeeds. If it returns
        /// false, HoldData keeps its previous value and false is returned.
        /// </summary>
        private async Task<bool> CheckHoldModalWindowAsync()
        {
            if (!await CheckChangedAndQuickSave())
                return false;

            // The hold result is stored even if the user picks no hold, so callers should read
            // HoldData and not rely on the return value.
            this.HoldData = await _saleOrderHoldOnManager.GetCustomerHoldOn();

            return true;
        }

        /// <summary>
        /// The customer hold result of the last hold check of this order.
        /// </summary>
        public CustomerHoldOnInfoModel HoldData { get; set; }

        /// <summary>
        /// Being async void, the caller regains control at the first await and cannot observe
        /// completion or the quick-save result.
        /// </summary>
        public async void SaveCurrent()
        {
            await CheckChangedAndQuickSave();
        }

        public async Task MinimizeAsync()
        {
            // The window minimizes itself in the view; the order is offered a quick save first.
            await CheckChangedAndQuickSave();
        }

        /// <summary>
        /// Runs after the user confirms a price/cost check. The model's CheckPriceCostType decides
        /// whether a quote request is created, whether approved vendor quotes are reverted, and
        /// whether the editor refreshes, closes or opens vendor quotes.
        /// </summary>
        internal async void OnQuickSaveRequestedAsync(CheckPriceCostModel model)
        {
            // The busy indicator shown here is cleared by Wait(false) in the finally block, even
            // when a step throws.
            Wait();
            try
            {
                // This flag stays set for the whole save and is always reset in the finally block.
                Model.IgnoreCheckPriceCost = true;
                // The backing field is set directly and the change is raised by hand, which hides
                // the compare-prices view.
                _isSaleOrderComparePricesShowing = false;
                RaisePropertyChanged(() => IsSaleOrderComparePricesShowing, false);

                // The confirmed check result is kept on the order as JSON. This happens even when
                // CanSaveQuote is false and nothing else is saved.
                Model.CheckPriceCostJson = JsonConvert.SerializeObject(model);
                RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment;

                if (_saleOrderSaveManager.CanSaveQuote())
                {
                    await _saleOrderComparePriceManager.UpdateSoItems(model);

                    SaveModel = model;

                    await _saleOrderSaveDraftManager.UpdateChangedItems();

                    // Only a Create check stores a quote request, built from the check's own
                    // SaveModel.
                    if (model.CheckPriceCostType == CheckPriceCostType.Create)
                    {
                        await _saleOrderQuoteRequestManager.SaveQuoteRequestForPoAsync(model.SaveModel);
                    }

                    if (SaleOrderStatusExtension.IsNotProcessed(SalesOrderStatus))
                    {
                        await _saleOrderQuoteRequestManager.UpdateQuoteRequestBySaleOrder(model.QuoteRequestId);

                        // A Create check skips this revert, so approved vendor quotes are reverted
                        // only for the other check types.
                        if (model.CheckPriceCostType != CheckPriceCostType.Create)
                        {
                            await _saleOrderQuoteRequestManager.RevertApprovedVendorQuotes(model.QuoteRequestId);
                        }

                        // For example, GetPriceAndCost sets this to true and the editor refreshes
                        // after saving. Create sets it to false: the editor then closes in the
                        // quoting branch, and the validation callback returns true without
                        // refreshing.
                        var refreshSoAndOpenQuotes =
                            model.CheckPriceCostType == CheckPriceCostType.GetPrice ||
                            model.CheckPriceCostType == CheckPriceCostType.GetPriceAndCost;

                        // Orders outside the QuoteRequested and Quoting states are saved through
                        // validation. Orders in those states save the quote and open the tender's
                        // vendor quotes.
                        if (EnumEx.NotIn<SaleOrderQuotingStatus>(QuotingStatus,
                                SaleOrderQuotingStatus.QuoteRequested, SaleOrderQuotingStatus.Quoting))
                        {
                            await _saleOrderSaveManager.SaveAndCloseAfterValidation(async control =>
                            {
                                if (refreshSoAndOpenQuotes)
                                {
                                    await RefreshAsync();
                                }

                                return true;
                            }, null);
                        }
                        else
                        {
                            await _saleOrderSaveManager.SaveQuoteAsync();

                            // TenderOrderId must have a value here, because .Value throws
                            // InvalidOperationException when it is null.
                            var quotes =
                                await _quotingService.LoadVendorQuotesByTenderOrder(Model.TenderOrderId!.Value);

                            // Each loaded vendor quote opens in its own transaction window.
                            foreach (var quote in quotes)
                            {
                                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Quote, quote.Id);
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
                        // Orders that are already processed skip all quote request handling and
                        // close once the save completes.
                        await _saleOrderSaveManager.SaveAndCloseAfterValidation(CloseAfterSaveAsync, null);
                    }
                }
            }
            finally
            {
                // Resetting the flag here keeps it from leaking into later saves after a failure.
                Model.IgnoreCheckPriceCost = false;
                Wait(false);
            }
        }


        private bool checkCustomerCredit;

        /// <summary>
        /// Уставка клиента
        /// </summary>
        public bool CheckCustomerCredit
        {
            get { return checkCustomerCredit; }
            set
            {
                checkCustomerCredit = value;
                RaisePropertyChanged(() => CheckCustomerCredit, false);
            }
        }

        #region Private methods

        /// <summary>
        /// Задать текст доп информации
        /// <param name="value">Значение информации о клиенте</param>
        /// </summary>
        private async Task SetCustomerAdditionalInfoAsync(OMS.Models.Shared.Customer.CustomerShortDto value)
        {
            // A null customer or a customer without an Id leaves the panel as it is.
            if (value?.Id == null)
            {
                return;
            }

            // The customer's notes, balances and hold state are shown by the customer summary of
            // the transaction panel, which reloads for the order's customer.
            Wait(true);
            try
            {
                if (TransactionPanel != null)
                {
                    // If TransactionPanel is null, only the busy indicator flashes.
                    await TransactionPanel.RefreshDataAsync();
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Устанавливает номер дополнительного заказа
        /// <param name="value">Значение номера дополнительного заказа</param>
        /// <param name="customerId">Код клиента</param>
        /// </summary>
        private async Task SetAdditionalOrderNoAsync(string value, long? customerId)
        {
            // A blank number is generated only when a customer is known. For example, an empty
            // value with customer 5 gets a generated SaleOrder number for the Planning state,
            // while an empty value with no customer is stored as is.
            if (string.IsNullOrWhiteSpace(value) && customerId != null)
            {
                Model.AdditionalOrderNo = await _customerService.GenerateNumber(BusinessObjectType.SaleOrder, BusinessObjectState.Planning, null, customerId, value);
            }
            else
            {
                Model.AdditionalOrderNo = value;
            }
        }

        // Методы, связанные с обработкой оплаты
        public async Task<OrderPaymentTermModel> GetPaymentTermByID(long? paymentTermId)
        {
            // A missing id returns null without calling the settings service.
            return !paymentTermId.HasValue
                ? null
                : await _orderPaymentTermSettingsService.Get(paymentTermId.Value);
        }

        #endregion

        /// <summary>
        /// Save callback that closes the editor once the order has been saved.
        /// </summary>
        private Task<bool> CloseAfterSaveAsync(BaseChildControl window)
        {
            // The window argument is ignored. The callback closes the editor and reports success
            // through an already completed task.
            OnWindowClosing();

            return Task.FromResult(true);
        }
    }
}
