/*
 * Payment-term views of a sale order and its related documents. The order DTO keeps paid amounts
 * and derives the amounts due. It reads a raw status as an invoice or ship order status depending
 * on the document type. It also lazily parses semicolon-separated invoice id strings into arrays.
 * Item rows add discount and tax figures, and a small model carries a customer and a total for
 * looking up a payment term.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.SaleOrder.OrderPaymentTerm
{
    public class CustomerOrderPaymentTermOrderItemDto : OrderPaymentTermOrderItemDto
    {
        public decimal? DiscountRate { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? TaxAmount { get; set; }

        /// <summary>
        /// Returns ItemName alone, which is what string formatting and the debugger show for a
        /// line.
        /// </summary>
        public override string ToString()
            => ItemName;
    }

    public class LoadCorrespondingSaleOrderPaymentTermModel
    {
        public long? CustomerId { get; set; }
        public decimal? Total { get; set; }
    }

    public class SaleOrderPaymentTermOrderDto : OrderPaymentTermOrderDto
    {
        public SaleOrderPaymentTermOrderDto()
        {
            Invoices = new List<NameDto>();
            OrderItems = new List<CustomerOrderPaymentTermOrderItemDto>();
        }

        public long SaleOrderId { get; set; }
        /// <summary>
        /// The raw Status is cast to InvoiceType only when OrderType is Invoice, and a missing
        /// Status gives null. The next property does the same for ship orders, so at most one of
        /// the two is non-null.
        /// </summary>
        public InvoiceType? InvoiceStatus => OrderType == BusinessObjectType.Invoice && Status.HasValue ? (InvoiceType)Status.Value : null;
        public ShipOrderStatus? ShipOrderStatus => OrderType == BusinessObjectType.ShipOrder && Status.HasValue ? (ShipOrderStatus)Status.Value : null;

        public decimal ActualDepositPaidAmount { get; set; }
        /// <summary>
        /// Example: a deposit of 100 with 40 paid gives 60 due.
        /// </summary>
        public decimal? ActualDepositAmountDue => DepositAmount - ActualDepositPaidAmount;

        public decimal ActualShippingPaidAmount { get; set; }
        public decimal ActualShippingAmountDue => ShippingAmount - ActualShippingPaidAmount;

        /// <summary>
        /// A null deposit due counts as zero, so a deposit due of 60 plus a shipping due of 25
        /// gives 85. Nothing is clamped, so a paid amount above the required one makes its due
        /// negative.
        /// </summary>
        public decimal ActualTotalAmountDue => (ActualDepositAmountDue ?? decimal.Zero) + ActualShippingAmountDue;
        public decimal ActualTotalPaymentAmount { get; set; }

        public IList<NameDto> Invoices { get; set; }
        public IList<CustomerOrderPaymentTermOrderItemDto> OrderItems { get; set; }

        public string InvoiceIdsStr { get; set; }
        private long[] _invoiceIds;
        /// <summary>
        /// Parsed on first read and cached in _invoiceIds, so later changes to InvoiceIdsStr are
        /// ignored. Example: "5;7;;5" drops the empty entry and de-duplicates to [5, 7]. A null or
        /// blank string, or any token that is not a valid long (including an overflowing one),
        /// yields an empty array.
        /// </summary>
        public long[] InvoiceIds
        {
            get
            {
                if (_invoiceIds == null)
                {
                    if (!string.IsNullOrWhiteSpace(InvoiceIdsStr))
                    {
                        try
                        {
                            _invoiceIds = InvoiceIdsStr.Split(';', StringSplitOptions.RemoveEmptyEntries)
                                .Select(x => long.Parse(x))
                                .Distinct()
                                .ToArray();
                        }
                        catch
                        {
                            _invoiceIds = new long[0];
                        }
                    }
                    else
                    {
                        _invoiceIds = new long[0];
                    }
                }
                return _invoiceIds;
            }
        }

        public string AllInvoicesIdsStr { get; set; }
        private long[] _allInvoiceIds;

        /// <summary>
        /// Follows the same parse-once-and-cache rule as InvoiceIds, but reads AllInvoicesIdsStr
        /// and falls back to Array.Empty&lt;long&gt;().
        /// </summary>
        public long[] AllInvoiceIds
        {
            get
            {
                if (_allInvoiceIds is null)
                {
                    if (!string.IsNullOrWhiteSpace(AllInvoicesIdsStr))
                    {
                        try
                        {
                            _allInvoiceIds = AllInvoicesIdsStr.Split(';', StringSplitOptions.RemoveEmptyEntries)
                                .Select(long.Parse)
                                .Distinct()
                                .ToArray();
                        }
                        catch
                        {
                            _allInvoiceIds = Array.Empty<long>();
                        }
                    }
                    else
                    {
                        _allInvoiceIds = Array.Empty<long>();
                    }
                }

                return _allInvoiceIds;
            }
        }

        public decimal TaxRate { get; set; }

        public bool IsOriginalShipOrder { get; set; }
        public bool IsBaseForNewItems { get; set; }

        public DateTime? CreateDate { get; set; }
    }
}
