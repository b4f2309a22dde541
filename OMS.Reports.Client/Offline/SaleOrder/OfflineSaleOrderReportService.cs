/*
 * Builds the data row that a sale-order receipt report is rendered from, working from an order
 * model, its item lines and company settings. CreateOrderReceiptDataSource drives the work: it
 * copies header values and net totals, adds the logo, customer block, account balances and item
 * rows, and then calls three private mappers for payment parts, merchant transactions and gift
 * card balances. The method also changes the model it is given: it flips the refund sign, trims
 * the order number and can fill ChildItems on item lines. Settings left null are loaded from the
 * company settings provider before anything else runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Remote.Services;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Helpers;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Core.Base.Security;
using OMS.Utils;
using OMS.Shared.Common.Enums.Settings;
using OMS.Remote.Services.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Core.Managers;
using OMS.Core.Helpers;
using OMS.Models.Shared.GiftCards;

namespace OMS.Reports.Client.Offline.SaleOrder
{
    public class OfflineSaleOrderReportService
    {
        /// <summary>
        /// Company settings are read only when the caller passes none.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Used only to name the logged-in user's register when the settings ask for it.
        /// </summary>
        private readonly ICashRegisterService _cashRegisterService;
        private readonly SecurityManager _securityManager;
        private readonly IAppConfig _appConfig;
        /// <summary>
        /// Fills customer and company fields on the finished row, after the item rows exist.
        /// </summary>
        private readonly OfflineCompanyDataSettingProvider _offlineCompanyDataSettingProvider;
        private readonly FormBuilderSettingsProvider _formBuilderSettingsProvider;
        /// <summary>
        /// Used only to look up the name of the credit card fee item.
        /// </summary>
        private readonly ItemService _itemService;
        /// <summary>
        /// Loads current gift card balances for the gift card section of the receipt.
        /// </summary>
        private readonly GiftCardService _giftCardService;

        public OfflineSaleOrderReportService(CompanySettingsProvider companySettingsProvider,
            ICashRegisterService cashRegisterService,
            SecurityManager securityManager,
            IAppConfig appConfig,
            OfflineCompanyDataSettingProvider offlineCompanyDataSettingProvider,
            FormBuilderSettingsProvider formBuilderSettingsProvider,
            ItemService itemService,
            GiftCardService giftCardService)
        {
            _companySettingsProvider = companySettingsProvider;
            _cashRegisterService = cashRegisterService;
            _securityManager = securityManager;
            _appConfig = appConfig;
            _offlineCompanyDataSettingProvider = offlineCompanyDataSettingProvider;
            _formBuilderSettingsProvider = formBuilderSettingsProvider;
            _itemService = itemService;
            _giftCardService = giftCardService;
        }

        /// <summary>
        /// Returns one receipt row whose Items array is flat, with each group row followed by its
        /// visible child rows. Set decreaseGiftCardBalance when the printed gift card balances
        /// should subtract this order's gift card payments. Pass isPos through to the row for
        /// layout.
        /// </summary>
        public async Task<SaleOrderReceiptDataSourceRow> CreateOrderReceiptDataSource(
            Domain.Models.SaleOrders.SaleOrderModel model,
            IList<Domain.Models.SaleOrders.SaleOrderItemModel> items,
            CompanySettingsDto settings,
            bool decreaseGiftCardBalance,
            bool isPos = false)
        {
            settings ??= await _companySettingsProvider.Get();
            var formBuilderSettings = await _formBuilderSettingsProvider.Get(false);
            // A null customer counts as not anonymous, so customer fields are still filled, though
            // they come out null.
            var isAnonymous = model.Customer is { IsAnonymous: true };
            // The refund is taken as an absolute value, so its stored sign does not matter here.
            // For example, a received amount of 100 with a refund of 5 or -5 gives 95. With no
            // ReceivePayment the result is null, and it becomes 0 below.
            decimal? modelRestPayment = model.ReceivePayment?.Amount - Math.Abs(model.Refund);

            decimal paymentAmount = modelRestPayment ?? 0;
            // Makes the refund on the model non-positive. The receipt row negates it again, so a
            // refund of 5 or -5 prints as 5.
            if (model.Refund > 0)
            {
                model.Refund *= -1m;
            }

            // Warehouse special instructions replace the company-wide ones only when they are
            // non-empty.
            string specialInstructions = settings.ReceiptSpecialInstructions;
            if (!string.IsNullOrEmpty(model.Warehouse?.ReceiptSpecialInstructions))
            {
                specialInstructions = model.Warehouse?.ReceiptSpecialInstructions;
            }

            // Replace removes each "-D" in the number, and it runs only when the number ends with
            // that marker.
            if (model.Number.EndsWith("-D"))
            {
                model.Number = model.Number.Replace("-D", string.Empty);
            }

            // The receipt's subtotal, tax, discount and total come from this helper, not straight
            // from the model. The excluded return totals are passed in as well.
            var netTotals = SaleOrderNetTotalsHelper.Calculate(
                model.SubTotal,
                model.TaxAmount,
                model.Total,
                model.DiscountAmount,
                model.DiscountRate,
                model.ExcludedReturnTotal,
                model.ExcludedReturnTaxAmount);

            var receiptRow = new SaleOrderReceiptDataSourceRow
            {
                Id = model.Id,
                Barcode = model.Barcode,
                SoDate = DateTime.Now,
                CompanyName = model.Warehouse?.Name,
                SoNumber = model.Number,
                CompanyWebsite = model.Warehouse?.Website,
                SubTotal = netTotals.SubTotal,
                TaxRate = model.TaxRate,
                TaxAmount = netTotals.TaxAmount,
                DiscountRate = model.DiscountRate,
                DiscountAmount = netTotals.DiscountAmount,
                Total = netTotals.Total,
                HasPayment = paymentAmount > 0,
                PaymentAmount = paymentAmount,
                AppliedAmount = paymentAmount > netTotals.Total ? netTotals.Total : paymentAmount,
                PaymentParts = MapPaymentParts(model),
                Refund = model.Refund * -1m,
                HideDiscountPercentOnPdf = !settings.ShowDiscountPercentOnPdf,
                HideDiscountAmountOnPdf = !settings.ShowDiscountAmountOnPdf,
                OrderNote = model.Notes?
                    .Where(x => x.ToCustomer)
                    .FirstOrDefault()
                    ?.Text,
                SpecialInstructions = specialInstructions?.Replace("\r\n", "<br>"),
                MerchantTransactionInfo = MapMerchantTransactionReportModels(model.ReceivePayment?.MerchantTransactionInfo),
                WarehouseAddress = model.Warehouse?.Address,
                WarehouseName = model.Warehouse?.Name,
                SupportTax = settings.SupportTax,
                ShowRestockingFee = settings.DefaultRestockingFeeOnItem,
                IsPos = isPos,
            };

            // A warehouse image takes precedence over the company logo. When neither is set,
            // ImageStream stays unset.
            if (model.Warehouse?.ImageId is not null)
            {
                var fileUrl = _appConfig.GetFileUrl(model.Warehouse.ImageId);
                receiptRow.ImageStream = await FileCache.HitAsync(fileUrl);
            }
            else if (settings.CompanyLogoId is not null)
            {
                var fileUrl = _appConfig.GetFileUrl(settings.CompanyLogoId);
                receiptRow.ImageStream = await FileCache.HitAsync(fileUrl);
            }

            // A single payment part named "Credit" means no card was charged, so merchant
            // transaction details are dropped from the receipt.
            if (receiptRow.PaymentParts.Count == 1 && receiptRow.PaymentParts[0].Name == "Credit")
            {
                receiptRow.MerchantTransactionInfo = null;
            }

            // A delivery order needs at least one item, and every item must be Shipped. A null or
            // empty item list gives false.
            var isDeliveryOrder = items?.Any() == true && items.All(x => x.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.Shipped);
            var billTo = new List<string>();

            // Each enabled customer field adds one line to BillTo. A null value joins as an empty
            // line.
            if (settings.ShowCustomerNameOnSalesReceipt && !isAnonymous)
            {
                receiptRow.CustomerName = model.Customer?.Name;
                billTo.Add(receiptRow.CustomerName);
            }

            if (settings.ShowCustomerPhoneOnSalesReceipt && !isAnonymous)
            {
                receiptRow.CustomerPhone = model.Customer?.MainPhone;
                billTo.Add(receiptRow.CustomerPhone);
            }

            if (settings.ShowCustomerFullAddressOnSalesReceipt && !isAnonymous)
            {
                receiptRow.CustomerFullAddress = model.OrderBillingAddress?.FormattedAddress;
            }

            // BillTo shows the billing address, or the shipping address for a delivery order.
            // CustomerFullAddress itself always holds the billing address.
            if (settings.ShowCustomerFullAddressOnSalesReceipt && !isAnonymous && !isDeliveryOrder)
            {
                billTo.Add(receiptRow.CustomerFullAddress);
            }
            else if (settings.ShowCustomerFullAddressOnSalesReceipt && !isAnonymous && isDeliveryOrder)
            {
                var shippingAddress = model.OrderShippingAddress?.FormattedAddress;
                billTo.Add(shippingAddress);
            }

            receiptRow.BillTo = string.Join(Environment.NewLine, billTo);
            receiptRow.IsDeliveryOrder = isDeliveryOrder;

            if (settings.ShowSalesRepOnSalesReceipt)
            {
                receiptRow.SaleRepresentative = model.SalesRepresentative?.Name;
            }

            if (settings.ShowUserOnSalesReceipt)
            {
                // This prints the user who builds the receipt, not a user stored on the order.
                receiptRow.UserName = _securityManager.CurrentUser.FullName;
            }

            if (settings.ShowRegisterOnSalesReceipt)
            {
                // The register comes from the logged-in user, not from the order.
                var register = await _cashRegisterService.LoadLoggedUserCashRegister();
                receiptRow.Register = register?.Name;
            }

            // Check refunds are summed and then made positive. Amounts of -10 and -5 give 15.
            var refundPayment = model.ReceivePayment?.CheckRefunds?.Sum(x => x.Amount) ?? 0;
            refundPayment = Math.Abs(refundPayment);

            if (receiptRow.PreviousAccountBalance != null && !isAnonymous)
            {
                receiptRow.AccountBalance = receiptRow.PreviousAccountBalance + netTotals.Total - paymentAmount + (model.ReceivePayment?.CreditAmount ?? 0)
                                            + (model.ReceivePayment?.CreditAmounts?.Sum(x => x.Amount) ?? 0) + refundPayment;
            }

            // Shows what stays owed. For example, with a total of 100, a payment of 60, credit 0
            // and check refunds of 10, the result is 100 - 60 + 0 + 10 = 50.
            receiptRow.OnAccount = (netTotals.Total - paymentAmount) + (model.ReceivePayment?.CreditAmount ?? 0) + refundPayment;

            if (receiptRow.GiftCardsBalances != null)
            {
                receiptRow.GiftCardsBalances = receiptRow.GiftCardsBalances.Any() ? receiptRow.GiftCardsBalances : null;
            }

            var itemRows = new List<SaleOrderReceiptDataSourceItemRow>();

            // Void and canceled lines never print. Child lines are reached only through their
            // parent in the branch below.
            foreach (var item in items)
            {
                // A line with a GroupId is a child and is printed only under its group.
                if (item.Status == SaleOrderItemStatus.Void || item.Status == SaleOrderItemStatus.Canceled || item.GroupId != null)
                {
                    continue;
                }

                // If a parent has no ChildItems, its children are found by GroupId and cached back
                // on the model item.
                var childItems = item.ChildItems != null && item.ChildItems.Count > 0
                    ? item.ChildItems.ToList()
                    : (item.ChildItems = items.Where(x => x.GroupId == item.Id).ToList());

                // The test uses the unfiltered children. A parent whose children are all hidden or
                // void still prints as a group row, with an empty ChildItems list.
                if (childItems.Count > 0)
                {
                    // A group row takes its rate, discount rate and amounts from the group helpers
                    // on the parent line, not from the parent's own values.
                    var itemGroupRow = MapReceiptItemModel(item, settings);
                    itemGroupRow.DiscountRate = item.GetGroupDiscountRate();
                    itemGroupRow.Price = item.GetGroupRate();
                    itemGroupRow.ExtPrice = item.GetGroupAmount() ?? 0;                    
                    itemGroupRow.ExtPriceWithDiscount = item.GetGroupAmount() ?? 0;
                    itemRows.Add(itemGroupRow);

                    var childRows = new List<SaleOrderReceiptDataSourceItemRow>();

                    foreach (var childItem in childItems)
                    {
                        // Children set to HideInReceipt are skipped. They still count toward the
                        // group amounts computed above.
                        if (childItem.Status == SaleOrderItemStatus.Void || childItem.Status == SaleOrderItemStatus.Canceled
                                                                           || childItem.OrderItemGroupMode == OrderItemGroupMode.HideInReceipt)
                        {
                            continue;
                        }

                        var childItemRow = MapReceiptItemModel(childItem, settings);
                        // Each visible child goes both into its group's ChildItems and into the
                        // flat list, directly after its parent.
                        childRows.Add(childItemRow);
                        itemRows.Add(childItemRow);
                    }

                    itemGroupRow.ChildItems = childRows;
                }
                else
                {
                    itemRows.Add(MapReceiptItemModel(item, settings));
                }
            }

            // Adds up the card charge amounts on card payments. Any non-zero sum, including a
            // negative one, qualifies for the fee line below.
            var giftCardsAmounts = model.ReceivePayment?.ByCards?.Sum(x => x.CreditCardChargeAmount) ?? 0;

            // The fee line is added only when the feature is on and a fee item is configured. It
            // raises both AppliedAmount and Total by the same sum, so a fee of 3 on a total of 100
            // shows a total of 103.
            if (settings.UseCreditCardFee && settings.CreditCardFeeItemId != null && giftCardsAmounts != 0)
            {
                var creditCardItemId = settings.CreditCardFeeItemId;
                // Only the item's name is used. If the lookup returns null, the fee line prints
                // without a name.
                var creditCardItem = (await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel { Ids = new List<long> { creditCardItemId.Value } }))?.Name;
                itemRows.Add(new SaleOrderReceiptDataSourceItemRow { Name = creditCardItem, ExtPriceWithDiscount = giftCardsAmounts });
                receiptRow.AppliedAmount += giftCardsAmounts;
                receiptRow.Total += giftCardsAmounts;
            }

            receiptRow.Items = itemRows.ToArray();
            // Because Items is flat, group rows and child rows both add their line discounts. The
            // order-level discount is then added on top.
            var totalDiscount = receiptRow.Items.Sum(x => x.DiscountAmount) ?? 0;
            receiptRow.SavedInfoSum = totalDiscount + (receiptRow.DiscountAmount ?? 0);

            // Runs after the item rows and before the caps step, so any address fields it writes
            // are also upper-cased when ShowAddressCapsOnPDF is set.
            _offlineCompanyDataSettingProvider.FillCustomerCompanyData(receiptRow, model.Customer, model.SalesRepresentative, forSalesReceipt: true, warehouse: model.Warehouse, skipShippingAddressCountry: false, companySettings: settings);

            if (settings.ShowAddressCapsOnPDF)
            {
                receiptRow.CompanyAddress = receiptRow.CompanyAddress?.ToUpper();
                receiptRow.CustomerFullAddress = receiptRow.CustomerFullAddress?.ToUpper();
                receiptRow.WarehouseAddress = receiptRow.WarehouseAddress?.ToUpper();
                receiptRow.BillTo = receiptRow.BillTo?.ToUpper();
            }

            // The form builder labels fall back to "Qty" and "Brand". Brand stays hidden unless
            // DisplayOnPdf is set.
            receiptRow.QtyName = formBuilderSettings?.SaleOrder?.Qty?.DisplayName ?? "Qty";
            receiptRow.BrandName = formBuilderSettings?.SaleOrder?.Brand?.DisplayName ?? "Brand";
            receiptRow.ShowBrand = formBuilderSettings?.SaleOrder?.Brand?.DisplayOnPdf ?? false;
            // Gift card balances are assigned last and replace any value the row held before.
            receiptRow.GiftCardsBalances = await MapGiftCards(model, decreaseGiftCardBalance);

            return receiptRow;
        }

        /// <summary>
        /// Maps one order line to a receipt row. The name shown depends on the company's item name
        /// display mode, and the delivery or pickup label is added only when POSViewActionStatus is
        /// on.
        /// </summary>
        private SaleOrderReceiptDataSourceItemRow MapReceiptItemModel(Domain.Models.SaleOrders.SaleOrderItemModel item, CompanySettingsDto settings)
        {
            int hundred = 100;

            // The result is the per-unit discount, not a rate. For example, a rate of 50 with a
            // discount rate of 10 gives 500, then 5 after dividing by 100, so Price is 45. With no
            // discount rate the price equals the rate, and a null rate leaves Price null.
            var rate = item.DiscountRate == null 
                ? 0 
                : item.Rate * item.DiscountRate;

            var discountRate = rate / hundred;

            var row = new SaleOrderReceiptDataSourceItemRow
            {
                SaleOrderItemId = item.Id,
                Qty = item.Qty ?? 0,
                IsItemReturn = item.Qty < 0,
                Description = item.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                Brands = item.Brands?.Count > 0 ? string.Join("; ", item.Brands.Select(x => x.Name)) : null,
                Price = item.Rate - discountRate,
                ExtPrice = item.Rate ?? 0,
                ExtPriceWithDiscount = (item.Amount ?? 0) - (item.DiscountAmount ?? 0),
                DiscountAmount = item.DiscountAmount,
                DiscountRate = item.DiscountRate == 0m ? null : item.DiscountRate,
                DiscountAppliedToGroup = item.DiscountAppliedToGroup,
                UnitOfMeasureName = item.UnitOfMeasure?.Abbreviation,
                ShowGroupsItemSettings = item.Item?.AdditionalInfo.ShowGroupsItemMode,
                GroupId = default,
                Status = item.Status,
                ChildItems = new(),
            };

            if (!string.IsNullOrEmpty(row.Description))
            {
                row.Description = row.Description.Trim();
            }

            // Display modes other than these three leave Name null.
            if (settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.ShowItemName)
            {
                row.Name = item.Item?.Name;
            }
            else if (settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.ShowSku)
            {
                row.Name = item.Item?.AdditionalInfo?.SKUNumber;
            }
            else if (settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.ShowSkuAndItemName)
            {
                // Puts the name and the SKU on separate lines.
                row.Name = item.Item?.Name + " " + Environment.NewLine + item.Item?.AdditionalInfo?.SKUNumber;
            }

            if (settings.POSViewActionStatus)
            {
                if (item.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.Shipped)
                {
                    if (item.Status == SaleOrderItemStatus.Delivered)
                    {
                        row.ShipActionType = "Driver Delivered";
                    }
                    else
                    {
                        row.ShipActionType = "Delivery";
                    }
                }

                if (item.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.Pickup)
                {
                    if (item.Status == SaleOrderItemStatus.Delivered)
                    {
                        row.ShipActionType = "Customer Picked up";
                    }
                    else
                    {
                        row.ShipActionType = "Pick up";
                    }                    
                }

                // A Complete line prints a label only once it is delivered.
                if (item.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.Complete && item.Status == SaleOrderItemStatus.Delivered)
                {
                    row.ShipActionType = "Customer Picked up";
                }
            }

            // Only the line's first note is checked. If that note is not for the customer, no note
            // prints, even when a later note is.
            var itemNote = item.Notes.FirstOrDefault();
            if (itemNote is { ToCustomer: true })
            {
                row.ItemNote = itemNote.Text;
            }


            return row;
        }

        /// <summary>
        /// Returns one row per payment source. Recorded PaymentParts win, grouped by name and card
        /// type with their amounts summed. Otherwise the rows are built from ReceivePayment in a
        /// fixed order: checks, cards, cash, customer credits, one combined split row, then gift
        /// cards and vouchers grouped by Id. With neither source the list is empty.
        /// </summary>
        private IList<SaleOrderPaymentPartRow> MapPaymentParts(Domain.Models.SaleOrders.SaleOrderModel saleOrder)
        {
            var result = new List<SaleOrderPaymentPartRow>();
            var receivePayment = saleOrder.ReceivePayment;

            if (saleOrder.PaymentParts is not null && saleOrder.PaymentParts.Count > 0)
            {
                var groupedParts = saleOrder.PaymentParts.GroupBy(x => new
                {
                    x.Name,
                    x.CardType
                }).ToList();

                foreach (var part in groupedParts)
                {
                    var row = new SaleOrderPaymentPartRow
                    {
                        Name = !string.IsNullOrEmpty(part.First().Name)
                            ? part.First().Name
                            : AttributeHelper.GetDisplayName(part.First().CardType),
                        Amount = part.ToList().Sum(p => p.Amount),
                    };

                    result.Add(row);
                }
            }
            else if (receivePayment is not null)
            {
                if (receivePayment.WithChecks is not null && receivePayment.WithChecks.Count > 0)
                {
                    foreach (var check in receivePayment.WithChecks)
                    {
                        result.Add(new SaleOrderPaymentPartRow
                        {
                            Amount = check.Amount,
                            Name = $"Check {check.CheckNumber}",
                        });
                    }
                }

                if (receivePayment.ByCards is not null && receivePayment.ByCards.Count > 0)
                {
                    // Card payments are not grouped, so each charge gets its own row.
                    foreach (var card in receivePayment.ByCards)
                    {
                        result.Add(new SaleOrderPaymentPartRow
                        {
                            Amount = card.Amount,
                            Name = AttributeHelper.GetDisplayName(card.CardType)
                        });
                    }
                }

                if (receivePayment.InCash is not null && receivePayment.InCash.Count > 0)
                {
                    foreach (var payment in receivePayment.InCash)
                    {
                        result.Add(new SaleOrderPaymentPartRow
                        {
                            Amount = payment.Amount,
                            Name = $"Cash {receivePayment.InCash.IndexOf(payment) + 1}",
                        });
                    }
                }

                if (receivePayment.CustomerCredits is not null && receivePayment.CustomerCredits.Count > 0)
                {
                    foreach (var credit in receivePayment.CustomerCredits)
                    {
                        result.Add(new SaleOrderPaymentPartRow
                        {
                            Amount = credit.Amount,
                            Name = credit.CreditName,
                        });
                    }
                }

                if (receivePayment.SplitPayments is not null && receivePayment.SplitPayments.Count > 0)
                {
                    // All split payments fold into one "Split" row carrying their total.
                    decimal splitAmount = receivePayment.SplitPayments.Sum(x => x.Amount);
                    result.Add(new SaleOrderPaymentPartRow
                    {
                        Amount = splitAmount,
                        Name = "Split",
                    });
                }

                if (receivePayment.ByGiftCards is not null && receivePayment.ByGiftCards.Count > 0)
                {
                    // Several payments on the same gift card merge into one row, labeled with the
                    // first entry's card number.
                    var groups = receivePayment.ByGiftCards.GroupBy(x => x.Id).ToList();

                    foreach (var group in groups)
                    {
                        result.Add(new SaleOrderPaymentPartRow
                        {
                            Amount = group.Sum(x => x.Amount),
                            Name = $"Gift Card {group.FirstOrDefault()?.GiftCardNumber}",
                        });
                    }
                }

                if (receivePayment.ByVouchers is not null && receivePayment.ByVouchers.Count > 0)
                {
                    var groups = receivePayment.ByVouchers.GroupBy(x => x.Id).ToList();

                    foreach (var group in groups)
                    {
                        result.Add(new SaleOrderPaymentPartRow
                        {
                            Amount = group.Sum(x => x.Amount),
                            Name = $"Voucher {group.FirstOrDefault()?.VoucherNumber}",
                        });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies merchant results into report models, one for one, with TransactionId going to
        /// TransactionNumber. A null input gives an empty list.
        /// </summary>
        private IList<MerchantTransactionReportModel> MapMerchantTransactionReportModels(IList<MerchantOperationResult> transactions)
        {
            if (transactions == null)
            {
                return new List<MerchantTransactionReportModel>();
            }

            return transactions?.Select(merchantPayment => new MerchantTransactionReportModel
            {
                AuthCode = merchantPayment.AuthCode,
                MaskedCardNumber = merchantPayment.MaskedCardNumber,
                TransactionNumber = merchantPayment.TransactionId,
                CardType = merchantPayment.CardType,
                Name = merchantPayment.Name,
                Amount = merchantPayment.Amount,
                Type = merchantPayment.Type
            }).ToList();
        }

        /// <summary>
        /// Builds the gift card balance rows from gift card payment parts only. Without
        /// PaymentParts the array is empty, even when ReceivePayment has gift card payments.
        /// </summary>
        private async Task<SaleOrderPaymentPartRow[]> MapGiftCards(
            Domain.Models.SaleOrders.SaleOrderModel saleOrder,
            bool decreaseGiftCardBalance)
        {
            var result = new List<SaleOrderPaymentPartRow>();

            if (saleOrder.PaymentParts?.Count > 0)
            {
                // Parts are grouped by Id, so parts with a null Id form a single group of their
                // own.
                var groupedParts = saleOrder.PaymentParts.Where(x => x.IsGiftCard).GroupBy(x => x.Id).ToList();

                // Distinct non-null Ids are sent in one call to load current balances. That call
                // is skipped when there are none.
                var giftCardIds = saleOrder.PaymentParts
                    .Where(x => x.IsGiftCard && x.Id.HasValue)
                    .Select(x => x.Id!.Value)
                    .Distinct()
                    .ToList();

                var giftCards = new List<GiftCardDto>();
                if (giftCardIds.Count > 0)
                {
                    giftCards = await _giftCardService.LoadShortModels(giftCardIds);
                }

                foreach (var part in groupedParts)
                {
                    // A card that is not found leaves OpenBalance null, and the subtraction below
                    // keeps it null.
                    var prevBalance = giftCards.FirstOrDefault(x => x.Id == part.FirstOrDefault()?.Id);

                    var row = new SaleOrderPaymentPartRow
                    {
                        Name = "Gift Card Balance: " + part.FirstOrDefault()?.GiftCardNumber,
                        OpenBalance = prevBalance?.Amount
                    };

                    if (decreaseGiftCardBalance)
                    {
                        // Removes this order's payments from the loaded balance. For example, a
                        // balance of 100 with parts of 30 and 20 prints 50.
                        row.OpenBalance -= part.Sum(x => x.Amount);
                    }

                    result.Add(row);
                }
            }

            return result.ToArray();
        }

    }
}
