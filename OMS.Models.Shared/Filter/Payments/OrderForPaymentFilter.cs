/*
 * Holds the criteria for finding orders and invoices to apply a payment to: id lists; sale order,
 * invoice and customer PO numbers; invoice and sales order date ranges; aging bounds; and several
 * flags. It overrides IsEmpty, so any caller that asks whether the criteria are empty gets this
 * class's own test and not the base one.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;

using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Payments
{
    public class OrderForPaymentFilter : BaseFilter
    {
        public IList<long> Ids { get; set; }

        /// <summary>
        /// Номер заказа для поиска (обычный поиск)
        /// </summary>
        public string SaleOrderNumber { get; set; }

        public long? CustomerId { get; set; }

        public string Number { get; set; }

        public DateTime? InvoiceDateFrom { get; set; }

        public DateTime? InvoiceDateTo { get; set; }

        public DateTime? SalesOrderDateFrom { get; set; }

        public DateTime? SalesOrderDateTo { get; set; }

        public long? ReceivePaymentId { get; set; }

        /// <summary>
        /// Поиск только для заказов в статусе Виден
        /// </summary>
        public bool ShippedOnly { get; set; }

        public bool ExcludeDraftSaleOrders { get; set; }

        public bool OnlyWithSuggested { get; set; }

        public string CustomerPoNumber { get; set; }

        public bool IsEdit { get; set; }

        public IList<IdTypeModel> SkippedItems { get; set; }

        public IList<string> InvoiceNumbers { get; set; }

        public IList<string> CustomerPoNumbers { get; set; }

        /// <summary>
        /// Nullable aging bounds. IsEmpty treats each one as unset only when it is null.
        /// </summary>
        public int? AgingFrom { get; set; }
        public int? AgingTo { get; set; }

        /// <summary>
        /// if True, should find skipped items
        /// if False, should find non skipped items
        /// </summary>
        public bool OverrideSkippedItems { get; set; }

        public bool InvoicesOnly { get; set; }

        public override bool IsEmpty
        {
            get
            {
                // All conditions are joined with &&, so one failing condition makes IsEmpty false;
                // for example, SaleOrderNumber = "A1" alone gives false. The lists Ids,
                // InvoiceNumbers, CustomerPoNumbers and SkippedItems, and all the bool flags, are
                // never checked here.
                var result = string.IsNullOrEmpty(this.SaleOrderNumber)
                    && string.IsNullOrEmpty(this.Number)
                    && string.IsNullOrEmpty(this.CustomerPoNumber)
                    && ReceivePaymentId != null
                    && CustomerId == null
                    && InvoiceDateFrom == null
                    && InvoiceDateTo == null
                    && SalesOrderDateFrom == null
                    && SalesOrderDateTo == null
                    && AgingFrom == null
                    && AgingTo == null;

                return result;
            }
        }
    }
}
