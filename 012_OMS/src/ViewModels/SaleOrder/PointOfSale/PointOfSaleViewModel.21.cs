using OMS.Application.Interfaces;
using OMS.Application.Services.Orders;
using OMS.Application.Services.Reporting;
using OMS.Application.Services.SaleOrders;
using OMS.Application.Services.Support;
using OMS.Application.Services.Ticket;
using OMS.Business.Clients;
using OMS.CashRegister.Enums;
using OMS.CashRegister.Interfaces;
using OMS.Core.Base.Providers;
using OMS.Core.Helpers;
using OMS.Core.ServiceInjection;
using OMS.Domain.Models.Barcodes;
using OMS.Domain.Models.Customers;
using OMS.Domain.Models.Discounts;
using OMS.Domain.Models.Employees;
using OMS.Domain.Models.EmployeeSchedules;
using OMS.Domain.Models.Inventory;
using OMS.Domain.Models.Products;
using OMS.Domain.Models.Promotions;
using OMS.Domain.Models.Quotes;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Enums;
using OMS.Domain.Models.Stores;
using OMS.Domain.Models.Taxes;
using OMS.Managers.Base;
using OMS.Managers.Interfaces.Accounting;
using OMS.Managers.Interfaces.Barcodes;
using OMS.Managers.Interfaces.Customers;
using OMS.Managers.Interfaces.Discounts;
using OMS.Managers.Interfaces.Employees;
using OMS.Managers.Interfaces.GiftCards;
using OMS.Managers.Interfaces.Preferences.General;
using OMS.Managers.Interfaces.Products;
using OMS.Managers.Interfaces.Quotes;
using OMS.Managers.Interfaces.Restaurants;
using OMS.Managers.Interfaces.SaleOrder;
using OMS.Managers.Interfaces.ServiceProviders;
using OMS.Managers.Interfaces.Settings.General;
using OMS.Managers.Interfaces.Setup;
using OMS.Managers.Interfaces.Ticket;
using OMS.Managers.Interfaces.Users;
using OMS.Measurements.Data;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Tickets.Sales;
using OMS.Models.Sync;
using OMS.Quoting.Models.Quoting.Models;
using OMS.Quoting.Models.Quotes;
using OMS.Quoting.Models.Quotes.Sales;
using OMS.Reports.DataSources.SaleOrders;
using OMS.Shared.Common.Discount.Calculators.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Utilities;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Messages;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Dialog;
using OMS.ViewModels.Core.EventMessages;
using OMS.ViewModels.Core.Factories;
using OMS.ViewModels.Core.ItemRow;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.RestaurantTable;
using OMS.ViewModels.Core.Support.Services.Printing;
using OMS.ViewModels.EInvoice.Services;
using OMS.ViewModels.Inventory.BarcodeGenerator;
using OMS.ViewModels.Physical.Printer.PointOfSale.OptionsContent;
using OMS.ViewModels.Quote.Sale;
using OMS.ViewModels.Quote.Sale.ListQuote;
using OMS.ViewModels.QuotePro.Sale;
using OMS.ViewModels.Receipt.Differed;
using OMS.ViewModels.Receipt.QuickView;
using OMS.ViewModels.Receipt.Taxable;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.Ticket.PrintAndCollect;
using OMS.ViewModels.Ticket.PrintAndCollect.Enums;
using Resources.Strings.Messages;
using OMS.ViewModels.SaleOrder.PointOfSale.Settings;
using OMS.ViewModels.QuotePro.Sale.List;
using OMS.ViewModels.QuotePro.Sale.Templates;
using OMS.ViewModels.SaleOrder.PointOfSale.Packages;
using OMS.ViewModels.EInvoice.Confirmations;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.Print;
using OMS.Shared.Common.Models.Products.Packages;
using OMS.Utils.Exceptions;
using Resources.Strings.Pos;
using Resources.Strings.Common.Dialogs;
using OMS.Domain.Models.Common;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Models.Shared.SaleOrder.Lots;
using OMS.Models.Shared.SaleOrder.Lots.Queries;
using OMS.Domain.Models.Billing;
using OMS.Shared.Common.Dtos;
using OMS.Domain.Models.Addresses;
using OMS.ViewModels.QuotePro.PrintOptions;
using OMS.ViewModels.Receipt.Printing.Models;
using OMS.Manager.Interfaces;
using OMS.ViewModels.Order;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Managers.Interfaces.Discounts.Queries.Models.Input.Product;
using OMS.Models.Shared.Products.Queries.Inputs;
using OMS.Shared.Common.Discount.Interfaces.Models.Product;
using OMS.ViewModels.Core.Payments.Interfaces.Support;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal
{
    /// <summary>
    /// Runs the payment checks in a fixed order. The first check that fails shows its message and
    /// ends the call. The panel, print and reset steps run only once every check has passed.
    /// </summary>
    private async Task HandlePaymentAsync(PaymentType? type = null, bool forceOpenPaymentPanel = false)
    {
        // Because of short-circuiting, stock and sellability are checked only after the cashier's
        // cash state passes.
        if (await ShouldAbortPaymentProcess(type, forceOpenPaymentPanel) || !await VerifyIfCashierNeedsToCloseCashAsync() || !await VerifyOutOfStock() || !await CanItemsBeSoldAsync())
        {
            return;
        }

        string number = await GetOrderNumber();
        var settings = await SettingsService.GetCompanySettings();

        // A true result from Send cancels payment here, before any numbering or item checks.
        if (Messenger.Default.Send(new PosOrderBeforePaymentMessage(number)))
        {
            return;
        }

        // The numbering error is reported with the number and prefix that ran out.
        if (MessageDetail is PosOrderNumberingExceededException exception)
        {
            IsBusy = true;
            await Dialogs.Dialog(MessagesManager.Dialogs.ExceededInvoiceNumberingMessage(exception.Number, exception.Prefix), OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }

        // Counts only items without a ProductVariantId whose ActualQuantity is null or above zero.
        // For example, 3 such items with one at quantity 0 gives 2.
        int itemsToPayQty = Items.Where(x => !x.ProductVariantId.HasValue).Count(x => !x.ActualQuantity.HasValue || x.ActualQuantity > 0);

        if (settings.Pos.Payment.VerifyVariantProductsSelection && Items.Any(item => ((!string.IsNullOrEmpty(item.BundleSlot.InternalCode) && !string.IsNullOrEmpty(BundleSlotTables.TableBundleKey(item.BundleSlot.InternalCode, true))) || (!string.IsNullOrEmpty(item.BundleSlot.InternalCode) && !string.IsNullOrEmpty(BundleSlotTables.TableBundleKey(item.BundleSlot.InternalCode, true)))) && (item.ProductVariantId == null || item.VariantsUnits == null || item.VariantsUnits.Count == 0)))
        {
            IsBusy = true;
            await Dialogs.Dialog(PosMessages.VariantProduct_NotChosenBody, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }

        // A limit of 0 or less turns this check off. With a limit of 10, 11 items are refused and
        // 10 pass.
        if (settings.Pos.TicketItemLimit > 0 && settings.Pos.TicketItemLimit < itemsToPayQty)
        {
            await WarnAboutItemCountLimitExceeded(settings.Pos.TicketItemLimit, itemsToPayQty);
            return;
        }

        // A subtotal equal to the default value, zero, blocks payment.
        if (Subtotal == default)
        {
            IsBusy = true;
            await Dialogs.Dialog(MessagesManager.Dialogs.ItemWithoutSubtotalMessage, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }

        // Any item whose expiration date is exactly the default date blocks payment, but only when
        // lots are required and the configuration is app-generated.
        if (Items.Any(item => item.ExpirationDate.IsExactlyDefaultDate() == true) == true && settings.Pos.Payment.RequireUseOfLotsIfAvailable == true && CompanyConfiguration.IsAppGenerated == true)
        {
            IsBusy = true;
            await Dialogs.Dialog(MessagesManager.Dialogs.ValidLotsMessage, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }
        
        // Printing comes before the e-invoice check, so the order may be printed even if that
        // check then stops payment.
        if (settings.Pos.Printing.PrintSaleOrderBeforePayment == true)
        {
            await PrintAsync();
        }

        if (CompanyConfiguration.Features.EInvoicingEnabled == true)
        {
            // Only a work-in-progress customer that is missing an ID number blocks payment. With
            // no such customer, the check is skipped.
            if (!ReferenceEquals(Model, null) && !ReferenceEquals(Model.WipCustomer, null) && Model.WipCustomer.IdNumber.IsNullOrMissing)
            {
                IsBusy = true;
                await Dialogs.Dialog(MessagesManager.Dialogs.ElectronicInvoiceRNCOrCedulaRequired, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
                IsBusy = false;
                return;
            }

            // Runs only after the ID check above has passed.
            await EInvoice.CreateNewCustomerIfWIPExistsAsync(this);
        }

        // forceOpenPaymentPanel opens the panel even when the setting is off.
        if (settings.Pos.Payment.ShowPaymentPanel == true || forceOpenPaymentPanel)
        {
            if (PaymentPanelViewModelFactory is not PaymentPanelViewModelFactory)
            {
                this.Warn(MessagesManager.Warnings.PaymentPanelRequired);
                return;
            }

            // An existing panel is reused. A new one is built from Model.Clone() rather than Model
            // itself.
            if (PaymentPanel == null)
            {
                PaymentPanel = PaymentPanelViewModelFactory.Create(new SaleOrderPaymentPanelData<SaleOrderModel>(Model.Clone(), forceOpenPaymentPanel));
            }

            PaymentPanel.SelectedPaymentType = type;

            bool? paymentRes = await ShowAsync<PaymentPanelViewModel?>(PaymentPanel, true);
            
            // When the panel returns false in unpaid-order mode, it is reopened once with the same
            // payment type, unless that type is OrderUnpaid.
            if (paymentRes == false && UseOrderUnpaid == true && type != PaymentType.OrderUnpaid)
            {
                PaymentPanel.SelectedPaymentType = type;
                
                await ShowAsync<PaymentPanelViewModel?>(PaymentPanel, true);
            }

            // Clearing the panel makes the next payment build a new one. This path returns without
            // resetting the sale.
            PaymentPanel = null;
            return;
        }

        // With printing disabled, the sale is left as it is and not reset.
        if (settings.Pos.Printing.Enable == false)
        {
            return;
        }

        // The sale is reset first and the barcode queue cleared after, so the next customer starts
        // from an empty order and an empty queue.
        Reset();
        BarcodeReaderService.ClearQueue();
    }
}
