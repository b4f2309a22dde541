/*
 * Holds one customer's statement as a flat row of ready-made text and amounts for the statement
 * report: company and logo details, customer contact and addresses, the due summary and the
 * transaction lines. The bulk statement panel gets a list of these rows from
 * BuildCustomerStatementsDataSources. It casts each row to ICompanyLogo for FillStream and reads
 * TotalAmountDue from the row when it fills the email template.
 */
using DevExpress.Xpf.Printing;
using GoogleMaps.LocationServices;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Port;
using OMS.Models.Shared.TaxCode;
using OMS.Models.Shared.TaxJurisdiction;
using OMS.Models.Shared.User;
using OMS.Reports.DataSources.PurchaseOrderReport;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Company;
using OMS.Shared.Common.Enums.ConfirmationOption;
using OMS.Shared.Common.Enums.CreditBill;
using OMS.Shared.Common.Enums.CreditMemo;
using OMS.Shared.Common.Enums.CreditPayment;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.CustomerTransaction;
using OMS.Shared.Common.Enums.CutOrder;
using OMS.Shared.Common.Enums.ExportType;
using OMS.Shared.Common.Enums.FreightPrepaid;
using OMS.Shared.Common.Enums.IndividualFreightPrepaid;
using OMS.Shared.Common.Enums.IndividualPurchaseOrder;
using OMS.Shared.Common.Enums.IndividualShipment;
using OMS.Shared.Common.Enums.IndividualShipmentRelease;
using OMS.Shared.Common.Enums.ItemInfo;
using OMS.Shared.Common.Enums.ItemInfoCategory;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Shared.Common.Enums.OfferListV2;
using OMS.Shared.Common.Enums.PartType;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.QuickBooksDesktopSync;
using OMS.Shared.Common.Enums.QuickBooksOnlineSync;
using OMS.Shared.Common.Enums.Receive;
using OMS.Shared.Common.Enums.Replicate;
using OMS.Shared.Common.Enums.Report;
using OMS.Shared.Common.Enums.Sales.Quote;
using OMS.Shared.Common.Enums.Schedule;
using OMS.Shared.Common.Enums.ShipReceive;
using OMS.Shared.Common.Enums.SolidOrderStatus;
using OMS.Shared.Common.Enums.Surcharge;
using OMS.Shared.Common.Enums.UnitOfMeasure;
using OMS.Shared.Common.Enums.UpdatePriceRoundType;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using PdfSharp.Pdf.Security;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OMS.Reports.DataSources.CustomerStatementsReport
{
    /// <summary>
    /// Plain settable properties with no checks, so null text or a null Transactions list reaches
    /// the report as it was set.
    /// </summary>
    public class CustomerStatementsDataSourceRow : ICompanyLogo
    {
        /// <summary>
        /// The four Logo properties describe the company logo file for code that reads rows through
        /// ICompanyLogo.
        /// </summary>
        [DataMember]
        public string LogoNameWithExtension { get; set; }
        [DataMember]
        public string LogoUrlWithExtension { get; set; }
        [DataMember]
        public long LogoSize { get; set; }
        [DataMember]
        public long LogoId { get; set; }
        [DataMember]
        public string CustomerEmail { get; set; }
        [DataMember]
        public string CompanyPhone { get; set; }
        [DataMember]
        public string CompanyCell { get; set; }
        /// <summary>
        /// The explicit ICompanyLogo member returns the public CompanyCell, so code using the
        /// interface and code using the class see the same value.
        /// </summary>
        string ICompanyLogo.CompanyCell => CompanyCell;
        [DataMember]
        public string CompanyName { get; set; }
        [DataMember]
        public string CustomerName { get; set; }
        [DataMember]
        public string ContactName { get; set; }
        [DataMember]
        public string BillingAddress { get; set; }
        [DataMember]
        public string ShippingAddress { get; set; }
        [DataMember]
        public string CompanyShippingAddress { get; set; }
        /// <summary>
        /// Numeric total, separate from the text AmountDue; the bulk panel formats it with
        /// $#,##0.00, so 1234.5 shows as $1,234.50 in the email.
        /// </summary>
        [DataMember]
        public decimal TotalAmountDue { get; set; }
        [DataMember]
        public string StatementDate { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string AmountDue { get; set; }
        [DataMember]
        public decimal Balance { get; set; }
        [DataMember]
        public string StatementDueDate { get; set; }
        [DataMember]
        public string DueText { get; set; }
        [DataMember]
        public string DueDateValue { get; set; }
        [DataMember]
        public string DaysAfterPrefix { get; set; }
        [DataMember]
        public string DaysAfterSuffix { get; set; }
        /// <summary>
        /// Transaction lines printed under this statement's header fields.
        /// </summary>
        [DataMember]
        public IList<CustomerStatementsTransactionDataSource> Transactions { get; set; }
        [DataMember]
        public CompanyDto CompanySettings { get; set; }
        /// <summary>
        /// The only property here without a DataMember attribute.
        /// </summary>
        public List<ReordersItemOption> ReorderItems { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no shipping value at all instead of zero.
        /// </summary>
        [DataMember]
        public decimal? ShippingValue { get; set; }

        [DataMember]
        public string CompanyLogo { get; set; }

        [DataMember]
        public string ShipInfo { get; set; }
    }
}
