using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter
{
    /// <summary>
    /// Invoice list criteria; date pairs bound a range, and each bound is optional on its own.
    /// </summary>
    public class InvoiceFilter : BaseFilter
    {
        public long? ItemId { get; set; }
        public string SaleOrderNumber { get; set; }

        /// <summary>
        /// Age bounds are whole numbers, so a range like 30 to 60 is given in integer steps.
        /// </summary>
        public int? AgeFrom { get; set; }
        public int? AgeTo { get; set; }

        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerPoNumber { get; set; }
        public string InvoiceNumber { get; set; }

        public DateTime? InvoiceDateFrom { get; set; }
        public DateTime? InvoiceDateTo { get; set; }

        public DateTime? InvoiceCreateDateFrom { get; set; }
        public DateTime? InvoiceCreateDateTo { get; set; }

        public DateTime? SalesOrderDateFrom { get; set; }
        public DateTime? SalesOrderDateTo { get; set; }
        public DateTime? RequestedShipDateFrom { get; set; }
        public DateTime? RequestedShipDateTo { get; set; }
        public DateTime? ShippedDateFrom { get; set; }
        public DateTime? ShippedDateTo { get; set; }

        /// <summary>
        /// Types narrows the current tab, while AllTabTypes holds the types that make up the
        /// combined tab.
        /// </summary>
        public IList<InvoiceType> Types { get; set; }
        public IList<InvoiceType> AllTabTypes { get; set; }
        public long? ReceivePaymentId { get; set; }
        public long? LinkedSaleOrderId { get; set; }
        public bool IsEdit { get; set; }

        public IList<long> BrandIds { get; set; }
        public IList<long> CategoryIds { get; set; }

        public IList<long> PaymentTermIds { get; set; }

        /// <summary>
        /// ShowEmailed and ShowNotEmailed are separate flags, so both can be set at the same time.
        /// </summary>
        public bool ShowEmailed { get; set; }

        public bool ShowNotEmailed { get; set; }

        public long? SalesRepId { get; set; }
        public string Location { get; set; }
        public bool ChargeCC { get; set; }
        /// <summary>
        /// Exclude Web-Order-New and Web-Order-Recived channels
        /// </summary>
        public bool ExcludeChannels { get; set; }
        public bool ShowOnlyPaid { get; set; }
        public bool IsAll { get; set; }
        public IList<long> InvoiceIds { get; set; }
        public long? CustomerTypeId { get; set; }
        public bool ShowOnlyAdvanceBillingInvoices { get; set; }
        public IList<SaleOrderStatus> SaleOrderStatues { get; set; }

        /// <summary>
        /// Use this flag to imporve performance when you need to get only total number info by invoice ids
        /// </summary>
        public bool DontLoadAdditionalInfo { get; set; }

        /// <summary>
        /// Use this flag to third party shipping info query
        /// </summary>
        public bool OnlyDropShip { get; set; }

        /// <summary>
        /// Use this flag to calculate totals in query
        /// </summary>
        public bool CalculateTotals { get; set; }

        /// <summary>
        /// Use this flag to calculate counters by status
        /// </summary>
        public bool CalculateCounters { get; set; }

        /// <summary>
        /// Id of the user who created the invoice, kept apart from the sales rep filters.
        /// </summary>
        public long? CreatedBy { get; set; }

        public IList<long> AltSalesRepIds { get; set; }

        /// <summary>
        /// Exclude invoices with rate = 0
        /// </summary>
        public bool SkipZeroRate { get; set; }
        /// <summary>
        /// Include invoices with rate = 0
        /// </summary>
        public bool OnlyZeroRate { get; set; }
        public IList<long> TagIds { get; set; }
        public IList<long> AttentionNeededReasonIds { get; set; }
        /// <summary>
        /// AttentionNeededOnly and NoAttentionNeededOnly also pick opposite sets and can both be
        /// set.
        /// </summary>
        public bool AttentionNeededOnly { get; set; }
        public bool NoAttentionNeededOnly { get; set; }
        /// <summary>
        /// These flags ask for counters by tag and by attention reason alongside the list.
        /// </summary>
        public bool CalculateTagCounters { get; set; }
        public bool CalculateAttentionReasonCounters { get; set; }
    }
}
