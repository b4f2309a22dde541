using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Newtonsoft.Json;
using OMS.CommandParamModels.SaleOrderModels;
using OMS.CommandParamsModels.BaseOrder.BaseOrderItem;
using OMS.CommandParamsModels.SaleOrderCommandParams.SalesOrderItem;
using OMS.Common.ExtensionMethods.DtoModel;
using OMS.Common.Extensions;
using OMS.Common.Extensions.DateTime;
using OMS.Common.Extensions.DevExpress.Grid;
using OMS.Common.Extensions.DevExpress.LookupEdit;
using OMS.Common.Extensions.DokPlanExtension;
using OMS.Common.Extensions.Measurement;
using OMS.Common.Extensions.Model;
using OMS.Common.Extensions.OrderDiscountExtensions;
using OMS.Common.Extensions.Reservation;
using OMS.Common.Extensions.SaleOrder;
using OMS.Common.Extensions.Schedule;
using OMS.Common.Extensions.ShippingPricing;
using OMS.Common.Helpers.Enum.Extensions.EnumDescriptionMethods;
using OMS.Common.Helpers.Enum.Extensions.EnumDescriptionExtendedMethods;
using OMS.Common.Events.Standard;
using OMS.Common.Extensions;
using OMS.Common.Extensions.DateTime;
using OMS.Common.Extensions.DevExpress.Grid;
using OMS.Common.Extensions.DevExpress.LookupEdit;
using OMS.Common.Extensions.Reservation;
using OMS.Common.Extensions.SaleOrder;
using OMS.Common.Helpers;
using OMS.Common.Helpers.Enum.Extensions.EnumDescriptionExtendedMethods;
using OMS.Common.Helpers.Enum.Extensions.EnumDescriptionMethods;
using OMS.Core.Helpers;
using OMS.Documents.Client;
using OMS.Domain.Models.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Enums;
using OMS.Domain.Models.Freight;
using OMS.Domain.Models.Freight.GenericFreight;
using OMS.Domain.Models.Inventory;
using OMS.Domain.Models.ItemThumbnail;
using OMS.Domain.Models.LeadSource;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.CustomerBalance;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Shipping;
using OMS.Domain.Models.Shipping.ScheduleItemInfo;
using OMS.Domain.Models.TaxRate;
using OMS.Domain.Models.TaxRate.LocationSelector;
using OMS.Documents.Client;
using OMS.Domain.Enum.Tax;
using OMS.Managers;
using OMS.Models.Shared.Common;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Enums.Label;
using OMS.Models.Shared.Enums.LeadSource;
using OMS.Models.Shared.Enums.Measurement;
using OMS.Models.Shared.Enums.Reservation;
using OMS.Models.Shared.Enums.SaleOrder;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings.Enums;
using OMS.Models.CustomerBackOrder;
using OMS.Models.Schedule.Shipping;
using OMS.Models.SaleOrder.Read;
using OMS.Shared.Measurements;
using OMS.Quoting.Models.Dtos.QuoteSoItem;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Services;
using OMS.Reservation.Shared.Extensions.DevExpress.Contracts;
using OMS.Reservation.Shared.Helpers;
using OMS.Shared.Common.Extensions.DevExpress;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.ECommerce.Models.Checkout;
using OMS.ExceptionManagement;
using OMS.ViewModels.Core.Navigation;
using OMS.Configuration;
using OMS.Remote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Tenant.Remote.Dtos.Settings;
using OMS.UnitOfMeasure.Shared.Extensions;
using OMS.UnitOfMeasure.Shared.Helpers;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Discount.Interfaces.Models.SaleOrder;
using OMS.Shared.Common.Discount.Models.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Exceptions;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Enum.Extensions.EnumDescriptionExtendedMethods;
using OMS.Shared.Common.Helpers.Enum.Extensions.EnumDescriptionMethods;
using OMS.Shared.Common.Models.Dictionary;
using OMS.Shared.Common.Money.Models;
using OMS.Measurements;
using OMS.Shared.Common.Providers;
using OMS.ShippingPriceTagPrinting.Contracts;
using OMS.ShippingPriceTagPrinting.Models.Shared;
using OMS.Utils;
using OMS.View.Core.Helpers;
using OMS.View.Core.Interfaces;
using OMS.View.Core.Interfaces.BaseOrder;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.View.SaleOrder.Edit;
using OMS.Validators;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.ViewModelInitializeData;
using OMS.ViewModels.Core.Extenstions;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.SaleOrder.ViewModelInitializeData;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Core.TaxRate.LocationSelector;
using OMS.ViewModels.Customer.Edit.PageViewModels;
using OMS.ViewModels.Customer.Edit.SaleOrderInfo.Models;
using OMS.ViewModels.ItemThumbnail;
using OMS.ViewModels.Message.Imported;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.Quoting.SaleOrder;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.InformationPanel.DetailedInfo;
using OMS.ViewModels.SaleOrder.Edit.InformationPanel.EmergencyInfo;
using OMS.ViewModels.SaleOrder.Edit.InformationPanel.FreightItems;
using OMS.ViewModels.SaleOrder.Edit.InformationPanel.GymItems;
using OMS.ViewModels.SaleOrder.Edit.InformationPanel.OtherItems;
using OMS.ViewModels.SaleOrder.Edit.InformationPanel.PaperItems;
using OMS.ViewModels.SaleOrder.Edit.InformationPanel.PlasticItems;
using OMS.ViewModels.SaleOrder.Edit.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.Interfaces.SaleOrderItemViewModelInitialize;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.Calculation;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.Copy;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.MaximumRetailPriceValidators;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.PaymentHoldWarningManager;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SaleOrderItemChangeHandlers;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SaleOrderPriceMatch;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SaleOrderPriceMatch.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SaleOrderSave;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SaleOrderSave.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.FreightItemCreateManger;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SaleOrderItemChangeHandlers;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SalesInfo;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.SelectCustomerSpecificInformationManager;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.Sequence;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.ShippingPricing;
using OMS.ViewModels.SaleOrder.Edit.Other;
using OMS.ViewModels.SaleOrder.Edit.Other.Composite;
using OMS.ViewModels.SaleOrder.Edit.Other.Composite.Interface;
using OMS.ViewModels.SaleOrder.Edit.QuickFindItem.Models.Controls;
using OMS.ViewModels.SaleOrder.Edit.QuotingStatuses;
using OMS.ViewModels.SaleOrder.Edit.SaleOrderItemViewModelInitializers;
using OMS.ViewModels.SaleOrder.Edit.SaleOrderItemViewModelInitializers.ISaleOrderItemViewModelInitializer;
using OMS.ViewModels.SaleOrder.Edit.SaleOrderItemViewModelInitializers.SpecialByder;
using OMS.ViewModels.SaleOrder.Other.Composite.Other;
using OMS.ViewModels.SaleOrder.Edit.Tabs;
using OMS.ViewModels.SaleOrder.Edit.TaxRate;
using OMS.ViewModels.Shared.Common;
using OMS.ViewModels.Shared.BaseOrder.Addresses;
using OMS.ViewModels.Shared.TaxRate;
using OMS.ViewModels.Shared.TaxRate.Address.View;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using OMS.ViewModels.SaleOrder.Edit.FreightItemMultiAddresses;
using OMS.Domain.Models.Schedule.Freight;
using OMS.ViewModels.SaleOrder.Edit.ShippingScoring;
using OMS.Shared.Common.FormatProvider;
using OMS.ViewModels.SaleOrder.Edit.ManagersAndUtilities.Services;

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
        /// Shows the quote-save prompt for the complete-quote action, then the hold dialog. Returns
        /// false only when the prompt is declined, and in that case HoldData is left unchanged.
        /// </summary>
        private async Task<bool> CheckHoldModalWindowAsync()
        {
            if (!await AskForQuoteSaveAsync(false, false,
                    (int) SaleOrderActionTypeEnum.CompleteQuote))
                return false;

            // The hold dialog result is stored even if the user picks no hold, so callers should
            // read HoldData and not rely on the return value.
            this.HoldData =
                await _holdModalManager.GetSalesOrderHoldModalResult(SalesOrderStatus, CanHoldModalOnClientNote());

            return true;
        }

        /// <summary>
        /// This is async void, so an error thrown during the quick save cannot be caught by the
        /// caller.
        /// </summary>
        public override async void SaveCurrent()
        {
            await AskQuickSaveAsync(this.OnQuickSaveRequestedAsync);
        }

        public override async Task MinimizeAsync()
        {
            // The UI must be fully loaded before the save prompt. The window is minimized only
            // after the prompt has finished.
            await ValidateToLoadUIAsync();

            await AskQuickSaveAsync(this.OnQuickSaveRequestedAsync);

            await base.MinimizeAsync();
        }

        /// <summary>
        /// Runs after the price and cost check dialog closes. The check is turned off for the whole
        /// save so that saving does not open the check again. The finally block turns it back on
        /// and ends the wait state even when a step throws.
        /// </summary>
        internal async void OnQuickSaveRequestedAsync(CheckPriceCostModel model)
        {
            Wait();
            try
            {
                // This has to be set before any save call below, or the save would ask for the
                // price and cost check again.
                Model.IgnoreCheckPriceCost = true;
                // The backing field is set directly, and the notification is raised by hand with
                // the flag set to false.
                _isSaleOrderComparePricesShowing = false;
                RaisePropertyChanged(LookUpTextHelper.PropertyName(() => IsSaleOrderComparePricesShowing), false);

                // The dialog result is stored on the model as JSON so that it is saved with the
                // order.
                Model.CheckPriceCostJson = JsonConvert.SerializeObject(model);
                RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment;

                // When a quote cannot be saved, nothing else happens. The finally block still
                // restores the flag and the wait state.
                if (_saleOrderSaveManager.CanSaveQuote())
                {
                    // Item prices and costs from the dialog are applied before SaveModel is set
                    // and before changed items are pushed to the draft.
                    await _saleOrderComparePriceManager.UpdateSoItems(model);

                    SaveModel = model;

                    await _saleOrderSaveDraftManager.UpdateChangedItems();

                    // Only the Create choice saves a new quote request for purchasing. It must
                    // happen before the request is linked to the order below.
                    if (model.CheckPriceCostType == CheckPriceCostType.Create)
                    {
                        await _saleOrderQuoteRequestManager.SaveQuoteRequestForPoAsync(model.SaveModel);
                    }

                    // Unprocessed orders go through the quote request flow. Processed orders only
                    // save and close.
                    if (SaleOrderStatusExtension.IsNotProcessed(SalesOrderStatus))
                    {
                        await _saleOrderQuoteRequestManager.UpdateQuoteRequestBySaleOrder(model.QuoteRequestId);

                        // On every choice except Create, vendor quotes that were already approved
                        // are reverted, because this is an existing request being re-run.
                        if (model.CheckPriceCostType != CheckPriceCostType.Create)
                        {
                            await _saleOrderQuoteRequestManager.RevertApprovedVendorQuotes(model.QuoteRequestId);
                        }

                        // After a GetPrice or GetPriceAndCost choice, the order is refreshed and
                        // stays open. Other choices close the window.
                        var refreshSoAndOpenQuotes =
                            model.CheckPriceCostType == CheckPriceCostType.GetPrice ||
                            model.CheckPriceCostType == CheckPriceCostType.GetPriceAndCost;

                        // If the order is not currently being quoted, a normal validated save is
                        // done. The refresh happens inside the save callback, so it runs only when
                        // the save goes through.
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
                            });
                        }
                        else
                        {
                            // While the order is being quoted, the quote is saved first so that
                            // the vendor quotes loaded next belong to the saved tender order.
                            await _saleOrderSaveManager.SaveQuoteAsync();

                            // TenderOrderId is expected to be set whenever QuotingStatus is
                            // QuoteRequested or Quoting. If it is null, the forced Value read
                            // throws and the save stops here.
                            var quotes =
                                await _quotingService.LoadVendorQuotesByTenderOrder(Model.TenderOrderId!.Value);

                            // Every vendor quote opens in its own window. When there are no
                            // quotes, no windows open.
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
                        await _saleOrderSaveManager.SaveAndCloseAfterValidation(CloseAfterSaveAsync);
                    }
                }
            }
            finally
            {
                Model.IgnoreCheckPriceCost = false;
                Wait(false);
            }
        }


        /// <summary>
        /// Уставка клиента
        /// </summary>
        public bool CheckCustomerCredit
        {
            get { return checkCustomerCredit; }
            set
            {
                checkCustomerCredit = value;
                RaisePropertyChanged(LookUpTextHelper.PropertyName(() => CheckCustomerCredit), false);
            }
        }

        #region Private methods

        /// <summary>
        /// Задать текст доп информации
        /// <param name="value">Значение информации о клиенте</param>
        /// </summary>
        private async Task SetCustomerAdditionalInfoAsync(OMS.Models.Shared.Customer.CustomerShortDto value)
        {
            // Stays empty when the customer lookup returns nothing or no display setting matches.
            var AdditionalText = "";

            // Loading is turned off again only at the end of the method. If the service call
            // throws, the screen stays in the loading state.
            SetAsLoading(true);

            var tenantSettings = await _companySettingsService.GetTenantSettingsAsync();

            if (this._customerAdditionalInfo != null)
            {
                this._customerAdditionalInfo.IsBusy = true;
            }

            var customerInfo = await customerService.GetCustomerListAdditionalInfoAsync(value.Id);

            if (customerInfo != null)
            {
                // The order-level setting is checked first. Photo applies only when photo upload
                // is enabled. Otherwise the customer-level setting decides, and here the photo
                // also needs the upload flag.
                AdditionalText = (tenantSettings.InformationSettings?.OrderOpenPolicy, tenantSettings.InformationSettings?.HasCustomerPhotoUpload) switch
                {
                    (CustomerAdditionalInfoSettingsView.Policy, _) => customerInfo.Policy,
                    (CustomerAdditionalInfoSettingsView.Photo, true) => await GetCurrentCustomerPhoto(customerInfo.Photo),
                    (_, _) => ((CustomerAdditionalInfoSettingsView) tenantSettings.InformationSettings!.CustomerOpenPolicy) switch
                    {
                        CustomerAdditionalInfoSettingsView.Policy => customerInfo.DefaultSalesOrderPolicy,
                        CustomerAdditionalInfoSettingsView.Photo when tenantSettings.InformationSettings.HasCustomerPhotoUpload => await GetCurrentCustomerPhoto(customerInfo.Photo),
                        _ => string.Empty
                    }
                };

                // The panel is optional. The account fields below are still updated when the panel
                // is null.
                if (_customerAdditionalInfo != null)
                {
                    _customerAdditionalInfo.PhotoInfo = (AdditionalText, customerInfo);
                    _customerAdditionalInfo.Note = customerInfo.Note;
                    _customerAdditionalInfo.LastPurchaseDate = customerInfo.LastPurchaseDate;
                    _customerAdditionalInfo.HasBalanceOnCustomerAccount =
                        customerInfo.HasBalanceOnCustomerAccount;
                    _customerAdditionalInfo.AccountBalance = customerInfo.AccountBalance;
                }
            }

            if (AccountInfo != null && customerInfo != null)
            {
                AccountInfo.HasStatement = customerInfo.HasStatement;
                AccountInfo.HasOpenBalance = customerInfo.HasOpenBalance;
                AccountInfo.IsStatementHold = customerInfo.IsStatementHold;
                AccountInfo.HoldReason = customerInfo.HoldReason;
                // The receivable balance takes the same AccountBalance value as the panel.
                AccountInfo.ReceivableBalance = customerInfo.AccountBalance;
                AccountInfo.IsCreditCard = customerInfo.IsCreditCard;
                this.AccountInfo.IsOnHold = customerInfo.IsOnHold;            }

            SetAsLoading(false);

            if (this._customerAdditionalInfo != null)
            {
                this._customerAdditionalInfo.IsBusy = false;
            }
        }

        /// <summary>
        /// Устанавливает номер дополнительного заказа
        /// <param name="value">Значение номера дополнительного заказа</param>
        /// <param name="customerId">Код клиента</param>
        /// </summary>
        private async Task SetAdditionalOrderNoAsync(string value, long? customerId)
        {
            // A blank number with a known customer gets a generated one. Whitespace input with no
            // customer is stored as given.
            if (string.IsNullOrWhiteSpace(value) && customerId != null)
            {
                Model.AdditionalOrderNo = await _orderNoRetriever.GetAdditionalOrderNo((long) customerId, BusinessObjectType.SaleOrder);
            }
            else
            {
                Model.AdditionalOrderNo = value;
            }
        }

        // Методы, связанные с обработкой оплаты
        public async Task<OrderPaymentTermModel> GetPaymentTermByID(long? paymentTermId)
        {
            return !paymentTermId.HasValue
                ? null
                : await paymentTermRetriever.GetPaymentTermByIdAsync(PaymentTermEntity.SaleOrder,
                    paymentTermId.Value);
        }

        #endregion
    }
}
