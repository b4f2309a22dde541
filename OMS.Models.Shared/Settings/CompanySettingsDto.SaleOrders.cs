/*
 * Holds company-wide options for sales orders, purchasing, point of sale, invoicing, payments,
 * shipping and item sync as plain auto-properties with no logic. Every value is simply whatever
 * was last assigned. Until then the language defaults apply: false for bools, null for nullable
 * numbers, strings and lists, and the zero value for non-nullable enums. Every property except six
 * nullable long Id properties carries a Description text. Several of those Ids sit beside an
 * object-valued companion, and nothing in this class keeps the two in step or checks ranges, so a
 * writer changing one half must set the other itself.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Providers.Smtp;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Settings;

public partial class CompanySettingsDto : BaseDto, ISmtpSettingsModel, IBillingAddress, ICustomerBillingAddress, ISettingsVendorBillingAddress, IShippingAddress, ICustomerShippingAddress, ISettingsVendorShippingAddress
{
    /// <summary>
    /// There is no initializer, so the list is null until assigned and readers must tell null apart
    /// from an empty list. Nothing here rejects duplicate or conflicting rules.
    /// </summary>
    [Description("Commission Settings Rules")]
    public IList<CommissionSettingsRuleDto> CommissionSettingsRules { get; set; }

    /// <summary>
    /// This flag and VendorNumberGenerationSettings further down are separate properties. The flag
    /// can be true while the list is null or empty, and this class does not match list entries to
    /// vendors.
    /// </summary>
    [Description("Use separate number sequence for each vendor")]
    public bool UseSeparateNumberSequenceForEachVendor { get; set; }

    [Description("SLT. Auto Fill Ship Qty")]
    public bool SltAutoFillShipQty { get; set; }

    /// <summary>
    /// Both SLT PDF flags are independent booleans that start false on a new object. Setting one
    /// never changes the other.
    /// </summary>
    [Description("Hide Vendors from Shipment Load Tracking PDF")]
    public bool HideVendorsFromSltPdf { get; set; }

    [Description("Hide Total from Shipment Load Tracking PDF")]
    public bool HideTotalFromSltPdf { get; set; }

    /// <summary>
    /// This and the four settings after it share the NumberGenerationSettingDto type but are
    /// separate properties. Assigning one sequence's setting leaves the others as they were, unless
    /// the same instance is assigned to several.
    /// </summary>
    [Description("Item Barcode Generation Setting")]
    public NumberGenerationSettingDto ItemBarcodeGenerationSetting { get; set; }

    [Description("Pallet Number Generation Setting")]
    public NumberGenerationSettingDto PalletNumberGenerationSetting { get; set; }

    [Description("Box Number Generation Setting")]
    public NumberGenerationSettingDto BoxNumberGenerationSetting { get; set; }

    [Description("Inv Adjustment Number Generation Setting")]
    public NumberGenerationSettingDto InventoryAdjustmentNumberGenerationSetting { get; set; }

    [Description("Item Receipt Unique Id Number Generation Setting")]
    public NumberGenerationSettingDto ItemReceiptUniqueIdNumberGenerationSetting { get; set; }

    /// <summary>
    /// This flag is independent of ItemAutoNumberingSetting below, so it can be true while that
    /// setting holds no value.
    /// </summary>
    [Description("Support Item Auto Numbering")]
    public bool SupportItemAutoNumbering { get; set; }

    [Description("Item Auto Numbering Setting")]
    public NumberGenerationSettingDto ItemAutoNumberingSetting { get; set; }

    /// <summary>
    /// The list has no initializer and is null until assigned. Its entries are not keyed or
    /// de-duplicated here, so any lookup per vendor happens outside this class.
    /// </summary>
    [Description("Vendor Number Generation Settings")]
    public IList<NumberGenerationSettingDto> VendorNumberGenerationSettings { get; set; }

    /// <summary>
    /// This flag pairs by name with CustomerNumberGenerationSettings, but nothing in this class
    /// ties the flag to that list or requires the list to be filled when the flag is true.
    /// </summary>
    [Description("Use separate number sequence for each customer")]
    public bool UseSeparateNumberSequenceForEachCustomer { get; set; }

    /// <summary>
    /// These three opt-out flags are written in negated form, so a new settings object starts with
    /// all three false.
    /// </summary>
    [Description("Don't track Over Credit Limit orders")]
    public bool DoNotTrackOverCreditLimitOrder { get; set; }

    [Description("Don't track Manual Hold orders")]
    public bool DoNotTrackManualHoldOrder { get; set; }

    [Description("Don't track Past Due Orders")]
    public bool DoNotTrackPastDueOrder { get; set; }

    [Description("Display Customer Past Due Status")]
    public bool DisplayCustomerPastDueStatus { get; set; }

    [Description("Carrier is required on SO")]
    public bool CarrierIsRequiredOnSo { get; set; }

    /// <summary>
    /// Like the vendor list, this list is null until assigned and may hold any number of entries,
    /// including none.
    /// </summary>
    [Description("Customer Number Generation Settings")]
    public IList<NumberGenerationSettingDto> CustomerNumberGenerationSettings { get; set; }

    [Description("Automatically process Dropship PO on SO")]
    public bool AutoProcessDropShip { get; set; }

    [Description("Support Dropship on POS")]
    public bool SupportDropshipOnPos { get; set; }

    /// <summary>
    /// This Id has no Description and pairs with DefaultDropShipVendor below. Both are plain
    /// auto-properties, so setting one does not update the other, and a null Id holds no vendor
    /// reference.
    /// </summary>
    public long? DefaultDropShipVendorId { get; set; }

    /// <summary>
    /// Through nameof, DisplayObject receives the string "Name" and ComparableProperty the string
    /// "Id", so renaming those NameDto members updates the arguments at compile time. This is the
    /// only property in this part of the class marked with ComparableProperty.
    /// </summary>
    [Description("Default Dropship Vendor")]
    [DisplayObject(nameof(NameDto.Name))]
    [ComparableProperty(nameof(NameDto.Id))]
    public NameDto DefaultDropShipVendor { get; set; }

    /// <summary>
    /// This follows the same Id-plus-NameDto pattern as the dropship vendor, but its companion
    /// carries only DisplayObject and no ComparableProperty.
    /// </summary>
    public long? ForwarderVendorTypeId { get; set; }

    [Description("Forwarder Vendor Type")]
    [DisplayObject(nameof(NameDto.Name))]
    public NameDto ForwarderVendorType { get; set; }

    /// <summary>
    /// The freight company Id and its NameDto companion are independent values, like the forwarder
    /// pair above.
    /// </summary>
    public long? FreightCompanyVendorTypeId { get; set; }

    [Description("Freight Company Vendor Type")]
    [DisplayObject(nameof(NameDto.Name))]
    public NameDto FreightCompanyVendorType { get; set; }

    [Description("Show \"Do you want to update vendor list cost?\" pop-up")]
    public bool BillAskUpdateCost { get; set; }

    [Description("Auto Approve Bill after receive Item Receipt")]
    public bool AutoApproveBillAfterReceipt { get; set; }

    [Description("Merge Items in PO created from PO Requests")]
    public bool MergePurchaseOrderRequestsToPurchaseOrder { get; set; }

    [Description("Force Sale Order Dropship Mode")]
    public bool ForceSaleOrderDropshipMode { get; set; }

    [Description("Auto Approve Invoices from E-Commerce")]
    public bool AutoApproveInvoiceFromECommerce { get; set; }

    [Description("Auto Approve Vendor Credit")]
    public bool AutoApproveVendorCredit { get; set; }

    [Description("Auto Approve Customer Credit")]
    public bool AutoApproveCustomerCredit { get; set; }

    /// <summary>
    /// The three preset-date flags and the combined flag after them are four separate booleans. Any
    /// of them may be true together, and no precedence among them is set here.
    /// </summary>
    [Description("Preset Date on Invoice")]
    public bool PresetDateOnInvoice { get; set; }

    [Description("Preset Date on Item Receipt")]
    public bool PresetDateOnItemReceipt { get; set; }

    [Description("Preset Date on Bill")]
    public bool PresetDateOnBill { get; set; }

    [Description("Preset actual Bill & Invoice Date")]
    public bool PresetActualBillAndInvoiceDate { get; set; }

    /// <summary>
    /// These sync options are independent booleans, so a combination such as base UOM and without
    /// UOM both being true is not prevented by this class.
    /// </summary>
    [Description("Sync Items In Base Unit Of Measure")]
    public bool SyncItemsInBaseUom { get; set; }

    [Description("Sync Items without Unit Of Measure")]
    public bool SyncItemsWithoutUom { get; set; }

    [Description("Sync Assembly Items as Non Inventory")]
    public bool SyncAssemblyAsNonInventory { get; set; }

    [Description("Sync Inventory Items as Non Inventory")]
    public bool SyncInventoryAsNonInventory { get; set; }

    [Description("Do not update item prices from QB to OMS")]
    public bool DoNotSyncItemPricesFromQbToOms { get; set; }

    /// <summary>
    /// The Description texts of these five flags are shorter than the property names. Anything that
    /// matches settings by Description must use the text exactly as written here.
    /// </summary>
    [Description("Sync Vendor")]
    public bool SyncItemVendorBetweenSystems { get; set; }

    [Description("Sync Item Class")]
    public bool SyncItemItemClassesBetweenSystems { get; set; }

    [Description("Sync Category")]
    public bool SyncItemCategoriesBetweenSystems { get; set; }

    [Description("Sync Brand")]
    public bool SyncItemBrandsBetweenSystems { get; set; }

    [Description("Sync Cost")]
    public bool SyncItemCostBetweenSystems { get; set; }

    /// <summary>
    /// This is a nullable enum, so it starts as null rather than as the enum's zero member. It is
    /// also independent of SyncItemCostBetweenSystems just above, which can be false while this
    /// holds a value.
    /// </summary>
    [Description("Default sync price as cost")]
    public SyncBetweenSystemsPriceLevelType? SyncItemCostPriceLevel { get; set; }

    [Description("Seller price is authoritative on system-to-system orders")]
    public bool SellerPriceIsAuthoritativeForSystemToSystemOrders { get; set; }

    [Description("Update automatically Cost by actual item price in SO")]
    public bool UpdateAutomaticallyCostByActualItemPriceInSaleOrder { get; set; }

    /// <summary>
    /// Because the margin is a nullable decimal, an unset margin (null) and a zero margin are
    /// different values. No range check is applied, so negative values or values over 100 are
    /// stored as given.
    /// </summary>
    [Description("Update automatically Cost by actual item price in SO Margin %")]
    public decimal? UpdateAutomaticallyCostByActualItemPriceInSaleOrderMargin { get; set; }

    [Description("Round up UOM to 2 digit")]
    public bool ItemUomRoundConvertMoneyUpTwoDigit { get; set; }

    [Description("Hide Due Date from Invoice PDF")]
    public bool HideInvoiceDueDateFromPdf { get; set; }

    [Description("Hide Term from Invoice PDF")]
    public bool HideInvoiceTermFromPdf { get; set; }

    [Description("Print Two Invoices")]
    public bool PrintTwoInvoices { get; set; }

    [Description("Show Internal Note on Invoice PDF")]
    public bool ShowInternalNoteOnInvoicePdf { get; set; }

    [Description("Link preferred price level to customer automatically on SO")]
    public bool AutoLinkPriceToCustomerOnSaleOrder { get; set; }

    [Description("Tags should be displayed as CAPS")]
    public bool TagsShouldBeDisplayedAsCaps { get; set; }

    [Description("Auto Approve RMA Vendor Credits")]
    public bool AutoApproveRmaVendorCredit { get; set; }

    [Description("Open Requirement's Page on SO")]
    public bool SaleOrderOpenRequirementsPage { get; set; }

    [Description("E-commerce: don't bring orders before listing map time")]
    public bool DoNotBringEcommerceOrdersBeforeListingMapDate { get; set; }

    /// <summary>
    /// For this property the Description text equals the property name.
    /// </summary>
    [Description("ProcessPOSWithoutPayment")]
    public bool ProcessPOSWithoutPayment { get; set; }

    [Description("Required Sales Rep on POS")]
    public bool EmptyRequiredSalesRepOnPOS { get; set; }

    [Description("Sale Order. Support Backorder")]
    public bool SaleOrderSupportBackOrder { get; set; }

    [Description("Don't Reserve item automatically")]
    public bool DontReserveItemAutomatically { get; set; }

    /// <summary>
    /// This enum is not nullable, so an object that was never assigned carries the
    /// NotReserveAllocationSubType value 0. The value is kept even when
    /// DontReserveItemAutomatically is false.
    /// </summary>
    [Description("Default not reserve type")]
    public NotReserveAllocationSubType DefaultNotReserveType { get; set; }

    [Description("Assembly Items to be Check Stock if no stock")]
    public bool SaleOrderAssemblyItemsToBeCheckStockIfNoStock { get; set; }

    /// <summary>
    /// The escaped \" sequences put literal quote characters into the Description text.
    /// </summary>
    [Description("\"Can only be used at to\" is empty by default for Voucher/Gift Card")]
    public bool GiftCardCanOnlyBeUsedIsEmptyByDefault { get; set; }

    [Description("Show \"Do you want to update the item values based on the new item?\" message")]
    public bool ShowDoYouWantToUpdateItemValuesBasedOnNewItemMessage { get; set; }

    [Description("Increase Qty for Gift card after search or scan on POS")]
    public bool GiftCardIncreaseQtyOnScan { get; set; }

    [Description("Sort Items by Numeric Name")]
    public bool SortItemByNumericName { get; set; }

    [Description("Item Barcode Label.Print with price by default")]
    public bool PrintItemBarcodeLabelWithPriceByDefault { get; set; }

    [Description("Sort Items by Description on Mobile")]
    public bool SortItemByDescription { get; set; }

    [Description("Enable Google Address Search")]
    public bool EnableGoogleAddressSearch { get; set; }

    [Description("Auto prefill address by Zip Code")]
    public bool AutoPrefillAddressByZipCode { get; set; }

    [Description("Don`t change Shipping Zone if address was changed on SO/SHO")]
    public bool DontChangeShippingZoneAfterShippingAddressChangingOnSoSho { get; set; }

    [Description("Don`t change Shipping Zone if address was changed on Credits/PO")]
    public bool DontChangeShippingZoneAfterAddressChangingOnPickupDocuments { get; set; }

    [Description("Contact Card is required on Sale Order")]
    public bool ContactCardRequiredOnSaleOrderAddressPopup { get; set; }

    [Description("Contact Card is required on Invoice")]
    public bool ContactCardRequiredOnInvoiceAddressPopup { get; set; }

    [Description("Make address CAPSed")]
    public bool MakeAddressCAPSed { get; set; }

    [Description("Do not update items in bulk on comparison screen")]
    public bool DoNotUpdateItemsInBulkOnComparison { get; set; }

    [Description("Rate Quote by default")]
    public bool RateQuoteIsDefaultOnComparison { get; set; }

    [Description("Do not setup order mode")]
    public bool DoNotSetupOrderModeOnComparison { get; set; }

    [Description("Upon Receive Terms on SO reflect Packing Slip")]
    public bool UponReceiveTermsOnSOReflectPackingSlip { get; set; }

    [Description("Display Vendor Reference PO number on SO PDF")]
    public bool DisplayVendorReferencePoNumberOnSoPdf { get; set; }

    [Description("Show User on the Sale Order PDF")]
    public bool ShowUserOnTheSaleOrderPdf { get; set; }

    [Description("Show Qty column after Item Name on Sale Order PDF")]
    public bool ShowQtyColumnAfterItemNameSaleOrder { get; set; }

    [Description("Hide “Pending Estimate” Watermark on Sale Order PDF")]
    public bool HidePendingEstimateWatermarkOnSaleOrderPdf { get; set; }

    [Description("Show Payment Details on Sale Order PDF")]
    public bool ShowPaymentDetailsOnSaleOrderPdf { get; set; }

    [Description("Show Preset Date/Time/Message for Requested Date on PDF")]
    public bool ShowPresetDateTimeMessageForRequestedDateOnPdf { get; set; }

    /// <summary>
    /// Both PDF titles are strings that start null. Null and an empty string are distinct values
    /// here, and no length limit applies.
    /// </summary>
    [Description("Draft / Estimate Sale Order PDF Title")]
    public string SaleOrderPdfTitle { get; set; }

    [Description("Processed / Closed Sale Order PDF Title")]
    public string ProcessedSaleOrderPdfTitle { get; set; }

    /// <summary>
    /// This free-text string has no length or content check in this class.
    /// </summary>
    [Description("Receipt special instructions")]
    public string ReceiptSpecialInstructions { get; set; }

    [Description("Search Items only by name")]
    public bool SearchItemOnSoOnlyByName { get; set; }

    [Description("Do not show user as sales rep on Sales Order and POS")]
    public bool DoNotShowUserAsSalesRepOnSalesOrder { get; set; }

    [Description("Use Customer Sales Rep by default")]
    public bool SaleOrderUseCustomerSalesRepByDefault { get; set; }

    [Description("Show Driver on POS")]
    public bool ShowDriverOnPOS { get; set; }

    [Description("Sales rep on sales order mandatory")]
    public bool SalesRepOnSalesOrderMandatory { get; set; }

    [Description("Sale Order. Payment Terms is required")]
    public bool SaleOrderRequiredPaymentTerm { get; set; }

    [Description("Email on Sales Order is required")]
    public bool SaleOrderRequiredEmail { get; set; }

    [Description("Customer PO # is required")]
    public bool SaleOrderCustomerPoRequired { get; set; }

    [Description("Sale Order. Customer PO Unique validation")]
    public bool SaleOrderCustomPoUnique { get; set; }

    [Description("Automatically apply payment from Account to open Invoices")]
    public bool AutomaticallyApplyPaymentFromAccountToOpenInvoices { get; set; }

    [Description("Auto apply open payments to invoices on POS")]
    public bool AutoApplyOpenPaymentsToInvoicesOnPOS { get; set; }

    /// <summary>
    /// This flag and the six Allow...Payment flags after it all start false on a new object.
    /// Nothing here requires at least one of them to be true.
    /// </summary>
    [Description("AllowCashPayment")]
    public bool AllowCashPayment { get; set; }

    [Description("Allow Credit Card Payment")]
    public bool AllowCreditCardPayment { get; set; }

    [Description("Allow Check Payment")]
    public bool AllowCheckPayment { get; set; }

    [Description("Allow Credit Payment")]
    public bool AllowCreditPayment { get; set; }

    [Description("Allow Gift Card Payment")]
    public bool AllowGiftCardPayment { get; set; }

    [Description("Allow Voucher Payment")]
    public bool AllowVoucherpayment { get; set; }

    [Description("Allow Payment on Account")]
    public bool AllowPaymentOnAccount { get; set; }

    [Description("POS Skip Default Action")]
    public bool PointOfSaleSkipDefaultAction { get; set; }

    /// <summary>
    /// This enum is stored independently of PointOfSaleSkipDefaultAction, so it keeps its value, or
    /// 0 if never assigned, even when that flag is true.
    /// </summary>
    [Description("Default Action Type on POS")]
    public PointOfSaleProcessingActionType DefaultActionTypeOnPointOfSale { get; set; }

    /// <summary>
    /// Each of the six ship-to settings is its own AddressValidationSettingsRuleDto property, one
    /// per document type. Changing one document's rule leaves the other five untouched.
    /// </summary>
    [Description("Sale Order Ship To Settings")]
    public AddressValidationSettingsRuleDto SaleOrderShipToSettings { get; set; }
    [Description("Invoice Ship To Settings")]
    public AddressValidationSettingsRuleDto InvoiceShipToSettings { get; set; }
    [Description("Purchase Order Ship To Settings")]
    public AddressValidationSettingsRuleDto PurchaseOrderShipToSettings { get; set; }
    [Description("Customer Credit Ship To Settings")]
    public AddressValidationSettingsRuleDto CustomerCreditShipToSettings { get; set; }
    [Description("Vendor Credit Ship To Settings")]
    public AddressValidationSettingsRuleDto VendorCreditShipToSettings { get; set; }
    [Description("Item Receipt Ship To Settings")]
    public AddressValidationSettingsRuleDto ItemReceiptShipToSettings { get; set; }

    /// <summary>
    /// These five desktop visibility flags are negated, so the default false leaves every item type
    /// out of the hide list. They are independent of the five mobile flags below.
    /// </summary>
    [Description("Don't show inventory items on sales order")]
    public bool DontShowInventoryItemsOnSalesOrder { get; set; }

    [Description("Don't show non inventory items on sales order")]
    public bool DontShowNonInventoryItemsOnSalesOrder { get; set; }

    [Description("Don't show service items on sales order")]
    public bool DontShowServiceItemsOnSalesOrder { get; set; }

    [Description("Don't show group items on sales order")]
    public bool DontShowGroupItemsOnSalesOrder { get; set; }

    [Description("Don't show assembly items on sales order")]
    public bool DontShowAssemblyItemsOnSalesOrder { get; set; }

    /// <summary>
    /// The mobile flags mirror the desktop ones one for one but are separate properties, so hiding
    /// a type on one platform does not hide it on the other at this level.
    /// </summary>
    [Description("Mobile. Don't show inventory items on sales order")]
    public bool DontShowInventoryItemsOnSalesOrderMobile { get; set; }

    [Description("Mobile. Don't show non inventory items on sales order")]
    public bool DontShowNonInventoryItemsOnSalesOrderMobile { get; set; }

    [Description("Mobile. Don't show service items on sales order")]
    public bool DontShowServiceItemsOnSalesOrderMobile { get; set; }

    [Description("Mobile. Don't show group items on sales order")]
    public bool DontShowGroupItemsOnSalesOrderMobile { get; set; }

    [Description("Mobile. Don't show assembly items on sales order")]
    public bool DontShowAssemblyItemsOnSalesOrderMobile { get; set; }

    [Description("Save Mobile Sale Order as POS")]
    public bool SaveSaleOrderAsPointOfSaleMobile { get; set; }

    [Description("Required Customer on Task")]
    public bool RequiredCustomerOnUserTask { get; set; }

    [Description("Show Calendar View on User Tasks")]
    public bool ShowCalendarViewOnUserTasks { get; set; }

    /// <summary>
    /// This cash overpayment option and the credit card overpayment flag after it are independent
    /// booleans.
    /// </summary>
    [Description("Show overpayment options for Cash on POS")]
    public bool ShowOverpaymentOptionsForCashOnPOS { get; set; }

    [Description("Allow overpayment by Credit Card")]
    public bool AllowCreditCardOverpayment { get; set; }

    [Description("Allow Authorize on Credit Card Charge")]
    public bool AllowAuthorizeOnCreditCardCharge { get; set; }

    [Description("Show Message about the similar payments")]
    public bool ShowMessageAboutTheSimilarPayments { get; set; }

    [Description("Display “Pay by CC totals” on PDF")]
    public bool DisplayPayByCcTotalsOnPdf { get; set; }

    /// <summary>
    /// UseCreditCardFee and CreditCardFeePercent are separate. The flag can be true while the
    /// percent is null, and the nullable percent accepts any decimal, including zero or a negative
    /// value.
    /// </summary>
    [Description("Use credit Card fee")]
    public bool UseCreditCardFee { get; set; }

    [Description("Credit Card Fee")]
    public decimal? CreditCardFeePercent { get; set; }

    /// <summary>
    /// This Id has no Description and no companion object in this part of the class, so only the
    /// raw Id is available here.
    /// </summary>
    public long? CreditCardFeeItemId { get; set; }

    [Description("Use credit Card fee on the payment link")]
    public bool UseCreditCardFeeOnPaymentLink { get; set; }

    /// <summary>
    /// This fee is a separate nullable decimal from CreditCardFeePercent, so the two can hold
    /// different values or one can be null while the other is set.
    /// </summary>
    [Description("Credit Card fee for public payment link")]
    public decimal? PublicPageCreditCardFee { get; set; }

    [Description("Display Payment Options")]
    public bool PaymentLinkDisplayPaymentOptions { get; set; }

    [Description("Display message for paying by CC fee")]
    public bool PaymentLinkDisplayMessageForPayingByCCFee { get; set; }

    /// <summary>
    /// This name string starts null and is independent of
    /// PaymentLinkDisplayMessageForPayingByCCFee.
    /// </summary>
    [Description("Processing Fee name")]
    public string PaymentLinkProcessingFeeName { get; set; }

    [Description("Do not display Amount Due")]
    public bool PaymentLinkDoNotDisplayAmountDue { get; set; }

    [Description("View “Deposit to” dropdown on payment part")]
    public bool ViewDepositToDropdownOnPaymentPart { get; set; }

    [Description("View “Pay Now via secure link” button on PDF")]
    public bool ViewPayNowViaSecureLinkButtonOnPdf { get; set; }

    [Description("Sub-customer can pay Invoices for children")]
    public bool SubCustomerCanPayInvoicesForChildren { get; set; }

    /// <summary>
    /// This is a nullable int, so null and zero are distinct. No range check is applied, so
    /// negative values are stored as given.
    /// </summary>
    [Description("Max time to display a message")]
    public int? MaxTimeToDisplayMessage { get; set; }

    [Description("Show Customer Name with Parent in Dropdown")]
    public bool ShowCustomerNameWithParentInDropdown { get; set; }

    [Description("Allow apply Landed Cost to Non Inventory\\Service items")]
    public bool AllowApplyLandedCostToNonInventoryOrServiceItems { get; set; }

    [Description("Show Cost Change indicators icon")]
    public bool VendorFlowShowCostChangeIndicatorsIconOnTheListForms { get; set; }

    [Description("Taxable Discount by Default")]
    public bool TaxableDiscountByDefault { get; set; }

    [Description("Show Allocation Store on SO\\Invoice")]
    public bool ShowAllocationStoreOnSaleOrderAndInvoice { get; set; }

    /// <summary>
    /// This Id has neither a Description nor a companion object here.
    /// </summary>
    public long? DefaultFilterCustomerTypeId { get; set; }

    [Description("Sort Case Labels by Full Case")]
    public bool SortCaseLabelsByFullCase { get; set; }

    [Description("Ship Order. Print Packing Slip")]
    public bool ShipOrderPrintPackingSlip { get; set; }

    [Description("Ship Order. Print Invoice")]
    public bool ShipOrderPrintInvoice { get; set; }

    [Description("Ship Order. Print Pallets")]
    public bool ShipOrderPrintPallets { get; set; }

    /// <summary>
    /// The four print flags for ship orders are independent, so any subset, including none or all,
    /// may be true.
    /// </summary>
    [Description("Ship Order. Print SO/PO Address Label")]
    public bool ShipOrderPrintSoPoAddressLabel { get; set; }

    /// <summary>
    /// Ship orders without pallets count as two pallets in the shipping schedule reports.
    /// </summary>
    [Description("Ship Order. Count Orders Without Pallets as 2 Pallets in Reports")]
    public bool ShipOrderNonPalletsInReportAs2Pallets { get; set; }

    /// <summary>
    /// The company ships the orders of other companies through itself (it is their gateway).
    /// </summary>
    [Description("Gateway Company")]
    public bool IsGatewayCompany { get; set; }

    /// <summary>
    /// Orders picked without packing need the pick edited first: a bulk ship of such an order the
    /// user picked nothing of ships it under a forced shipping lock.
    /// </summary>
    [Description("Pick Without Pack. Edit Pick Required")]
    public bool PickWithoutPackForEditPickRequired { get; set; }

    /// <summary>
    /// This email flag is independent of the email template used for auto-approved dropship
    /// invoices further down.
    /// </summary>
    [Description("Ship Order. Send Email")]
    public bool ShipOrderSendEmail { get; set; }

    [Description("Freight Item is required on each SO")]
    public bool FreightItemRequiredOnEachSaleOrder { get; set; }

    [Description("Auto select LTL Carrier")]
    public bool AutoSelectLtlCarrier { get; set; }

    /// <summary>
    /// The nullable count is independent of AutoSelectLtlCarrier, so that flag can be true while
    /// this count is null. Zero and negative counts are not rejected here.
    /// </summary>
    [Description("Num of cases to select LTL Carrier")]
    public int? NumCasesToSelectLtlCarrier { get; set; }

    /// <summary>
    /// The markup percent and the round-to-dollar flag below are separate settings. Either can be
    /// set without the other, and the markup accepts any decimal or null.
    /// </summary>
    [Description("Bill Freight Cost Markup%")]
    public decimal? BillFreightCostMarkupPercent { get; set; }

    [Description("Round Bill Freight to the nearest dollar")]
    public bool BillFreightRoundToNearestDollar { get; set; }

    [Description("Generate Invoice Date based on Sales Order Date")]
    public bool GenerateInvoiceDateBasedOnSalesOrderDate { get; set; }

    [Description("Invoice. Show Actions Manager on Save\\Approve\\Delete")]
    public bool InvoiceShowActionsManagerOnSave { get; set; }

    [Description("Focus customer by default on POS")]
    public bool FocusCustomerByDefaultOnPOS { get; set; }

    [Description("Focus item search dropdown by default on POS")]
    public bool FocusItemSearchByDefaultOnPOS { get; set; }

    [Description("Sync Updated InventoryAdjustments")]
    public bool SyncUpdatedInventoryAdjustments { get; set; }

    [Description("Show Qb sync status")]
    public bool ShowQbSyncStatus { get; set; }


    /// <summary>
    /// The return terms list has no initializer, so it is null until assigned. Entries are not
    /// checked for duplicates here.
    /// </summary>
    [Description("Return Terms")]
    public IList<ReturnTermSettingDto> ReturnTerms { get; set; }

    [Description("Use Ship Date as Invoice created Date")]
    public bool UseShipDateAsInvoiceCreatedDate { get; set; }

    [Description("Auto approve Invoice after ship")]
    public bool AutoApproveInvoiceAfterShip { get; set; }

    [Description("Do not show Send Email dialog on Invoice after Save/Save & Approve")]
    public bool DoNotShowInvoiceSendEmailDialog { get; set; }

    #region Invoice

    [Description("Auto-approve Dropship Invoices")]
    public bool AutoApproveDropshipInvoices { get; set; }

    /// <summary>
    /// This Id has no Description and pairs with AutoApproveDropshipInvoicesEmailTemplate. A null
    /// Id holds no template reference.
    /// </summary>
    public long? AutoApproveDropshipInvoicesEmailTemplateId { get; set; }

    /// <summary>
    /// Newtonsoft JsonIgnore leaves this object out of JSON in both directions. After a JSON round
    /// trip only the Id above survives and this property is null, while DisplayObject receives the
    /// string "Name" via nameof.
    /// </summary>
    [JsonIgnore]
    [Description("Auto-approve Dropship Invoices. Send email")]
    [DisplayObject(nameof(EmailTemplateDto.Name))]
    public EmailTemplateDto AutoApproveDropshipInvoicesEmailTemplate { get; set; }

    [Description("Create Invoice when SHO is In Transit")]
    public bool CreateInvoiceWhenSHOIsInTransit { get; set; }

    /// <summary>
    /// This is a nullable double, so null and zero are distinct. No range is enforced here.
    /// </summary>
    [Description("Applying the next day for Invoice after the time")]
    public double? InvoiceCutOffTime { get; set; }

    [Description("Don't allow to Bulk Approve/Send email for invoices that has No Price")]
    public bool DontAllowToBulkApproveSendEmailForInvoicesThatHasNoPrice { get; set; }

    [Description("Prompt before mailing Invoice with zero-price Items (Single Email)")]
    public bool PromptBeforeEmailingInvoiceWithZeroPriceItems { get; set; }

    #endregion

    [Description("Check “Don`t create Ship order for difference” by default during deleting")]
    public bool CheckDontCreateShipOrderForDifferenceByDefaultDuringDeleting { get; set; }

    [Description("Use Company Email on the Bulk Email panel")]
    public bool UseCompanyEmailOnTheBulkEmailPanel { get; set; }

    [Description("Generate Barcode by Item Name")]
    public bool GenerateBarcodeByItemName { get; set; }

    /// <summary>
    /// This is a nullable int, so an unset interval (null) differs from zero. Negative values are
    /// stored as given.
    /// </summary>
    [Description("Auto Log Out After")]
    public int? AutoLogoutInterval { get; set; }

    /// <summary>
    /// This is a nullable decimal, so an unset maximum (null) and a zero maximum are different
    /// values. No range check applies.
    /// </summary>
    [Description("Maximum discount for items")]
    public decimal? MaximumDiscount { get; set; }

    /// <summary>
    /// This admin override flag is separate from MaximumDiscount, and either may be set without the
    /// other.
    /// </summary>
    [Description("Allow add discount with Admin Override on SO / POS")]
    public bool SOAllowAddDiscountWithAdminOverride { get; set; }

    /// <summary>
    /// Both name strings start null and are independent of each other, so one can be set while the
    /// other stays null or empty.
    /// </summary>
    [Description("Hold name")]
    public string HoldName { get; set; }

    [Description("Unhold name")]
    public string UnholdName { get; set; }
}
