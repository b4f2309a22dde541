/*
 * Report source for customer statements, in which CustomerStatementsDataSourceRow holds the
 * customer, billing address, amount totals, statement date and period, and an array of
 * CustomerStatementItemsGroupDataSourceRow groups. Each group names a customer with a report
 * level, lists its statement items, and carries aging buckets for current, 30, 60, 90 and over 90
 * days, plus the amount due. The header also holds settings for the payment link, the aging basis
 * and ship date display.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;
using Newtonsoft.Json;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Reports.DataSources.CustomerStatementsReport
{
    public class CustomerStatementItemsGroupDataSourceRow
    {
        [HighlightedMember]
        public string CustomerName { get; set; } 

        [HighlightedMember]
        public int CustomerReportLevel { get; set; } 
        
        [HighlightedMember]
        public CustomerStatementItemDataSourceRow[] Items { get; set; } 

        [HighlightedMember]
        public decimal CurrentBalance { get; set; }
        
        [HighlightedMember]
        public decimal Balance30days { get; set; }
        
        [HighlightedMember]
        public decimal Balance60days { get; set; }

        [HighlightedMember]
        public decimal Balance90days { get; set; }
        
        [HighlightedMember]
        public decimal BalanceOver90days { get; set; }
        
        /// <summary>
        /// AmountDue is stored beside the aging buckets and is not summed from them here.
        /// </summary>
        [HighlightedMember]
        public decimal AmountDue { get; set; }
    }

    [HighlightedClass]
    public class CustomerStatementsDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public string CustomerName { get; set; }

        [HighlightedMember]
        public string CustomerBillingAddress { get; set; }

        [HighlightedMember]
        public decimal BalanceForwardAmount { get; set; }

        [HighlightedMember]
        public decimal OpenInvoicesAmount { get; set; }

        [HighlightedMember]
        public decimal AmountPaid { get; set; }

        [HighlightedMember]
        public decimal TotalAmountDue { get; set; }

        /// <summary>
        /// StatementDate and the two period bounds are the only members that carry
        /// SkipUtcConversion.
        /// </summary>
        [HighlightedMember]
        [SkipUtcConversion]
        public DateTime StatementDate { get; set; }

        [HighlightedMember]
        [SkipUtcConversion]
        public DateTime? StatementPeriodFrom { get; set; }

        [HighlightedMember]
        [SkipUtcConversion]
        public DateTime? StatementPeriodTo { get; set; }
        
        [HighlightedMember]
        public CustomerStatementItemsGroupDataSourceRow[] GroupedItems { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips CustomerId when serializing. The settings below, which lack
        /// HighlightedMember, are still written under default serializer settings.
        /// </summary>
        [JsonIgnore]
        public long CustomerId { get; set; }
        
        public bool ShowPaymentLink { get; set; }

        public CompanySettingCustomerStatementAgingType ShowAgingBasedOnThe { get; set; }

        public bool ShowShipDate { get; set; }
        
        public string PaymentLinkUrl { get; set; }
    }
}
