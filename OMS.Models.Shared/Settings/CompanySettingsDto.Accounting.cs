/*
 * Holds company-wide settings as a flat data object: feature toggles, enum defaults and accounting
 * journal setup, grouped into regions by the screen or document they affect. Every property
 * carries a Description attribute with its readable label. Chart-of-account and user references
 * come in pairs: a nullable long id and a short-info object whose DisplayObject attribute names,
 * through nameof, the member used to show it. Replace-on-sync rules are held twice, as strings
 * that are serialized and as typed lists marked JsonIgnore, so only the strings cross a Newtonsoft
 * JSON boundary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Providers.Smtp;

namespace OMS.Models.Shared.Settings;

public partial class CompanySettingsDto : BaseDto,
    ISmtpSettingsModel,
    IBillingAddress,
    ICustomerBillingAddress,
    ISettingsVendorBillingAddress,
    IShippingAddress,
    ICustomerShippingAddress,
    ISettingsVendorShippingAddress
{
    #region Item Receipt

    /// <summary>
    /// Nullable, so a new instance has no case label size at all, and readers must handle null
    /// rather than assume the enum's first member.
    /// </summary>
    [Description("Default size for Case Label type for IRC on Mobile")]
    public CaseLabelSize? DefaultSizeForCaseLabelTypeForItemReceiptOnMobile { get; set; }

    /// <summary>
    /// Not nullable: when never set it holds the enum's zero value, so whichever member sits at
    /// zero acts as the implicit default master case label type.
    /// </summary>
    [Description("Default Master Case Label type for IRC on Mobile")]
    public ItemReceiptLabelPrintType DefaultMasterCaseLabelTypeForItemReceiptOnMobile { get; set; }

    /// <summary>
    /// Like every bool in this class it defaults to false, so the confirmation is off until a
    /// company turns it on.
    /// </summary>
    [Description("Item Receipt. Confirm Receive Date when it is not today")]
    public bool RequireItemReceiptReceiveDateConfirmationWhenNotToday { get; set; }

    #endregion Item Receipt

    #region Compare Pricing

    [Description("Show Pick Order before Print")]
    public bool PickOrderShowPickOrderBeforePrint { get; set; }

    /// <summary>
    /// Only a switch; the rounding itself and where it is applied are decided by the code that
    /// reads it.
    /// </summary>
    [Description("Round number for 2 digits on Compare Pricing")]
    public bool ComparisonRoundUpToTwoDigits { get; set; }

    #endregion Compare Pricing

    #region Add Customer

    /// <summary>
    /// Array with no initializer, so it is null until assigned. Code that iterates it should guard
    /// for null as well as empty, and the ints are not range-checked here.
    /// </summary>
    [Description("Company Size")]
    public int[] PrefilledCustomerCompanySizes { get; set; }

    #endregion Add Customer

    #region Ship Order

    [Description("Ship Order. Enable Cases")]
    public bool EnableCasesForShipOrder { get; set; }

    /// <summary>
    /// Enum default for the Ship button in the Shipping Schedule header; left unset, it takes the
    /// enum's zero member.
    /// </summary>
    [Description("Default Ship Button Header Action onShipping Schedule")]
    public DefaultShipButtonAction DefaultDefaultShipButtonHeaderAction { get; set; }

    [Description("Open Pick Order Quick View by clicking on Pick Order Status")]
    public bool OpenPickOrderQuickViewByClickingOnPickOrderStatus { get; set; }

    /// <summary>
    /// Per its description, this matters only after a ship order has been split, when there is more
    /// than one pick order to route to.
    /// </summary>
    [Description("Shipping Schedule. Route to active pick order when SHO is split")]
    public bool RouteToActivePickOrderFromShippingSchedule { get; set; }

    /// <summary>
    /// Separate from EnableInvoiceFreightPanel below, so the freight panel can be on for ship
    /// orders and off for invoices, or the reverse.
    /// </summary>
    [Description("Ship Order. Enable Freight Panel")]
    public bool EnableShipOrderFreightPanel { get; set; }

    #endregion Ship Order

    #region Packing Slip

    /// <summary>
    /// Negated name: false, the default, means empty columns are hidden; true keeps them on the
    /// Packing Slip PDF.
    /// </summary>
    [Description("Do not hide empty columns on Packing Slip PDF")]
    public bool DoNotHideEmptyColumnsOnPackingSlipPdf { get; set; }

    [Description("Show Service Item on Packing Slip PDF and Freight")]
    public bool ShowServiceItemOnPackingSlipPdfAndFreight { get; set; }

    #endregion Packing Slip

    #region Invoice

    [Description("Invoice. Enable Freight Panel")]
    public bool EnableInvoiceFreightPanel { get; set; }

    /// <summary>
    /// A single flag covers both document types in the print set; the count of copies comes from
    /// the consumer, not from this value.
    /// </summary>
    [Description("Print Two Invoices and Packing Slip")]
    public bool PrintTwoInvoicesAndPackingSlips { get; set; }

    [Description("Show Qty Column after Item Name on Invoice PDF")]
    public bool ShowQtyColumnAfterItemNameOnInvoicePdf { get; set; }

    /// <summary>
    /// Enum picking how invoice lines are grouped. Per the description, lines inside each group are
    /// ordered by item number, with numeric item numbers placed ahead of alphabetical ones.
    /// </summary>
    [Description("Default sort for Invoice items (None/Class/Department/Category/Brand). Items within a group are ordered by item # (numeric first, then alphabetical).")]
    public InvoiceItemSortField InvoiceItemsSortField { get; set; }

    [Description("Display Vendor Reference PO on Invoice PDF")]
    public bool DisplayVendorReferencePoOnInvoicePdf { get; set; }

    [Description("Show User on Invoice PDF")]
    public bool ShowUserOnInvoicePdf { get; set; }

    /// <summary>
    /// Watermark here and stamp below are separate flags; nothing in this class makes them
    /// exclusive, so both can be true together.
    /// </summary>
    [Description("Show “Paid” watermark on the Invoice PDF")]
    public bool ShowPaidWatermarkOnInvoicePdf { get; set; }

    [Description("Show “Paid” stamp on the Invoice PDF")]
    public bool ShowPaidStampOnInvoicePdf { get; set; }

    [Description("Show Signature on Invoice PDF")]
    public bool ShowSignatureOnInvoicePdf { get; set; }

    /// <summary>
    /// Order total and item amount total are independent flags, and each covers both the web view
    /// and the PDF.
    /// </summary>
    [Description("Invoice. Show Order Total on PDF/WEB")]
    public bool ShowInvoiceOrderTotalOnWebAndPdf { get; set; }

    [Description("Invoice. Show Item Amount Total on PDF/WEB")]
    public bool ShowInvoiceItemAmountTotalOnWebAndPdf { get; set; }

    [Description("Show Payment Details on Invoice PDF")]
    public bool ShowPaymentDetailsOnInvoicePdf { get; set; }

    #endregion Invoice

    #region General Accounting

    /// <summary>
    /// Each journal group in this region has the same shape: a Use flag, usually a nullable start
    /// date, and debit/credit chart-of-account pairs, each stored as an id plus a short-info
    /// object.
    /// </summary>
    [Description("Invoice. Use Journal Entry")]
    public bool UseInvoiceJournalEntry { get; set; }

    /// <summary>
    /// Nullable so the debit account can be left unassigned. Both the id and the
    /// DebitJournalChartOfAccount object below are plain auto-properties, so neither updates the
    /// other; code that changes one must change its partner.
    /// </summary>
    public long? DebitJournalChartOfAccountId { get; set; }

    /// <summary>
    /// nameof ties the DisplayObject target to ChartOfAccountShortInfoDto.Name, so renaming that
    /// property updates the attribute at compile time instead of leaving a stale string.
    /// </summary>
    [Description("Invoice. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitJournalChartOfAccount { get; set; }

    public long? CreditJournalChartOfAccountId { get; set; }

    [Description("Invoice. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditJournalChartOfAccount { get; set; }

    /// <summary>
    /// Nullable start date; null means no invoice journal start date has been configured.
    /// </summary>
    [Description("Invoice Journal Start Date")]
    public DateTime? InvoiceJournalStartDate { get; set; }

    /// <summary>
    /// Landed cost, labor and link expense each get their own debit/credit pair in the invoice
    /// group, but none of them has a Use flag or start date of its own in this class.
    /// </summary>
    public long? DebitInvoiceLandedCostJournalChartOfAccountId { get; set; }

    [Description("Invoice Landed Cost. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitInvoiceLandedCostJournalChartOfAccount { get; set; }

    public long? CreditInvoiceLandedCostJournalChartOfAccountId { get; set; }

    [Description("Invoice Landed Cost. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditInvoiceLandedCostJournalChartOfAccount { get; set; }

    public long? DebitInvoiceLaborJournalChartOfAccountId { get; set; }

    [Description("Invoice Labor. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitInvoiceLaborJournalChartOfAccount { get; set; }

    public long? CreditInvoiceLaborJournalChartOfAccountId { get; set; }

    [Description("Invoice Labor. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditInvoiceLaborJournalChartOfAccount { get; set; }

    public long? DebitInvoiceLinkExpenseJournalChartOfAccountId { get; set; }

    [Description("Invoice Link Expense. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitInvoiceLinkExpenseJournalChartOfAccount { get; set; }

    public long? CreditInvoiceLinkExpenseJournalChartOfAccountId { get; set; }

    [Description("Invoice Link Expense. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditInvoiceLinkExpenseJournalChartOfAccount { get; set; }

    /// <summary>
    /// The bill group carries one flag, one start date and a single debit/credit pair, named for
    /// landed cost.
    /// </summary>
    [Description("Bill. Use Journal Entry")]
    public bool UseBillLandedCostJournalEntry { get; set; }

    [Description("Bill Journal Start Date")]
    public DateTime? BillJournalStartDate { get; set; }

    public long? DebitBillLandedCostJournalChartOfAccountId { get; set; }

    [Description("Bill. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitBillLandedCostJournalChartOfAccount { get; set; }

    public long? CreditBillLandedCostJournalChartOfAccountId { get; set; }

    [Description("Bill. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditBillLandedCostJournalChartOfAccount { get; set; }

    /// <summary>
    /// Unlike the other groups, this one uses asset accounts rather than a debit/credit pair: one
    /// for trackable and one for non-trackable items, per the descriptions below.
    /// </summary>
    [Description("Landed Cost. Use Asset Journal (capitalize/relieve landed cost through Inventory Asset)")]
    public bool UseLandedCostAssetJournal { get; set; }

    [Description("Landed Cost Asset Journal Start Date")]
    public DateTime? LandedCostAssetJournalStartDate { get; set; }

    public long? LandedCostAssetChartOfAccountId { get; set; }

    [Description("Landed Cost. Asset COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto LandedCostAssetChartOfAccount { get; set; }

    public long? LandedCostNonTrackableAssetChartOfAccountId { get; set; }

    [Description("Landed Cost. Non-Trackable Asset COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto LandedCostNonTrackableAssetChartOfAccount { get; set; }

    /// <summary>
    /// Vendor credit follows the bill group's shape: a flag, a start date and one landed-cost
    /// debit/credit pair.
    /// </summary>
    [Description("Vendor Credit. Use Journal Entry")]
    public bool UseVendorCreditLandedCostJournalEntry { get; set; }

    [Description("Vendor Credit Journal Start Date")]
    public DateTime? VendorCreditJournalStartDate { get; set; }

    public long? DebitVendorCreditLandedCostJournalChartOfAccountId { get; set; }

    [Description("Vendor Credit. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitVendorCreditLandedCostJournalChartOfAccount { get; set; }

    public long? CreditVendorCreditLandedCostJournalChartOfAccountId { get; set; }

    [Description("Vendor Credit. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditVendorCreditLandedCostJournalChartOfAccount { get; set; }

    /// <summary>
    /// Customer credit has four account pairs (COGS, landed cost, labor, link expense), the same
    /// categories as the invoice group, plus its own flag and start date.
    /// </summary>
    [Description("Customer Credit. Use Journal Entry")]
    public bool UseCustomerCreditJournalEntry { get; set; }

    [Description("Customer Credit Journal Start Date")]
    public DateTime? CustomerCreditJournalStartDate { get; set; }

    /// <summary>
    /// Each id below is matched by name to the object that follows it, Debit to Debit and Credit to
    /// Credit; keep the id and object of one pair together when moving or renaming them.
    /// </summary>
    public long? DebitCustomerCreditCOGSJournalChartOfAccountId { get; set; }

    [Description("Customer Credit. COGS Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitCustomerCreditCOGSJournalChartOfAccount { get; set; }

    public long? CreditCustomerCreditCOGSJournalChartOfAccountId { get; set; }

    [Description("Customer Credit. COGS Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditCustomerCreditCOGSJournalChartOfAccount { get; set; }

    public long? DebitCustomerCreditLandedCostJournalChartOfAccountId { get; set; }

    [Description("Customer Credit Landed Cost. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitCustomerCreditLandedCostJournalChartOfAccount { get; set; }

    public long? CreditCustomerCreditLandedCostJournalChartOfAccountId { get; set; }

    [Description("Customer Credit Landed Cost. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditCustomerCreditLandedCostJournalChartOfAccount { get; set; }

    public long? DebitCustomerCreditLaborJournalChartOfAccountId { get; set; }

    [Description("Customer Credit Labor. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitCustomerCreditLaborJournalChartOfAccount { get; set; }

    public long? CreditCustomerCreditLaborJournalChartOfAccountId { get; set; }

    [Description("Customer Credit Labor. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditCustomerCreditLaborJournalChartOfAccount { get; set; }

    public long? DebitCustomerCreditLinkExpenseJournalChartOfAccountId { get; set; }

    [Description("Customer Credit Link Expense. Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitCustomerCreditLinkExpenseJournalChartOfAccount { get; set; }

    public long? CreditCustomerCreditLinkExpenseJournalChartOfAccountId { get; set; }

    [Description("Customer Credit Link Expense. Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditCustomerCreditLinkExpenseJournalChartOfAccount { get; set; }

    /// <summary>
    /// Standalone switch with no account or start date attached in this class.
    /// </summary>
    [Description("Customer uses Journal-Based Inventory Syncing")]
    public bool UseJournalBasedInventorySync { get; set; }

    /// <summary>
    /// The adjustment group has a flag, a start date and one COGS debit/credit pair.
    /// </summary>
    [Description("Adjustment. Use Journal Entry")]
    public bool UseAdjustmentJournalEntry { get; set; }

    [Description("Adjustment Journal Start Date")]
    public DateTime? AdjustmentJournalStartDate { get; set; }

    public long? DebitAdjustmentCOGSJournalChartOfAccountId { get; set; }

    [Description("Adjustment. COGS Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitAdjustmentCOGSJournalChartOfAccount { get; set; }

    public long? CreditAdjustmentCOGSJournalChartOfAccountId { get; set; }

    [Description("Adjustment. COGS Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditAdjustmentCOGSJournalChartOfAccount { get; set; }

    /// <summary>
    /// Blocks inventory items from syncing even while the inventory sync process is on, per its
    /// description; the customer and vendor flags below narrow this per document side.
    /// </summary>
    [Description("Restrict Inventory Items from being Synced into Quickbooks even if the Inventory Sync Process is turned on")]
    public bool RestrictInventoryItemsSync { get; set; }

    /// <summary>
    /// Customer-side restriction. It works together with the start date and the replacement item id
    /// that follow it.
    /// </summary>
    [Description("On Invoice & Credit Memo's any Inventory item will be Synced as a Service / Other Charge Item")]
    public bool RestrictCustomerInventoryItemsSync { get; set; }

    [Description("Restrict Customer Inventory Items Sync Start Date")]
    public DateTime? RestrictCustomerInventoryItemsSyncStartDate { get; set; }

    /// <summary>
    /// A bare nullable id with no companion object, unlike the account references; only the id is
    /// carried.
    /// </summary>
    [Description("Default Customer Replace On Sync Item")]
    public long? DefaultCustomerReplaceOnSyncItemId { get; set; }

    /// <summary>
    /// Vendor-side counterpart of the customer restriction, with its own start date and replacement
    /// item ids.
    /// </summary>
    [Description("On Invoice & Credit Memo's any Inventory item will be Synced as a Service / Other Charge Item")]
    public bool RestrictVendorInventoryItemsSync { get; set; }

    [Description("Restrict Vendor Inventory Items Sync Start Date")]
    public DateTime? RestrictVendorInventoryItemsSyncStartDate { get; set; }

    [Description("Default Vendor Replace On Sync Item")]
    public long? DefaultVendorReplaceOnSyncItemId { get; set; }

    /// <summary>
    /// The vendor side alone has a second replacement item for non-trackable items; the customer
    /// side has no equivalent here.
    /// </summary>
    [Description("Default Vendor Non-Trackable Replace On Sync Item")]
    public long? DefaultVendorNonTrackableReplaceOnSyncItemId { get; set; }

    /// <summary>
    /// String form of the per-item-type customer rules. The typed list
    /// CustomerReplaceOnSyncItemTypeSettings holds the same rules, and these property declarations
    /// do not convert between the two.
    /// </summary>
    [Description("Per-item-type replacement settings for customer documents")]
    public string ReplaceOnSyncCustomerSettings { get; set; }

    [Description("Per-item-type replacement settings for vendor documents")]
    public string ReplaceOnSyncVendorSettings { get; set; }

    /// <summary>
    /// JsonIgnore makes Newtonsoft skip this list when serializing and deserializing, so it is
    /// never filled from JSON. Rules set only here are lost across a JSON round trip unless they
    /// are also written to ReplaceOnSyncCustomerSettings.
    /// </summary>
    [JsonIgnore]
    public IList<ReplaceOnSyncItemTypeSettingDto> CustomerReplaceOnSyncItemTypeSettings { get; set; }

    /// <summary>
    /// Same JsonIgnore rule as the customer list; ReplaceOnSyncVendorSettings is the form that is
    /// serialized.
    /// </summary>
    [JsonIgnore]
    public IList<ReplaceOnSyncItemTypeSettingDto> VendorReplaceOnSyncItemTypeSettings { get; set; }

    /// <summary>
    /// The id and the object below share one Description, so both show the same label; they form
    /// one id/object pair.
    /// </summary>
    [Description("Default Clearing Account for Journals")]
    public long? JournalClearingChartOfAccountId { get; set; }

    [Description("Default Clearing Account for Journals")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto JournalClearingChartOfAccount { get; set; }

    /// <summary>
    /// The payment liability group has a flag and one COGS debit/credit pair, but no start date
    /// property.
    /// </summary>
    [Description("Payment Liability. Use Journal Entry")]
    public bool UseLiabilityJournalEntry { get; set; }

    public long? DebitLiabilityCOGSJournalChartOfAccountId { get; set; }

    [Description("Payment Liability. COGS Debit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto DebitLiabilityCOGSJournalChartOfAccount { get; set; }

    public long? CreditLiabilityCOGSJournalChartOfAccountId { get; set; }

    [Description("Payment Liability. COGS Credit COA")]
    [DisplayObject(nameof(ChartOfAccountShortInfoDto.Name))]
    public ChartOfAccountShortInfoDto CreditLiabilityCOGSJournalChartOfAccount { get; set; }
    #endregion General Accounting

    #region Labels

    /// <summary>
    /// Label flags are independent booleans; the From and To address flags are split by case label
    /// and box label, so all four combinations are possible for each label kind.
    /// </summary>
    [Description("Print Case Label for Item")]
    public bool PrintCaseLabelToItem { get; set; }

    [Description("Show From Address on Case labels")]
    public bool DisplayFromOnCaseLabels { get; set; }

    [Description("Show From Address on Box labels")]
    public bool DisplayFromOnBoxLabels { get; set; }

    [Description("Show To Address on Case labels")]
    public bool DisplayToOnCaseLabels { get; set; }

    [Description("Show To Address on Box labels")]
    public bool DisplayToOnBoxLabels { get; set; }

    [Description("Allow adding Note for Item Barcode Label")]
    public bool AllowAddingNoteForItemBarcodeLabel { get; set; }

    /// <summary>
    /// Per the description, true prints production marker labels on full sheets of 40; false leaves
    /// the sheet layout to the printing code.
    /// </summary>
    [Description("Print Production Marker Labels on full 40-label sheets")]
    public bool PrintMarkerLabelsAsFullSheets { get; set; }

    [Description("Hide Parent Customer Name On Pallet Address Label")]
    public bool HideCustomerParentNameOnPalletAddressLabel { get; set; }

    [Description("Show Stop Number on Route Pallet Labels")]
    public bool ShowStopNumberOnRoutePalletLabels { get; set; }

    #endregion Labels

    #region Pick Order Settings

    /// <summary>
    /// Each Pick Order print flag adds one document or label type to the print run. They are
    /// independent, so any combination, including none, can be set.
    /// </summary>
    [Description("Pick Order. Print Packing Slip")]
    public bool PickOrderPrintPackingSlip { get; set; }

    [Description("Pick Order. Print Bill Of Lading")]
    public bool PickOrderPrintBillOfLading { get; set; }

    [Description("Pick Order. Print External Packing Slip")]
    public bool PickOrderPrintExternalPackingSlip { get; set; }

    [Description("Pick Order. Print Pick List")]
    public bool PickOrderPrintPickList { get; set; }

    [Description("Pick Order. Print Invoice")]
    public bool PickOrderPrintInvoice { get; set; }

    [Description("Pick Order. Print Cases")]
    public bool PickOrderPrintCases { get; set; }

    [Description("Pick Order. Print Generic Pallet Label")]
    public bool PickOrderPrintGenericPalletLabel { get; set; }

    [Description("Pick Order. Print Address Pallet Label")]
    public bool PickOrderPrintAddressPalletLabel { get; set; }

    [Description("Pick Order. Print Grouped Cases")]
    public bool PickOrderPrintGroupedCases { get; set; }

    [Description("Pick Order. Print Labels")]
    public bool PickOrderPrintIntegrationLabels { get; set; }

    /// <summary>
    /// PDF-only flag; it has no effect on what is stored about location quantities.
    /// </summary>
    [Description("Hide Location Qty on Pick Order PDF")]
    public bool HideLocationQtyOnPickOrderPdf { get; set; }

    #endregion Pick Order Settings

    #region Send To Pick

    /// <summary>
    /// Send To Pick flags apply to e-commerce companies, per their descriptions, and are separate
    /// from the Pick Order print flags above.
    /// </summary>
    [Description("E-Commerce companies. Print Pick List")]
    public bool SendToPickPrintPickList { get; set; }

    [Description("E-Commerce companies. Show Pick Order before Print LTL Label")]
    public bool SendToPickShowPickOrderBeforePrint { get; set; }

    #endregion Send To Pick

    #region Sale Order

    /// <summary>
    /// The percent and amount discount flags are separate, and
    /// ShowItemDiscountsUnderOrderDiscountOnPdf adds a third layout; nothing here prevents turning
    /// on more than one.
    /// </summary>
    [Description("Show Discount % on PDF")]
    public bool ShowDiscountPercentOnPdf { get; set; }

    [Description("Show Discount Amount on PDF")]
    public bool ShowDiscountAmountOnPdf { get; set; }

    [Description("Show Discount % on Items and Total Discount on order level on PDF")]
    public bool ShowItemDiscountsUnderOrderDiscountOnPdf { get; set; }

    [Description("Show buckets as tabs on PO/SO")]
    public bool ShowBucketsAsTabs { get; set; }

    [Description("Show Update Customer Rate in related SO popup")]
    public bool ShowUpdateSORatePopupFromBills { get; set; }

    /// <summary>
    /// Tags and the tag next to the status are separate flags; the second one presumably has little
    /// to show when tags are hidden, but this class does not link them.
    /// </summary>
    [Description("Show Tags for Order")]
    public bool ShowLabelsForOrder { get; set; }

    [Description("Show Tag next to SO Status")]
    public bool ShowLabelNextToSoStatus { get; set; }

    [Description("Sale Order. UseItemSelector")]
    public bool UseItemSelector { get; set; }

    [Description("Sale Order. Skip Allocation")]
    public bool SaleOrderSkipAllocation { get; set; }

    [Description("Allow create SO from Purchase Order")]
    public bool SaleOrderAllowCreateFromPurchaseOrder { get; set; }

    [Description("Split SO by availability during processing")]
    public bool SaleOrderSplitByAvailableOnProcess { get; set; }

    /// <summary>
    /// The support flag and the force flag below are independent here; nothing in this class
    /// requires support to be on before forcing vendor pickup.
    /// </summary>
    [Description("Sale Order. Support Vendor Pickup flow")]
    public bool SaleOrderSupportVendorPickupFlow { get; set; }

    [Description("Force Sales Order to be Vendor Pickup")]
    public bool SaleOrderForceVendorPickupFlow { get; set; }

    [Description("Force Check Other Stores on SO")]
    public bool SaleOrderForceCheckOtherStores { get; set; }

    [Description("Force Advance Billing Invoice on SO")]
    public bool SaleOrderForceAdvanceBillingInvoice { get; set; }

    /// <summary>
    /// The property has the same name as its enum type, which C# allows; member access and type
    /// references both still resolve.
    /// </summary>
    [Description("Close Advance Billing SO default action")]
    public CloseAdvanceBillingSaleOrderDefaultAction CloseAdvanceBillingSaleOrderDefaultAction { get; set; }

    /// <summary>
    /// One flag covers two behaviours from its description: updating an existing in-transit ship
    /// order when quantities change, and not creating a new one when quantities rise.
    /// </summary>
    [Description("Allow update existing In-Transit SHO on SO QTY change and not create new SHO on increase")]
    public bool AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease { get; set; }

    /// <summary>
    /// Another property named after its own enum type; unset, it holds the enum's zero member.
    /// </summary>
    [Description("Sale Order. Focus after filling Item Name")]
    public SaleOrderFocusAfterFillingItemName SaleOrderFocusAfterFillingItemName { get; set; }


    /// <summary>
    /// Four independent flags follow: dropship and bulk allocation, each applied separately to
    /// Freight and to Header items.
    /// </summary>
    [Description("Apply Dropship bulk setting to Freight item")]
    public bool SOAllowDropshipForFreightItem { get; set; }

    [Description("Apply Dropship bulk setting to Header item")]
    public bool SOAllowDropshipForHeaderItem { get; set; }

    [Description("Apply bulk allocation settings to Freight item")]
    public bool SOAllowBulkAllocationForFreightItem { get; set; }

    [Description("Apply bulk allocation settings to Header item")]
    public bool SOAllowBulkAllocationForHeaderItem { get; set; }

    /// <summary>
    /// Categories and brands are assigned by separate flags, both on save per their descriptions.
    /// </summary>
    [Description("Auto assign item categories to Sale Order on save")]
    public bool SaleOrderAssignItemsCategoriesToOrder { get; set; }

    [Description("Auto assign item brands to Sale Order on save")]
    public bool SaleOrderAssignItemsBrandsToOrder { get; set; }

    [Description("Set Sales Order to be todays date on process")]
    public bool SaleOrderSetTodayDateOnProcessing { get; set; }

    /// <summary>
    /// Both properties share one Description. The bool switches the tomorrow prefill on, and the
    /// nullable double below holds the cut-off time, marked TimespanOfSeconds.
    /// </summary>
    [Description("Requested Ship Date prefill for Tomorrow on Process after time")]
    public bool SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTime { get; set; }

    /// <summary>
    /// Nullable, so the switch above can be true while no time is stored; code reading both must
    /// handle that case.
    /// </summary>
    [Description("Requested Ship Date prefill for Tomorrow on Process after time")]
    [TimespanOfSeconds]
    public double? SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue { get; set; }

    /// <summary>
    /// Nullable int with no range check here, so null, zero and negative values are all accepted by
    /// this class.
    /// </summary>
    [Description("Default emails per iteration on Bulk Emails")]
    public int? DefaultEmailsPerIterationOnBulkEmails { get; set; }

    #endregion Sale Order

    #region Notifications

    /// <summary>
    /// Notification settings pair a bool switch with a user id and, where shown, a NameDto whose
    /// DisplayObject names NameDto.Name.
    /// </summary>
    [Description("Notify User when Sale Order is Ready to Ship")]
    public bool NotifyReadyToShip { get; set; }

    [Description("Notify when PO Request was created")]
    public bool NotifyPoRequestCreated { get; set; }

    public long? NotifyReadyToShipUserId { get; set; }

    [Description("Sale Order. User to Notify")]
    [DisplayObject(nameof(NameDto.Name))]
    public NameDto NotifyReadyToShipUser { get; set; }

    /// <summary>
    /// Here the id carries the same Description as the NameDto below, unlike the sale order pair,
    /// where the id has none.
    /// </summary>
    [Description("Purchase Order. User to Notify")]
    public long? NotifyPoRequestCreatedUserId { get; set; }

    [Description("Purchase Order. User to Notify")]
    [DisplayObject(nameof(NameDto.Name))]
    public NameDto NotifyPoRequestCreatedUser { get; set; }

    [Description("Notify when PO qty was changed")]
    public bool NotifyWhenPoQtyWasChanged { get; set; }

    /// <summary>
    /// Damaged-goods notification stores only a user id, with no NameDto object beside it.
    /// </summary>
    [Description("Notify when IR with Damaged goods")]
    public bool NotifyItemReceiptWithDamagedGoods { get; set; }

    public long? NotifyItemReceiptWithDamagedGoodsUserId { get; set; }

    #endregion Notifications
}
