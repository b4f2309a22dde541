using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Search criteria for customer sale orders and invoices, with date, amount and type filters.
    /// </summary>
    public class CustomerTransactionFilterModel : BaseFilter
    {
        /// <summary>
        /// Gets or sets the Type of customer transaction
        /// </summary>
        /// <value>
        /// Type of customer transaction <see cref="SearchCustomerTransactionType"/>
        /// </value>
        public SearchCustomerTransactionType Type { get; set; }


        /// <summary>
        /// Gets or sets the Types of customer transactions
        /// </summary>
        /// <value>
        /// Type of customer transaction <see cref="SearchCustomerTransactionType"/>
        /// </value>
        public List<SearchCustomerTransactionType> Types { get; set; }

        /// <summary>
        /// Gets or sets the Number
        /// </summary>
        /// <value>
        /// SaleOrder/Invoce number
        /// </value>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the date from
        /// </summary>
        /// <value>
        /// Date from
        /// </value>
        public DateTime? DateFrom { get; set; }


        /// <summary>
        /// Gets or sets the date to
        /// </summary>
        /// <value>
        /// Date to
        /// </value>
        public DateTime? DateTo { get; set; }


        /// <summary>
        /// Gets or sets the customer id
        /// </summary>
        /// <value>
        /// Customer Id
        /// </value>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the transaction tab
        /// </summary>
        /// <value>
        /// Transaction tab
        /// </value>
        public CustomerTransactionTabs TransactionTab { get; set; }


        /// <summary>
        /// Gets or sets the IncludeOpenSo boolean flag
        /// </summary>
        /// <value>
        /// IncludeOpenSo
        /// </value>
        public bool IncludeOpenSo { get; set; }

        /// <summary>
        /// Gets or sets the IncludeInReviewInvoices boolean flag
        /// </summary>
        /// <value>
        /// IncludeInReviewInvoices
        /// </value>
        public bool IncludeInReviewInvoices { get; set; }

        /// <summary>
        /// Gets or sets the amount from
        /// </summary>
        /// <value>
        /// Amount from
        /// </value>
        public decimal? AmountFrom { get; set; }


        /// <summary>
        /// Gets or sets the amount to
        /// </summary>
        /// <value>
        /// Amount to
        /// </value>
        public decimal? AmountTo { get; set; }

        /// <summary>
        /// Gets or sets list of kvp with Id/Type(SaleOrder/Invoice)
        /// </summary>
        /// <value>
        /// Type/Id list
        /// </value>
        public IList<KeyValuePair<long, BusinessObjectType>> IdTypes { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it directly.
        /// </summary>
        public IList<OMS.Shared.Common.Enums.SaleOrder.SaleOrderStatus> Statuses { get; set; } = new List<OMS.Shared.Common.Enums.SaleOrder.SaleOrderStatus>();

        /// <summary>
        /// Sales rep ids, labeled as "salespersons" in the UI
        /// </summary>
        public IList<long> SalesRepIds { get; set; }

        /// <summary>
        /// Indicates whether this is a request from collection report, not to filter by due invoice mode (in case it is selected in the UI)
        /// </summary>
        public bool IsCollectionReport { get; set; }

        /// <summary>
        /// Include proforma invoices
        /// </summary>
        public bool IncludeProformaInvoices { get; set; }

        /// <summary>
        /// Creates a copy of this filter
        /// </summary>
        /// <returns>
        /// CustomerTransactionFilterModel
        /// </returns>
        public CustomerTransactionFilterModel Copy()
        {
            // Shallow copy: list properties (IdTypes, SalesRepIds, Types, Statuses) share the same
            // instances, so changing one filter's lists changes the other.
            return new CustomerTransactionFilterModel
            {
                Skip = this.Skip,
                Take = this.Take,
                Query = this.Query,
                OrderBy = this.OrderBy,
                OrderDirection = this.OrderDirection,
                UpdatedFrom = this.UpdatedFrom,
                UpdatedTo = this.UpdatedTo,
                IsExtendedSearch = this.IsExtendedSearch,

                Number = this.Number,
                DateFrom = this.DateFrom,
                DateTo = this.DateTo,
                CustomerId = this.CustomerId,
                TransactionTab = this.TransactionTab,
                IncludeOpenSo = this.IncludeOpenSo,
                IncludeInReviewInvoices = this.IncludeInReviewInvoices,
                AmountFrom = this.AmountFrom,
                AmountTo = this.AmountTo,
                IdTypes = this.IdTypes,
                SalesRepIds = this.SalesRepIds,
                Type = this.Type,
                Types = this.Types,
                Statuses = this.Statuses,
                IsCollectionReport = this.IsCollectionReport,
                IncludeProformaInvoices = this.IncludeProformaInvoices,
            };
        }
    }
}
