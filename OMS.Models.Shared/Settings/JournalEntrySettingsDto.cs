/*
 * Holds journal-entry and inventory-sync options as plain properties with no logic. Most sections
 * pair a Use flag and an optional start date with chart-of-account references, each given both as
 * a nullable id and as a ChartOfAccountShortInfoDto; nothing here keeps an id and its object in
 * agreement or requires any field when a flag is set, so callers must fill and check both.
 */
using OMS.Models.Shared.ChartOfAccount;

namespace OMS.Models.Shared.Settings
{
    public class JournalEntrySettingsDto
    {
        /// <summary>
        /// UseJournalBasedInventorySync and InventoryTrackingFloorDate stand apart from the account
        /// pairs; the date is nullable, so leaving it unset is a valid state.
        /// </summary>
        public bool UseJournalBasedInventorySync { get; set; }
        public DateTime? InventoryTrackingFloorDate { get; set; }
        /// <summary>
        /// The invoice section shares one flag and one start date across four debit/credit pairs:
        /// the general pair plus landed-cost, labor and link-expense pairs.
        /// </summary>
        public bool UseInvoiceJournalEntry { get; set; }
        public long? DebitJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitJournalChartOfAccount { get; set; }
        public long? CreditJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditJournalChartOfAccount { get; set; }
        public DateTime? InvoiceJournalStartDate { get; set; }
        public long? DebitInvoiceLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitInvoiceLandedCostJournalChartOfAccount { get; set; }
        public long? CreditInvoiceLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditInvoiceLandedCostJournalChartOfAccount { get; set; }
        public long? DebitInvoiceLaborJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitInvoiceLaborJournalChartOfAccount { get; set; }
        public long? CreditInvoiceLaborJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditInvoiceLaborJournalChartOfAccount { get; set; }
        public long? DebitInvoiceLinkExpenseJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitInvoiceLinkExpenseJournalChartOfAccount { get; set; }
        public long? CreditInvoiceLinkExpenseJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditInvoiceLinkExpenseJournalChartOfAccount { get; set; }

        /// <summary>
        /// Bill landed-cost entries have their own flag and start date, independent of the invoice
        /// section.
        /// </summary>
        public bool UseBillLandedCostJournalEntry { get; set; }
        public DateTime? BillJournalStartDate { get; set; }
        public long? DebitBillLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitBillLandedCostJournalChartOfAccount { get; set; }
        public long? CreditBillLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditBillLandedCostJournalChartOfAccount { get; set; }

        /// <summary>
        /// Unlike the other sections, this one holds two asset accounts, one plain and one
        /// non-trackable, rather than a debit/credit pair.
        /// </summary>
        public bool UseLandedCostAssetJournal { get; set; }
        public DateTime? LandedCostAssetJournalStartDate { get; set; }
        public long? LandedCostAssetChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto LandedCostAssetChartOfAccount { get; set; }
        public long? LandedCostNonTrackableAssetChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto LandedCostNonTrackableAssetChartOfAccount { get; set; }

        /// <summary>
        /// Vendor-credit landed cost mirrors the bill section: flag, start date, one debit/credit
        /// pair.
        /// </summary>
        public bool UseVendorCreditLandedCostJournalEntry { get; set; }
        public DateTime? VendorCreditJournalStartDate { get; set; }
        public long? DebitVendorCreditLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitVendorCreditLandedCostJournalChartOfAccount { get; set; }
        public long? CreditVendorCreditLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditVendorCreditLandedCostJournalChartOfAccount { get; set; }

        /// <summary>
        /// The customer-credit section has one flag and start date; the COGS pair here and the
        /// landed-cost, labor and link-expense pairs below carry no flag or date of their own.
        /// </summary>
        public bool UseCustomerCreditJournalEntry { get; set; }
        public DateTime? CustomerCreditJournalStartDate { get; set; }
        public long? DebitCustomerCreditCOGSJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitCustomerCreditCOGSJournalChartOfAccount { get; set; }
        public long? CreditCustomerCreditCOGSJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditCustomerCreditCOGSJournalChartOfAccount { get; set; }

        public long? DebitCustomerCreditLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitCustomerCreditLandedCostJournalChartOfAccount { get; set; }
        public long? CreditCustomerCreditLandedCostJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditCustomerCreditLandedCostJournalChartOfAccount { get; set; }

        public long? DebitCustomerCreditLaborJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitCustomerCreditLaborJournalChartOfAccount { get; set; }
        public long? CreditCustomerCreditLaborJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditCustomerCreditLaborJournalChartOfAccount { get; set; }

        public long? DebitCustomerCreditLinkExpenseJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitCustomerCreditLinkExpenseJournalChartOfAccount { get; set; }
        public long? CreditCustomerCreditLinkExpenseJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditCustomerCreditLinkExpenseJournalChartOfAccount { get; set; }

        /// <summary>
        /// Adjustment entries use a single COGS debit/credit pair under their own flag and date.
        /// </summary>
        public bool UseAdjustmentJournalEntry { get; set; }
        public DateTime? AdjustmentJournalStartDate { get; set; }
        public long? DebitAdjustmentCOGSJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitAdjustmentCOGSJournalChartOfAccount { get; set; }
        public long? CreditAdjustmentCOGSJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditAdjustmentCOGSJournalChartOfAccount { get; set; }

        /// <summary>
        /// Sync restrictions are split by side: RestrictInventoryItemsSync is a general switch,
        /// while the customer and vendor switches each carry their own start date and default
        /// replacement item id; vendors have a separate default for non-trackable items.
        /// </summary>
        public bool RestrictInventoryItemsSync { get; set; }
        public bool RestrictCustomerInventoryItemsSync { get; set; }
        public DateTime? RestrictCustomerInventoryItemsSyncStartDate { get; set; }
        public long? DefaultCustomerReplaceOnSyncItemId { get; set; }
        public bool RestrictVendorInventoryItemsSync { get; set; }
        public DateTime? RestrictVendorInventoryItemsSyncStartDate { get; set; }
        public long? DefaultVendorReplaceOnSyncItemId { get; set; }
        public long? DefaultVendorNonTrackableReplaceOnSyncItemId { get; set; }
        /// <summary>
        /// Per item-type overrides for each side, each entry holding an Enabled flag and an
        /// optional replacement item id. A same-named vendor list on CompanySettingsDto is read by
        /// ReplacedInventoryItemTypeResolver.
        /// </summary>
        public IList<ReplaceOnSyncItemTypeSettingDto> CustomerReplaceOnSyncItemTypeSettings { get; set; }
        public IList<ReplaceOnSyncItemTypeSettingDto> VendorReplaceOnSyncItemTypeSettings { get; set; }

        /// <summary>
        /// A single clearing account, not tied to any flag.
        /// </summary>
        public long? JournalClearingChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto JournalClearingChartOfAccount { get; set; }

        /// <summary>
        /// The liability section has a flag and a COGS pair but, unlike most sections, no start
        /// date.
        /// </summary>
        public bool UseLiabilityJournalEntry { get; set; }
        public long? DebitLiabilityCOGSJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto DebitLiabilityCOGSJournalChartOfAccount { get; set; }
        public long? CreditLiabilityCOGSJournalChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto CreditLiabilityCOGSJournalChartOfAccount { get; set; }
    }
}
