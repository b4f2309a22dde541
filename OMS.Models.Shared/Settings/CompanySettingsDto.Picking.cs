/*
 * Holds company-wide configuration as plain get/set auto-properties with no logic of their own. It
 * covers display and validation toggles, customer and vendor parent/child sharing options, pricing
 * and commission choices, label generation, pick order and item receipt preferences. Each value is
 * a bool, a nullable number, a string, an enum, a list of nested setting DTOs, or an id paired
 * with a nested DTO. Every property except the two id fields carries a System.ComponentModel
 * Description label that reflection-based code can read. Nothing here checks ranges, keeps related
 * flags consistent or fixes an order of assignment, so those rules fall to the code that reads or
 * writes the DTO.
 */
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.Settings;
using System.ComponentModel;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Providers.Smtp;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.Settings;

public partial class CompanySettingsDto : BaseDto
    , ISmtpSettingsModel
    , IBillingAddress
    , ICustomerBillingAddress
    , ISettingsVendorBillingAddress
    , IShippingAddress
    , ICustomerShippingAddress
    , ISettingsVendorShippingAddress
{
    /// <summary>
    /// Description attributes are metadata only: they can be read through reflection or
    /// TypeDescriptor and do not change the value a property holds. This flag and the order-total
    /// flag below are separate bools, so item amounts and totals can be shown or hidden
    /// independently.
    /// </summary>
    [Description("Show SO and Invoice Item Amount on Web and PDF")]
    public bool ShowSoAndInvoiceItemAmountOnWebAndPdf { get; set; }

    [Description("Show SO and Invoice Order Total on Web and PDF")]
    public bool ShowSoAndInvoiceOrderTotalOnWebAndPdf { get; set; }

    /// <summary>
    /// Customers and vendors each get their own categories and brands flags. A new instance starts
    /// with all four false, because bool defaults to false.
    /// </summary>
    [Description("Use Categories")]
    public bool CustomerUseCategories { get; set; }

    [Description("Customer info should be displayed as CAPS")]
    public bool CustomerInfoShouldBeDisplayedAsCaps { get; set; }

    [Description("Thread Account Number as Phone Number on Customer Quick Add")]
    public bool CopyCustomerAccountNumberToMainPhone { get; set; }
    
    [Description("Customer Use Brands")]
    public bool CustomerUseBrands { get; set; }

    [Description("Vendor Use Categories")]
    public bool VendorUseCategories { get; set; }

    [Description("Vendor Use Brands")]
    public bool VendorUseBrands { get; set; }

    /// <summary>
    /// Independent of the vendor categories and brands flags. Nothing here requires either of them
    /// to be on first.
    /// </summary>
    [Description("Vendor Use Duty & Tariffs")]
    public bool VendorUseDutyAndTariffs { get; set; }

    [Description("Override By Vendor Markup")]
    public bool OverrideByVendorMarkup { get; set; }

    /// <summary>
    /// This flag and the next one cover opposite directions as separate bools. Both can be true at
    /// once and nothing here prevents it, so a consumer that honours both has to decide which side
    /// wins.
    /// </summary>
    [Description("Associate parent customer with a child basic information")]
    public bool AssociateParentCustomerWithChildInformation { get; set; }

    [Description("Associate child customer with a parent basic information")]
    public bool AssociateChildCustomerWithParentInformation { get; set; }

    /// <summary>
    /// Payment settings, credit card and ACH account sharing are three separate bools. Turning this
    /// one on does not set the other two.
    /// </summary>
    [Description("Share Parent Customer Payment Settings To Child")]
    public bool ShareParentCustomerPaymentSettingsToChild { get; set; }

    [Description("Share credit card from Parent to Child Customer")]
    public bool ShareParentCustomerCreditCardToChild { get; set; }

    [Description("Share ACH Check from Parent to Child Customer")]
    public bool ShareParentCustomerAchAccountToChild { get; set; }

    [Description("Update List Cost at Vendor Submission")]
    public bool UpdateListCostAtVendorSubmission { get; set; }

    /// <summary>
    /// The required-field flags default to false, so a freshly constructed DTO makes none of these
    /// fields mandatory until a value is assigned.
    /// </summary>
    [Description("Required Truck Type")]
    public bool RequiredTruckType { get; set; }

    [Description("Required Shipping Date & Time")]
    public bool RequiredShippingDateTime { get; set; }

    [Description("Required attach files on Web")]
    public bool RequiredAttachFilesOnWeb { get; set; }

    [Description("Shipping Zone is required")]
    public bool ShippingZoneRequired { get; set; }

    /// <summary>
    /// The vendor and customer modes share the ItemNameDisplayMode type, so both offer the same
    /// choices. A new instance holds default(ItemNameDisplayMode), the enum's zero value, whether
    /// or not a named member has that value.
    /// </summary>
    [Description("Vendor item names in PDF & WEB")]
    public ItemNameDisplayMode VendorItemNameDisplayMode { get; set; }

    [Description("Customer item names in PDF & WEB")]
    public ItemNameDisplayMode CustomerItemNameDisplayMode { get; set; }

    [Description("Theme")]
    public ThemeColorMode CurrentThemeColorMode { get; set; }

    [Description("Show global error message")]
    public bool ShowGlobalErrorMessage { get; set; }

    /// <summary>
    /// Only an on/off switch is stored. No retry count or delay is held in this class.
    /// </summary>
    [Description("Re-try request on Internet breakdown")]
    public bool RetryHttpCallOnSocketException { get; set; }

    [Description("Use Manufacturer Sku Number on Item Search")]
    public bool UseManufacturingSkuNumberOnItemSearch { get; set; }

    [Description("Replace on Sync is Required")]
    public bool ItemReplaceOnSyncIsRequired { get; set; }

    [Description("View items in hierarchical mode")]
    public bool ViewItemsInHierarchicalMode { get; set; }

    [Description("Automatic Email Confirmation on SO")]
    public bool AutomaticEmailConfirmation { get; set; }

    [Description("Automatic Email Confirmation on PO")]
    public bool AutomaticEmailConfirmationOnPo { get; set; }

    [Description("Automatic Email Confirmation on Customer Credit")]
    public bool AutomaticEmailConfirmationOnCustomerCredit { get; set; }

    /// <summary>
    /// Both terms templates are nullable strings, so null and an empty string are different states.
    /// No template syntax or length limit is enforced here.
    /// </summary>
    [Description("Sales Terms & Conditions")]
    public string? SalesTermsAndConditionsTemplate { get; set; }

    [Description("Purchases Terms & Conditions")]
    public string? PurchasesTermsAndConditionsTemplate { get; set; }

    [Description("Show message to Link Item Description to Customer")]
    public bool LinkItemDescriptionToCustomer { get; set; }

    [Description("Automatically Link Item Description to Customer")]
    public bool AutomateLinkingItemDescriptionToCustomer { get; set; }

    [Description("Show message to Link Item Description to Vendor")]
    public bool LinkItemDescriptionToVendor { get; set; }

    [Description("Automatically Link Item Description to Vendor")]
    public bool AutomateLinkingItemDescriptionToVendor { get; set; }

    [Description("Show message to Link Items to Vendor")]
    public bool ShowMessageToLinkItemsToVendor { get; set; }

    [Description("Automatically Link Items to Vendor")]
    public bool AutomaticallyLinkItemsToVendor { get; set; }

    [Description("Show manufacturing description")]
    public bool ShowManufacturingDescription { get; set; }

    /// <summary>
    /// Nullable, so null (no value set) is distinct from 0. No range check exists: 3, 0 and -1 are
    /// all accepted as assigned.
    /// </summary>
    [Description("Remind Days Before")]
    public int? RemindDaysBefore { get; set; }

    /// <summary>
    /// The null! initializer only silences the nullable warning; a newly constructed instance still
    /// holds null here. Code that iterates PresetTimes, PresetDays or CompanyInfoSettings before
    /// they are assigned will throw a NullReferenceException.
    /// </summary>
    [Description("Preset Times")]
    public IList<PresetTimeSettingDto> PresetTimes { get; set; } = null!;

    [Description("Preset Days")]
    public IList<PresetDaySettingDto> PresetDays { get; set; } = null!;

    [Description("Company Info Settings")]
    public IList<CompanyInfoSettingDto> CompanyInfoSettings { get; set; } = null!;

    [Description("Automatically Round up QTY")]
    public bool AutomaticallyRoundUpQty { get; set; }

    [Description("Automatically Round up QTY on POS")]
    public bool AutomaticallyRoundUpQtyOnPos { get; set; }

    /// <summary>
    /// Stored as a DateRangePreset enum rather than concrete dates, so the actual range is computed
    /// wherever the preset is interpreted.
    /// </summary>
    [Description("Default Filter Date for Sales Dashboard")]
    public DateRangePreset DefaultFilterDateForSalesDashboard { get; set; }

    [Description("Hide exclude items by default")]
    public bool HideExcludeItemsByDefault { get; set; }

    [Description("Email Integration Enabled")]
    public bool EmailIntegrationEnabled { get; set; }

    /// <summary>
    /// Held as one string with no separator or parsing defined here. The list format is whatever
    /// the readers and writers of this value agree on.
    /// </summary>
    [Description("Outlook Excluded Domains")]
    public string? OutlookExcludedDomains { get; set; }

    /// <summary>
    /// The receipt, shipping-and-invoice and after-bill-approve automation flags are independent
    /// bools. Enabling one does not enable another.
    /// </summary>
    [Description("Automate Bill process after Receipt")]
    public bool AutoOpenBillAfterItemReceiptCreate { get; set; }

    [Description("Automate Shipping Process and Invoice")]
    public bool AutomateShippingProcessAndInvoice { get; set; }

    [Description("Automate Shipping process after Bill Approve")]
    public bool AutomateShippingProcessAfterBillApprove { get; set; }

    [Description("\"Support Tax")]
    public bool SupportTax { get; set; }

    /// <summary>
    /// Id and nested object are stored separately and nothing links them. Setting DefaultTaxItemId
    /// leaves DefaultTaxItem unchanged and the reverse, so they can disagree unless the caller
    /// updates both.
    /// </summary>
    public long? DefaultTaxItemId { get; set; }

    [Description("Default Tax Item")]
    [DisplayObject(nameof(TaxItemDto.Name))]
    public TaxItemDto? DefaultTaxItem { get; set; }

    /// <summary>
    /// Same unlinked id-plus-object pairing as the default tax item: changing DefaultWarehouseId
    /// does not reload DefaultWarehouse.
    /// </summary>
    public long? DefaultWarehouseId { get; set; }

    [Description("Default Store")]
    [DisplayObject(nameof(WarehouseDto.Name))]
    public WarehouseDto? DefaultWarehouse { get; set; }

    [Description("Prompt user to print Barcode and Case labels")]
    public bool PromptPrintReceiptLabel { get; set; }

    /// <summary>
    /// The property has the same name as its enum type. C# allows this and resolves each use by
    /// context.
    /// </summary>
    [Description("Show Print Label preview pop-up after saving IRC")]
    public ItemReceiptLabelPrintType ItemReceiptLabelPrintType { get; set; }

    [Description("Default Restocking Fee on item")]
    public bool DefaultRestockingFeeOnItem { get; set; }

    [Description("Copy Qty and UOM for item")]
    public bool CopyQtyAndUomForItem { get; set; }

    [Description("Support Available Order")]
    public bool SupportAvailableOrder { get; set; }

    [Description("Open Compare Pricing on Sales Order Save and Process")]
    public bool RestrictProcessSaleOrderWithoutComparePricing { get; set; }

    [Description("Support Auto Check Comparison Before Acknowledgement On Sales Order")]
    public bool SupportAutoCheckComparisonBeforeAcknowledgementOnSalesOrder { get; set; }

    [Description("Auto Open Related Items")]
    public bool OpenAdditionalItemsOnSo { get; set; }

    /// <summary>
    /// The preset date, time frame, preset time, truck type, shipping instructions,
    /// representatives, contact name and cancel date toggles are eight independent bools that all
    /// default to false.
    /// </summary>
    [Description("Preset Date")]
    public bool PresetDate { get; set; }

    [Description("Time Frame")]
    public bool TimeFrame { get; set; }

    [Description("Preset Time")]
    public bool PresetTime { get; set; }

    [Description("Truck Type")]
    public bool TruckType { get; set; }

    [Description("Shipping Instructions")]
    public bool ShippingInstructions { get; set; }

    [Description("Representatives")]
    public bool Representatives { get; set; }

    [Description("Contact Name")]
    public bool ContactName { get; set; }

    [Description("Cancel Date")]
    public bool CancelDate { get; set; }

    [Description("Share Parent customer payment settings to child")]
    public bool ShareParentCustomerCreditLimitToChild { get; set; }

    /// <summary>
    /// Markup and margin for selling price are two separate bools rather than one enum. Both can be
    /// true or both false, and the consumer must handle those combinations.
    /// </summary>
    [Description("Use Markup for Selling Price")]
    public bool UseMarkupForSellingPrice { get; set; }


    [Description("Use Margin for Selling Price")]
    public bool UseMarginForSellingPrice { get; set; }


    /// <summary>
    /// Same two-bool pattern as the selling price flags, kept separately for commissions, so the
    /// commission choice is independent of the selling price choice.
    /// </summary>
    [Description("Use Markup for Commissions")]
    public bool UseMarkupForCommissions { get; set; }

    [Description("Use Margin for Commissions")]
    public bool UseMarginForCommissions { get; set; }

    [Description("Show 0 amount orders on Commission Report")]
    public bool CommissionsShowZeroAmountOnReport { get; set; }

    /// <summary>
    /// Approval workflow and approval-before-billing are separate bools. Nothing here stops the
    /// second from being true while the first is false.
    /// </summary>
    [Description("Enable commission approval workflow")]
    public bool EnableCommissionApprovalWorkflow { get; set; }
    [Description("Require approval before billing commissions")]
    public bool RequireApprovalBeforeBillingCommissions { get; set; }

    /// <summary>
    /// Parent-to-child and child-to-parent selling price sharing are independent and may both be
    /// enabled.
    /// </summary>
    [Description("Share Selling Price from Parent to Child Customer")]
    public bool ShareSellingPriceFromParentToChildCustomer { get; set; }
    [Description("Share Selling Price from Child to Parent Customer")]
    public bool ShareSellingPriceFromChildToParentCustomer { get; set; }

    [Description("Copy Display Name from Parent to Child Customer")]
    public bool CopyDisplayNameFromParentToChildCustomer { get; set; }

    [Description("Copy parent credit-control settings to new child customers")]
    public bool CopyParentCreditControlSettingsToNewChildCustomers { get; set; }

    [Description("Share Tax between Parent and Child Customer")]
    public bool ShareTaxBetweenParentAndChildCustomer { get; set; }

    [Description("Show Parent Customer with Customer Name on the Lists")]
    public bool ShowParentCustomerWithCustomerNameOnLists { get; set; }

    [Description("Create Order for Parent Customers")]
    public bool CreateOrderForParentCustomers { get; set; }

    /// <summary>
    /// Another property named after its enum type. The three separator strings below are kept
    /// alongside it.
    /// </summary>
    [Description("Item Dimensions Name Generation Method")]
    public ItemDimensionsNameGenerationMode ItemDimensionsNameGenerationMode { get; set; }

    [Description("View Dimension additional parameters in Dictionary")]
    public bool DimensionAllowFullEdit { get; set; }

    /// <summary>
    /// Non-nullable per the compiler, but null! leaves a new instance holding null until it is set.
    /// An empty string is also accepted, since no validation exists here.
    /// </summary>
    [Description("Separator for dimension name")]
    public string ItemDimensionNameSeparator { get; set; } = null!;

    [Description("Separator for dimension description")]
    public string ItemDimensionDescriptionSeparator { get; set; } = null!;

    [Description("Separator for dimension Manufacturer Part number")]
    public string ItemDimensionManufacturerPartNumberSeparator { get; set; } = null!;

    [Description("Automatic Update Customer Rate based on Checked Vendor POs")]
    public bool AutoUpdateCustomerRateOnComparison { get; set; }

    /// <summary>
    /// The Pick &amp; Generate Label options are independent bools. The multi-item/qty variant is
    /// its own value and is not derived from PickAndGenerateLabelDoNotPrintLabels.
    /// </summary>
    [Description("Do not create Pick Order on Pick & Generate Label")]
    public bool DoNotCreatePickOrderOnPickAndGenerateLabel { get; set; }

    [Description("Do not print label on Pick & Generate Label")]
    public bool PickAndGenerateLabelDoNotPrintLabels { get; set; }

    [Description("Do not print label on Pick &amp; Generate Label for Multi Item/Qty Order")]
    public bool PickAndGenerateLabelDoNotPrintLabelsForMultiItemQtyOrder { get; set; }

    [Description("Do not pass declared package value")]
    public bool GenerateLabelDoNotPassDeclaredValue { get; set; }

    /// <summary>
    /// Nullable, so null means no cap is stored, as opposed to a value such as 100.00. Nothing ties
    /// it to GenerateLabelDoNotPassDeclaredValue, and negative or zero values are not rejected
    /// here.
    /// </summary>
    [Description("Max Declared Package Value")]
    public decimal? GenerateLabelMaxDeclaredValue { get; set; }

    [Description("Do not print Packing Slip on Pick & Generate Label")]
    public bool PickAndGenerateLabelDoNotPrintPackingSlip { get; set; }

    [Description("Show all items on Packing Slip on Pick & Generate Label")]
    public bool PickAndGenerateLabelShowAllItemsOnPackingSlip { get; set; }

    /// <summary>
    /// Each ship-order requirement (SCAC code, signature, delivery photo, packing-slip photo) is a
    /// separate bool defaulting to false.
    /// </summary>
    [Description("SCAC Code is Required")]
    public bool ShipOrderScacCodeIsRequired { get; set; }

    [Description("Signature is required on Mobile")]
    public bool ShipOrderSignatureIsRequiredOnMobile { get; set; }

    [Description("Photo of Delivery is required on Mobile")]
    public bool ShipOrderPhotoOfDeliveryIsRequiredOnMobile { get; set; }

    [Description("Photo of the Packing Slip is required on Mobile")]
    public bool PhotoOfThePackingSlipIsRequiredOnMobile { get; set; }

    [Description("Do not fill sale order on View Items split action")]
    public bool SaleOrderViewItemsNotAutoFillOrderNumber { get; set; }

    [Description("Enable Location Tags on Order Flow")]
    public bool EnableLocationTagsOnOrderFlow { get; set; }




    [Description("Ask open related Ship Orders after Pick")]
    public bool PickOrderAskOpenRelatedShipOrdersAfterPick { get; set; }

    [Description("Pick Order. View Items autofill 0 Qty")]
    public bool PickOrderViewItemsAutoFillZeroQty { get; set; }

    [Description("Pick Order. Generate Inv. Count Request on increase/decrease")]
    public bool PickOrderGenerateInvCountRequestOnIncreaseOrDecrease { get; set; }

    /// <summary>
    /// The one-grouped-pick-order and pick-order-per-ship-order creation options are two bools, not
    /// an enum. Both may be true or both false, so the consumer decides precedence.
    /// </summary>
    [Description("Pick Order Creation. Create one Pick Order and group by items")]
    public bool CreateOnePickOrderAndGroupByItems { get; set; }

    [Description("Pick Order Creation. Create Pick order for each Ship Order")]
    public bool CreatePickOrderForEachShipOrder { get; set; }

    /// <summary>
    /// Like the creation options, the two sorting choices are separate bools with no exclusivity
    /// enforced here.
    /// </summary>
    [Description("Item Sorting on Pick Order. Sort by Item Location Type, Item Location Index Name and Qty")]
    public bool PickOrderSortByItemLocationAndQty { get; set; }

    [Description("Item Sorting on Pick Order. Sort the same as on Ship Order")]
    public bool PickOrderSortAsShipOrder { get; set; }

    /// <summary>
    /// Sending the tracking number before and after pick order approval are independent flags and
    /// can both be set.
    /// </summary>
    [Description("Send Tracking #. Before approve Pick Order")]
    public bool SendToPickSentTrackingNumberBeforePickOrder { get; set; }

    [Description("Send Tracking #. After approve Pick Order")]
    public bool SendToPickSentTrackingNumberAfterPickOrder { get; set; }

    [Description("Pick Order Enable Cases")]
    public bool PickOrderEnableCases { get; set; }

    [Description("Group the same items on Pick Order")]
    public bool GroupPickOrderItems { get; set; }

    [Description("Show service item on Pick Order")]
    public bool PickOrderShowServiceItemPdf { get; set; }

    [Description("Allow add not processed ship order items to Pick Order")]
    public bool PickOrderAddNotProcessedShipOrderItems { get; set; }

    [Description("Allow add Pending PO\\PO in Process items to Pick Order")]
    public bool PickOrderAddPendingPoShipOrderItems { get; set; }


    [Description("Create Pick Order based on Case & Loose")]
    public bool CreatePickOrderBasedOnCaseAndLoose { get; set; }

    [Description("Always display Default Pick location from Item")]
    public bool AlwaysDisplayDefaultPickLocationFromItem { get; set; }

    /// <summary>
    /// The sale-order and POS modes share the CompanySettingsCreatePickOrderMode type, so each
    /// offers the same choices but is configured separately. A new instance holds the enum's zero
    /// value for both.
    /// </summary>
    [Description("Create Pick Order for Sale Order Mode")]
    public CompanySettingsCreatePickOrderMode CreatePickOrderModeOnSaleOrder { get; set; }

    [Description("Allow Save & Sent to Pick on the Sales Order")]
    public bool AllowSaveAndSentToPickOnTheSalesOrder { get; set; }

    [Description("Create Pick Order for POS")]
    public CompanySettingsCreatePickOrderMode CreatePickOrderModeOnPos { get; set; }




    [Description("Auto Fill Pick Order Qty")]
    public bool PickOrderAutoFillPickOrderQty { get; set; }

    /// <summary>
    /// Allowing over-picking and suggesting a split for over-picking are separate bools. The
    /// suggestion flag can be true while over-picking is disallowed.
    /// </summary>
    [Description("Allow Pick more than Order Qty")]
    public bool PickOrderAllowPickMoreThanOrderQty { get; set; }

    [Description("Suggest split Ordered Qty for over-picking on Pick Order")]
    public bool PickOrderSuggestSplitOrderedQtyForOverPicking { get; set; }

    [Description("Create Pick Order after Partial Pick for remaining qty")]
    public bool CreatePickOrderAfterPartialPickForRemainingQty { get; set; }

    /// <summary>
    /// The station identifier is stored as a nullable string, so null means no station is
    /// configured. The format is not checked here.
    /// </summary>
    [Description("Print Station ID that receives the auto-print job for split (-1) pick orders")]
    public string? PrintStationIdForSplitPickOrders { get; set; }

    [Description("Show warning if Picker not Assigned")]
    public bool ShowWarningIfPickerNotAssigned { get; set; }

    [Description("Auto Close the Pick Order if SHO was shipped")]
    public bool AutoCloseThePickOrderIfSHOWasShipped { get; set; }

    [Description("Unlink item from Pick Order on SHO split")]
    public bool UnlinkItemFromPickOrderOnSHOSplit { get; set; }

    [Description("Prefill split qty based on picked qty by default")]
    public bool PrefillSplitQtyBasedOnPickedQtyByDefault { get; set; }

    [Description("Prefill pick qty on bulk pick")]
    public bool PrefillPickQtyOnBulkPick { get; set; }

    /// <summary>
    /// The hide-button and hide-option flags are all opt-in, so a new instance hides nothing.
    /// </summary>
    [Description("Hide Merge button on Pick Order List")]
    public bool PickOrderHideMergeButton { get; set; }

    [Description("Hide Scan and Print Label button on Pick Order List")]
    public bool PickOrderHideScanAndPrintLabelButton { get; set; }

    [Description("Hide Case and Loose switch on Pick Preferences")]
    public bool PickOrderHideCaseAndLooseSwitch { get; set; }

    [Description("Hide Create One Pick Order and Group by Items option")]
    public bool PickOrderHideGroupByItemsOption { get; set; }

    /// <summary>
    /// Each Pick Order PDF show/hide choice is its own bool. The show flags and the hide flags both
    /// default to false, so on a new instance the show options are off while nothing is hidden.
    /// </summary>
    [Description("Do not hide empty columns on Pick Order PDF")]
    public bool PickOrderDoNotHideEmptyColumnsPdf { get; set; }

    [Description("Show Order QTY on Pick Order PDF")]
    public bool PickOrderShowOrderQtyOnPdf { get; set; }

    [Description("Show Available QTY on Pick Order PDF")]
    public bool PickOrderShowAvailableQtyOnPdf { get; set; }

    [Description("Show UOM on Pick Order PDF")]
    public bool ShowUomOnPickOrderPdf { get; set; }

    [Description("Show Customer Ship To Address on Pick Order PDF")]
    public bool ShowCustomerShipToAddressOnPickOrderPdf { get; set; }

    [Description("Hide Boxes from Pick Order PDF")]
    public bool HideBoxesColumnFromPickOrderPdf { get; set; }

    [Description("Hide Pallets from Pick Order PDF")]
    public bool HidePalletsColumnFromPickOrderPdf { get; set; }

    [Description("Show Customer PO Number on Pick Order PDF")]
    public bool ShowCustomerPoNumberOnPickOrderPdf { get; set; }

    [Description("Hide Item Notes from Pick Order PDF")]
    public bool HideItemNotesFromPickOrderPdf { get; set; }

    [Description("Display Item Manufacturing SKU # on Pick Order PDF")]
    public bool DisplayItemManufacturingSkuNumberOnPickOrderPdf { get; set; }

    [Description("Sort by Class, Department and Category on Pick Order PDF")]
    public bool SortPickOrderByClassDepartmentAndCategoryOnPdf { get; set; }

    [Description("Hide UM Converter on Pick Order PDF")]
    public bool HideUomConverterOnPickOrderPdf { get; set; }

    [Description("Print Two Pick Orders On Send to Pick")]
    public bool PrintTwoPickOrdersOnSendToPick { get; set; }

    [Description("Hide Sales Rep from Pick Order PDF")]
    public bool HideRepFromPickOrderPdf { get; set; }

    [Description("Hide panel on Increase if only one SO/TO linked to Pick item")]
    public bool PickOrderHidePanelOnIncreaseIfOnlyOneOrderItemLInkedToPickOrderItem { get; set; }

    [Description("Hide panel on Decrease if only one SO/TO linked to Pick item")]
    public bool PickOrderHidePanelOnDecreaseIfOnlyOneOrderItemLInkedToPickOrderItem { get; set; }

    [Description("Pick Order. Hide panel on Reserve / Partial Pick")]
    public bool PickOrderHidePanelOnReserveOrPartialPick { get; set; }

    /// <summary>
    /// The unreserve default uses UnreserveOrderItemActionType, and the two reserve defaults below
    /// use PickOrderDefaultActionOnReserveInventory and ReserveItemAction. The three enums differ,
    /// so their values are not interchangeable.
    /// </summary>
    [Description("Pick Order. Default action on the unreserve")]
    public UnreserveOrderItemActionType PickOderDefaultActionOnTheUnReserve { get; set; }

    [Description("Pick Order. Default action on Reserve Inventory")]
    public PickOrderDefaultActionOnReserveInventory PickOrderDefaultActionOnReserveInventory { get; set; }

    /// <summary>
    /// Uses ReserveItemAction instead of the enum of the general reserve default above, so the
    /// partial-pick default is chosen from a different set of values.
    /// </summary>
    [Description("Pick Order. Default action on Reserve Inventory for partial pick")]
    public ReserveItemAction PickOrderDefaultActionOnReserveInventoryForPartialPick { get; set; }

    [Description("Automatically allocate from Incoming PO if stock is not available")]
    public bool PickOrderAutomaticallyAllocateFromIncomingPOIfStockIsNotAvailable { get; set; }

    [Description("Update Ship Qty based on available stock")]
    public bool PickOrderUpdateShipQtyBasedOnAvailableStock { get; set; }

    /// <summary>
    /// QC verification and disabling QC for split documents are separate bools. The second can be
    /// set even when verification is off.
    /// </summary>
    [Description("Enable Pick Order QC Verification")]
    public bool EnablePickOrderQCVerification { get; set; }

    [Description("Disable QC Flow For Split Documents")]
    public bool DisableQcFlowForSplitDocuments { get; set; }

    [Description("Enable Enhanced Pick List Status View")]
    public bool EnableEnhancedPickListStatusView { get; set; }

    [Description("Enable Pick Order Category Sort")]
    public bool EnablePickOrderCategorySort { get; set; }

    /// <summary>
    /// The item receipt settings from here on follow the same pattern: independent bools defaulting
    /// to false, plus the enums below.
    /// </summary>
    [Description("Auto Fill Item Receipt Qty")]
    public bool AutoFillItemReceiptQty { get; set; }

    [Description("Item Receipt. Enable Cases")]
    public bool EnableCasesForItemReceipt { get; set; }

    [Description("Item Receipt. Enable Freight Panel")]
    public bool EnableItemReceiptFreightPanel { get; set; }

    [Description("Item Receipt. Show message to link opened Transfer Requests")]
    public bool ShowMessageToLinkOpenedTransferRequestOnItemReceipt { get; set; }

    [Description("Item Receipt. Support Serialized Lot #")]
    public bool ItemReceiptSupportSerializedUniqueId { get; set; }

    [Description("Show \"Do you want to update the pricing for just-received items?\" pop-up")]
    public bool ItemReceiptAskUpdatePricing { get; set; }

    [Description("Autoopen shipping scheduled after Receiving")]
    public bool ItemReceiptOpenShippingScheduledAfterReceiving { get; set; }

    [Description("Insert Header line on Item Receipt")]
    public bool InsertHeaderLineOnItemReceipt { get; set; }

    [Description("Do not recalculate IRC Qty after Units per Case/Cases #/Pallet  updation")]
    public bool ItemReceiptDoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

    [Description("Allow edit Qty for Packaged item in Manage Lot popup")]
    public bool AllowEditQtyForPackagedItemInManageLotPopup { get; set; }

    [Description("Print Two Item Receipts")]
    public bool PrintTwoItemReceipts { get; set; }

    [Description("Hide Vendor Name from Item Receipt PDF")]
    public bool HideVendorNameFromItemReceiptPdf { get; set; }

    [Description("Show Actions Manager on Item Receipt increase")]
    public bool ShowActionsManagerOnItemReceiptIncrease { get; set; }

    /// <summary>
    /// A new instance holds the zero value of ItemReceiptPartialReceiveActionSettingsType.
    /// </summary>
    [Description("Partial IR Action")]
    public ItemReceiptPartialReceiveActionSettingsType PartialItemReceiptReceiveAction { get; set; }

    [Description("Increase linked SO Qty by default after increasing non-inventory item on PO/IRC")]
    public bool IncreaseLinkedSaleOrderByIncreaseNonInventoryOnPoOrIRC { get; set; }

    [Description("Show Master Item Filter on Standalone Item Receipt")]
    public bool ShowMasterItemFilterOnStandaloneItemReceipt { get; set; }

    [Description("Disable Tap to Increase Qty on Item Receipt")]
    public bool DisableTapToIncreaseQtyOnItemReceipt { get; set; }

    /// <summary>
    /// A nullable enum, so null means no default size is chosen, distinct from the enum's zero
    /// member.
    /// </summary>
    [Description("Default size for Item Barcode Label on IRC for Mobile")]
    public ItemLabelSize? DefaultSizeForItemBarcodeLabelOnItemReceiptForMobile { get; set; }

    /// <summary>
    /// Shares the ItemReceiptLabelPrintType enum with the ItemReceiptLabelPrintType property but is
    /// stored separately, so the mobile default and the general setting can differ.
    /// </summary>
    [Description("Default Case Label type for IRC on Mobile")]
    public ItemReceiptLabelPrintType DefaultCaseLabelTypeForItemReceiptOnMobile { get; set; }
}
