using System.ComponentModel;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Providers.Smtp;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.Models.Shared.Settings
{
    public partial class CompanySettingsDto : BaseDto, ISmtpSettingsModel, IBillingAddress, ICustomerBillingAddress, ISettingsVendorBillingAddress, IShippingAddress, ICustomerShippingAddress, ISettingsVendorShippingAddress
    {
        /// <summary>
        /// Hold by default on SO/POS
        /// </summary>
        [Description("Hold by default on SO/POS")]
        public bool HoldByDefaultOnSo { get; set; }

        /// <summary>
        /// Request name
        /// </summary>
        [Description("Request name")]
        public string RequestName { get; set; }

        /// <summary>
        /// Show Only Ltl On Shipping Schedule
        /// </summary>
        [Description("Show Only Ltl On Shipping Schedule")]
        public bool ShowOnlyLtlOnShippingSchedule { get; set; }
        /// <summary>
        /// Show Only Small Parcel On Shipping Schedule for E-commerce
        /// </summary>
        [Description("Show Only Small Parcel On Shipping Schedule for E-commerce")]
        public bool ShowOnlySmallParcelOnShippingScheduleForEcommerce { get; set; }

        /// <summary>
        /// Awaiting PO - Show received PO's time window enabled
        /// </summary>
        [Description("Awaiting PO - Show received PO's time window enabled")]
        public bool AwaitingPOReceivedTimeWindowEnabled { get; set; }

        /// <summary>
        /// Awaiting PO - How far received PO's to display (hours)
        /// </summary>
        [Description("Awaiting PO - How far received PO's to display (hours)")]
        public int? AwaitingPOReceivedTimeWindowHours { get; set; }

        /// <summary>
        /// Clear Zone, Truck & Driver on Split or Partially Shipped Orders
        /// </summary>
        [Description("Clear Zone, Truck & Driver on Split or Partially Shipped Orders")]
        public bool ClearZoneTruckAndDriverOnSplitOrPartiallyShippedOrders { get; set; }

        /// <summary>
        /// Show Zone Assignment pop-up on Split
        /// </summary>
        [Description("Show Zone Assignment pop-up on Split")]
        public bool ShowZoneAssignmentPopupOnSplit { get; set; }

        /// <summary>
        /// Disallow ship partially
        /// </summary>
        [Description("Disallow ship partially")]
        public bool ShipOrderDisallowShipPartially { get; set; }

        /// <summary>
        /// Picking is required before shipping
        /// </summary>
        [Description("Picking is required before shipping")]
        public bool PickingIsRequiredBeforeShipping { get; set; }

        /// <summary>
        /// Do not ask for Transfer Order receiving
        /// </summary>
        [Description("Do not ask for Transfer Order receiving")]
        public bool DoNotAskForTransferOrderReceiving { get; set; }


        /// <summary>
        /// Hide Received Button on Quote
        /// </summary>
        [Description("Hide Received Button on Quote")]
        public bool HideReceivedButtonOnQuote { get; set; }

        /// <summary>
        /// Quote Request. Carrier is required
        /// </summary>
        [Description("Quote Request. Carrier is required")]
        public bool QuoteRequestCarrierIsRequired { get; set; }

        /// <summary>
        /// Quote Request. SCAC # is required
        /// </summary>
        [Description("Quote Request. SCAC # is required")]
        public bool QuoteRequestSCACNumberIsRequired { get; set; }

        /// <summary>
        /// Quote Request. Pallets is required
        /// </summary>
        [Description("Quote Request. Pallets is required")]
        public bool QuoteRequestPalletsIsRequired { get; set; }

        /// <summary>
        /// Quote Request. Weight is required
        /// </summary>
        [Description("Quote Request. Weight is required")]
        public bool QuoteRequestWeightIsRequired { get; set; }

        /// <summary>
        /// Quote Request. Ship order is required
        /// </summary>
        [Description("Quote Request. Ship order is required")]
        public bool QuoteRequestShipOrderIsRequired { get; set; }

        /// <summary>
        /// Quote Request. Tracking # is required
        /// </summary>
        [Description("Quote Request. Tracking # is required")]
        public bool QuoteRequestTrackingNumberIsRequired { get; set; }

        /// <summary>
        /// Quote Request. Pickup # is required
        /// </summary>
        [Description("Quote Request. Pickup # is required")]
        public bool QuoteRequestPickupNumberIsRequired { get; set; }

        /// <summary>
        /// Quote Request. Ship Date # is required
        /// </summary>
        [Description("Quote Request. Ship Date # is required")]
        public bool QuoteRequestShipDateIsRequired { get; set; }

        /// <summary>
        /// Manage piece per unit on Sale Order
        /// </summary>
        [Description("Manage piece per unit on Sale Order")]
        public bool ManagePiecePerUnitOnSaleOrder { get; set; }

        /// <summary>
        /// Don't prefill Customer Ship to address by default
        /// </summary>
        [Description("Don't prefill Customer Ship to address by default")]
        public bool DoNotPreFillDefaultShippingAddress { get; set; }

        /// <summary>
        /// Show Parent Customers In DropDown
        /// </summary>
        [Description("Show Parent Customers In DropDown")]
        public bool ShowParentCustomersInDropDown { get; set; }

        /// <summary>
        /// View Parent for Selected Customer in DropDown and SO/Invoice PDF
        /// </summary>
        [Description("View Parent for Selected Customer in DropDown and SO/Invoice PDF")]
        public bool ViewParentForSelectedCustomerInDropDown { get; set; }

        /// <summary>
        /// Share between Customers by default for New Contact
        /// </summary>
        [Description("Share between Customers by default for New Contact")]
        public bool ShareBetweenCustomersByDefaultForNewContact { get; set; }

        /// <summary>
        /// View Parent for selected Customer in the Bill To block
        /// </summary>
        [Description("View Parent for selected Customer in the Bill To block")]
        public bool ViewParentForSelectedCustomerInTheBillToBlock { get; set; }

        /// <summary>
        /// Send email with Payment Receipt automatically
        /// </summary>
        [Description("Send email with Payment Receipt automatically")]
        public bool SendEmailWithPaymentReceiptAutomatically { get; set; }

        /// <summary>
        /// Copy Customer Name from Bill To into Ship to
        /// </summary>
        [Description("Copy Customer Name from Bill To into Ship to")]
        public bool CopyCustomerNameFromBillToIntoShipTo { get; set; }

        /// <summary>
        /// Default POS skip Sync
        /// </summary>
        [Description("Default POS skip Sync")]
        public bool DefaultPosSkipSync { get; set; }

        /// <summary>
        /// Default Wholesale skip Sync
        /// </summary>
        [Description("Default Wholesale skip Sync")]
        public bool DefaultWholesaleSkipSync { get; set; }

        /// <summary>
        /// Customer Is Variable Tax by default
        /// </summary>
        [Description("Customer Is Variable Tax by default")]
        public bool CustomerIsVariableTaxByDefault { get; set; }

        /// <summary>
        /// Show Aging based on the
        /// </summary>
        [Description("Show Aging based on the")]
        public CompanySettingCustomerStatementAgingType ShowAgingBasedOnThe { get; set; }

        /// <summary>
        /// Show Customer PO# on Statement Document
        /// </summary>
        [Description("Show Customer PO# on Statement Document")]
        public bool ShowCustomerPONumberOnStatementDocument { get; set; }

        /// <summary>
        /// Show Ship Date on Statement Document
        /// </summary>
        [Description("Show Ship Date on Statement Document")]
        public bool ShowShipDateOnStatementDocument { get; set; }

        /// <summary>
        /// Group Parent with Child Statements on Statement Document
        /// </summary>
        [Description("Group Parent with Child Statements on Statement Document")]
        public bool GroupParentWithChildStatementsOnStatementDocument { get; set; }

        /// <summary>
        /// Show Applied Documents on Statement
        /// </summary>
        [Description("Show Applied Documents on Statement")]
        public bool ShowAppliedDocumentsOnStatement { get; set; }

        /// <summary>
        /// Display Ship To Address on the POS
        /// </summary>
        [Description("Display Ship To Address on the POS")]
        public bool ShowShipToInsteadOfBillToOnPos { get; set; }

        /// <summary>
        /// Show Print Receipt on POS
        /// </summary>
        [Description("Show Print Receipt on POS")]
        public bool POSShowPrintReceipt { get; set; }

        /// <summary>
        /// Show Print Receipt PDF on POS
        /// </summary>
        [Description("Show Print Receipt PDF on POS")]
        public bool POSShowPrintReceiptPDF { get; set; }

        /// <summary>
        /// Show Print Gift Receipt on POS
        /// </summary>
        [Description("Show Print Gift Receipt on POS")]
        public bool POSShowPrintGiftReceipt { get; set; }

        /// <summary>
        /// Show Print Pick List on POS
        /// </summary>
        [Description("Show Print Pick List on POS")]
        public bool POSShowPrintPickList { get; set; }

        /// <summary>
        /// Show Print Packing Slip on POS
        /// </summary>
        [Description("Show Print Packing Slip on POS")]
        public bool POSShowPrintPackingSlip { get; set; }

        /// <summary>
        /// Show Print Invoice on POS
        /// </summary>
        [Description("Show Print Invoice on POS")]
        public bool POSShowPrintInvoice { get; set; }

        /// <summary>
        /// POS. View Action Status
        /// </summary>
        [Description("POS. View Action Status")]
        public bool POSViewActionStatus { get; set; }

        /// <summary>
        /// Barcode Lookup. Use Title
        /// </summary>
        [Description("Barcode Lookup. Use Title")]
        public bool BarcodeLookupUseTitle { get; set; }

        /// <summary>
        /// Barcode Lookup. Use Description
        /// </summary>
        [Description("Barcode Lookup. Use Description")]
        public bool BarcodeLookupUseDescription { get; set; }

        /// <summary>
        /// Barcode Lookup. Use Image
        /// </summary>
        [Description("Barcode Lookup. Use Image")]
        public bool BarcodeLookupUseImage { get; set; }

        /// <summary>
        /// Ask about auto save before Email and print Sales Order
        /// </summary>
        [Description("Ask about auto save before Email and print Sales Order")]
        public bool AskAboutAutoSaveBeforeEmailAndPrintSalesOrder { get; set; }

        /// <summary>
        /// Ask about change address on PO vendor change
        /// </summary>
        [Description("Ask about change address on PO vendor change")]
        public bool POAskAboutChangeAddressOnPOVendorChange { get; set; }

        /// <summary>
        /// Always take the description from Item on PO & PO Request
        /// </summary>
        [Description("Always take the description from Item on PO & PO Request")]
        public bool AlwaysTakeTheDescriptionFromItemOnPoAdnPoRequest { get; set; }

        /// <summary>
        /// Show “Do you want to update vendor list cost?” pop-up
        /// </summary>
        [Description("Show “Do you want to update vendor list cost?” pop-up")]
        public bool ShowUpdateVendorListCostPopupOnPurchaseOrder { get; set; }

        /// <summary>
        /// Show “Do you want to use vendor pricing?” pop-up
        /// </summary>
        [Description("Show “Do you want to use vendor pricing?” pop-up")]
        public bool ShowUseVendorPricingPopup { get; set; }

        /// <summary>
        /// Insert Header line on Purchase Order
        /// </summary>
        [Description("Insert Header line on Purchase Order")]
        public bool InsertHeaderLineOnPurchaseOrder { get; set; }

        /// <summary>
        /// Open PO Request panel for Freight vendor on processing order
        /// </summary>
        [Description("Open PO Request panel for Freight vendor on processing order")]
        public bool POOpenPORequestPanelForFreightVendorOnProcessing { get; set; }

        /// <summary>
        /// Insert Header line on Sale Order
        /// </summary>
        [Description("Insert Header line on Sale Order")]
        public bool InsertHeaderLineOnSaleOrder { get; set; }

        /// <summary>
        /// Restrict enter not Round up “Split shipping Qty”
        /// </summary>
        [Description("Restrict enter not Round up “Split shipping Qty”")]
        public bool RestrictEnterNotRoundUpSplitShippingQty { get; set; }

        /// <summary>
        /// Use Sales Order Split Hierarchy
        /// </summary>
        [Description("Use Sales Order Split Hierarchy")]
        public bool UseSalesOrderSplitHierarchy { get; set; }

        /// <summary>
        /// Allow edit SO if Documents print on the Shipping Schedule
        /// </summary>
        [Description("Allow edit SO if Documents print on the Shipping Schedule")]
        public bool AllowEditSoIfDocumentsPrintOnTheShippingSchedule { get; set; }

        /// <summary>
        /// Allow edit SO/SHO if Documents print on the Routes List
        /// </summary>
        [Description("Allow edit SO/SHO if Documents print on the Routes List")]
        public bool AllowEditSoIfDocumentsPrintOnRoutes { get; set; }

        /// <summary>
        /// Freight Item is required on each POS
        /// </summary>
        [Description("Freight Item is required on each POS")]
        public bool FreightIsRequiredOnPOS { get; set; }

        /// <summary>
        /// Empty Item Qty by default on PO
        /// </summary>
        [Description("Empty Item Qty by default on PO")]
        public bool EmptyItemQtyByDefaultOnPO { get; set; }

        /// <summary>
        /// Ask about auto save before Email and print Purchase Order
        /// </summary>
        [Description("Ask about auto save before Email and print Purchase Order")]
        public bool AskAboutAutoSaveBeforeEmailAndPrintPurchaseOrder { get; set; }

        /// <summary>
        /// Custom Scanning Barcode Prefix
        /// </summary>
        [Description("Custom Scanning Barcode Prefix")]
        public string CustomScanningBarcodePrefix { get; set; }

        /// <summary>
        /// Ignore default User Store
        /// </summary>
        [Description("Ignore \uFEFFdefault User Store")]
        public bool IgnoreDefaultUserStore { get; set; }

        /// <summary>
        /// Show Description and Tag on Rate/Qty popup
        /// </summary>
        [Description("Show Description and Tag on Rate/Qty popup")]
        public bool ShowTagAndDescriptionOnSaleOrderQtyRatePopup { get; set; }

        /// <summary>
        /// Make Notes not To All by Default on POS
        /// </summary>
        [Description("Make Notes not To All by Default on POS")]
        public bool MakeNotesNotToAllByDefaultOnPos { get; set; }

        /// <summary>
        /// Show Tax item only from Store on POS
        /// </summary>
        [Description("Show Tax item only from Store on POS")]
        public bool ShowTaxItemOnlyFromStoreOnPos { get; set; }

        /// <summary>
        /// Suggest payment refund on SO Void and Delete
        /// </summary>
        [Description("Suggest payment refund on SO Void and Delete")]
        public bool SuggestPaymentRefundOnSoVoidDelete { get; set; }

        /// <summary>
        /// Create Vendor Credit after Return
        /// </summary>
        [Description("Create Vendor Credit after Return")]
        public bool CreateVendorCreditAfterReturn { get; set; }

        /// <summary>
        /// Overwrite Sales Rep pop-up before Save
        /// </summary>
        [Description("Overwrite Sales Rep pop-up before Save")]
        public bool OverwriteSalesRepPopupBeforeSave { get; set; }

        /// <summary>
        /// Support Windows Virtual Keyboard on POS Kiosk
        /// </summary>
        [Description("Support Windows Virtual Keyboard on POS Kiosk")]
        public bool SupportWindowsVirtualKeyboardOnPosKiosk { get; set; }

        /// <summary>
        /// Ship date equal to Order date for POS orders
        /// </summary>
        [Description("Ship date equal to Order date for POS orders")]
        public bool POSShipDateEqualOrderDate { get; set; }

        /// <summary>
        /// Hide "Check other stores" checkbox on POS
        /// </summary>
        [Description("Hide \"Check other stores\" checkbox on POS")]
        public bool HideCheckOtherStoresCheckBoxOnPos { get; set; }

        /// <summary>
        /// Automatically save Custom Price
        /// </summary>
        [Description("Automatically save Custom Price")]
        public bool AutomaticallySaveCustomPrice { get; set; }

        /// <summary>
        /// Generate Invoice Date based on SO date for FBA listing
        /// </summary>
        [Description("Generate Invoice Date based on SO date for FBA listing")]
        public bool GenerateInvoiceDateBasedOnSODateForFBAListing { get; set; }

        /// <summary>
        /// Support Negative Inventory
        /// </summary>
        [Description("Support Negative Inventory")]
        public bool SupportNegativeInventory { get; set; }

        /// <summary>
        /// Include Proforma Invoice in Customer Balance
        /// </summary>
        [Description("Include Proforma Invoice in Customer Balance")]
        public bool IncludeProformaInvoicesInCustomerBalance { get; set; }

        /// <summary>
        /// Include In Review Invoice in Customer Balance
        /// </summary>
        [Description("Include In Review Invoice in Customer Balance")]
        public bool IncludeInReviewInvoicesInCustomerBalance { get; set; }

        /// <summary>
        /// Save Credit Card by default on the Charge Payment form
        /// </summary>
        [Description("Save Credit Card by default on the Charge Payment form")]
        public bool SaveCreditCardByDefaultOnChargePaymentForm { get; set; }

        /// <summary>
        /// Exclude SO Draft on Payments form
        /// </summary>
        [Description("Exclude SO Draft on Payments form")]
        public bool ExcludeDraftSaleOrderOnPaymentsForm { get; set; }

        /// <summary>
        /// Customer Payment Link Exp Hours
        /// </summary>
        [Description("Customer Payment Link Exp Hours")]
        public int? CustomerPaymentLinkExpHours { get; set; }

        /// <summary>
        /// Customer Payment Link Exp Minutes
        /// </summary>
        [Description("Customer Payment Link Exp Minutes")]
        public int? CustomerPaymentLinkExpMinutes { get; set; }

        /// <summary>
        /// Payment Term is required on Mobile
        /// </summary>
        [Description("Payment Term is required on Mobile")]
        public bool CustomerPaymentTermRequiredOnMobile { get; set; }

        /// <summary>
        /// Sales Representative  is required on Mobile
        /// </summary>
        [Description("Sales Representative  is required on Mobile")]

        public bool CustomerSalesRepRequiredOnMobile { get; set; }
        /// <summary>
        /// Email  is required on Mobile
        /// </summary>
        [Description("Email  is required on Mobile")]
        public bool CustomerEmailRequiredOnMobile { get; set; }


        /// <summary>
        /// Phone  is required on Mobile
        /// </summary>
        [Description("Phone  is required on Mobile")]
        public bool CustomerPhoneRequiredOnMobile { get; set; }


        /// <summary>
        /// Sub-Customer Of  is required on Mobile
        /// </summary>
        [Description("Sub-Customer Of  is required on Mobile")]
        public bool SubCustomerRequiredOnMobile { get; set; }

        /// <summary>
        /// Request email order after save on mobile
        /// </summary>
        [Description("Request email order after save on mobile")]
        public bool RequestEmailOrderAfterSaveOnMobile { get; set; }

        /// <summary>
        /// Customer PO is required on Mobile
        /// </summary>
        [Description("Customer PO is required on Mobile")]
        public bool CustomerPoRequiredOnSaleOrderMobile { get; set; }

        /// <summary>
        /// Ship To is required on Mobile
        /// </summary>
        [Description("Ship To is required on Mobile")]
        public bool ShipToRequiredOnSaleOrderMobile { get; set; }

        /// <summary>
        /// Carrier is required on Mobile
        /// </summary>
        [Description("Carrier is required on Mobile")]
        public bool CarrierRequiredOnSaleOrderMobile { get; set; }

        /// <summary>
        /// Sales Representative is required on Mobile
        /// </summary>
        [Description("Sales Representative is required on Mobile")]
        public bool SalesRepresentativeRequiredOnSaleOrderMobile { get; set; }

        /// <summary>
        /// Payment Terms is required on Mobile
        /// </summary>
        [Description("Payment Terms is required on Mobile")]
        public bool PaymentTermsIsRequiredOnMobile { get; set; }

        /// <summary>
        /// Assigned To is required on Mobile
        /// </summary>
        [Description("Assigned To is required on Mobile")]
        public bool AssignedToRequiredOnSaleOrderMobile { get; set; }

        /// <summary>
        /// Ship Date is equal to Order Date
        /// </summary>
        [Description("Ship Date is equal to Order Date")]
        public bool ShipDateIsEqualToOrderDateOnSaleOrderMobile { get; set; }

        /// <summary>
        /// Ship Date is equal to Order next date
        /// </summary>
        [Description("Ship Date is equal to Order next date")]
        public bool ShipDateIsEqualToOrderNextDateOnSaleOrderMobile { get; set; }

        /// <summary>
        /// Auto Open Popular Items On Mobile
        /// </summary>
        [Description("Auto Open Popular Items On Mobile")]
        public bool AutoOpenPopularItemsOnMobile { get; set; }

        /// <summary>
        /// Display Last 3 Dates in Popular Items
        /// </summary>
        [Description("Display Last 3 Dates in Popular Items")]
        public bool DisplayLastThreeDatesInPopularItems { get; set; }

        /// <summary>
        /// Sale Order Default Save Option On Mobile
        /// </summary>
        [Description("Sale Order Default Save Option On Mobile")]
        public int[] SaleOrderDefaultSaveOptionsOnMobile { get; set; }


        /// <summary>
        /// Allow edit Order with routes on Mobile
        /// </summary>
        [Description("Allow edit Order with routes on Mobile")]
        public bool AllowEditSaleOrderWithRoutesOnMobile { get; set; }

        /// <summary>
        /// Restrict Processing to not Ready-to-Ship Items
        /// </summary>
        [Description("Restrict Processing to not Ready-to-Ship Items")]
        public bool RestrictProcessingToNotReadyToShipItemsOnMobile { get; set; }


        /// <summary>
        /// Require Signature During Order Processing
        /// </summary>
        [Description("Require Signature During Order Processing")]
        public bool RequireSignatureDuringOrderProcessing { get; set; }

        /// <summary>
        /// Support Partial Allocation on Mobile
        /// </summary>
        [Description("Support Partial Allocation on Mobile")]
        public bool SupportPartialAllocationOnMobile { get; set; }

        /// <summary>
        /// Partial Allocation Type on Mobile
        /// </summary>
        [Description("Partial Allocation Type on Mobile")]
        public MobileSaleOrderPartialAllocationType MobileSaleOrderPartialAllocationType { get; set; }

        /// <summary>
        /// "Create automatically SO for Dropship PO
        /// </summary>
        [Description("\"Create automatically SO for Dropship PO")]
        public bool AutoCreateSoForDropshipPo { get; set; }

        /// <summary>
        /// Create automatically new SO for PO
        /// </summary>
        [Description("Create automatically new SO for PO")]
        public bool AutoCreaterSoForPo { get; set; }

        /// <summary>
        /// Use PO# in system to system vs Customer PO #
        /// </summary>
        [Description("Use PO# in system to system vs Customer PO #")]
        public bool UsePoNumberInSystemToSystem { get; set; }

        /// <summary>
        /// Do not process Sales Order automatically
        /// </summary>
        [Description("Do not process Sales Order automatically")]
        public bool DoNotProcessSaleOrderAutomaticallySystemToSystem { get; set; }

        /// <summary>
        /// Support partial ship
        /// </summary>
        [Description("Support partial ship")]
        public bool SupportPartialShipSystemToSystem { get; set; }

        /// <summary>
        /// Create automatically new PO for SO
        /// </summary>
        [Description("Create automatically new PO for SO")]
        public bool AutoCreatePoForSo { get; set; }

        /// <summary>
        /// Sync Items
        /// </summary>
        [Description("Sync Items")]
        public bool SyncItemsBetweenSystems { get; set; }

        /// <summary>
        /// Allow child to be synced without Parent item
        /// </summary>
        [Description("Allow child to be synced without Parent item")]
        public bool AllowChildToBeSyncedWithoutParentItem { get; set; }

        /// <summary>
        /// Sync Dimensions
        /// </summary>
        [Description("Sync Dimensions")]
        public bool SyncItemDimensionsBetweenSystems { get; set; }

        /// <summary>
        /// Do not sync Items from other SQUIDs
        /// </summary>
        [Description("Do not sync Items from other SQUIDs")]
        public bool DoNotSyncItemsFromOtherSystems { get; set; }

        /// <summary>
        /// Skip Item Prices
        /// </summary>
        [Description("Skip Item Prices")]
        public bool SkipPricesOnSyncItemsBetweenSystems { get; set; }

        /// <summary>
        /// Do not send Price Level A over multi structure
        /// </summary>
        [Description("Do not send Price Level A over multi structure")]
        public bool SkipSyncPriceLevelA { get; set; }


        /// <summary>
        /// Do not send Price Level B over multi structure
        /// </summary>
        [Description("Do not send Price Level B over multi structure")]
        public bool SkipSyncPriceLevelB { get; set; }


        /// <summary>
        /// Do not send Price Level C over multi structure
        /// </summary>
        [Description("Do not send Price Level C over multi structure")]
        public bool SkipSyncPriceLevelC { get; set; }

        /// <summary>
        /// By Default Ship All Pallets from SHO
        /// </summary>
        [Description("By Default Ship All Pallets from SHO")]
        public bool ByDefaultShipAllPalletsFromShipOrder { get; set; }

        /// <summary>
        /// By default Pick & Generate Label after assigning pallets
        /// </summary>
        [Description("By default Pick & Generate Label after assigning pallets")]
        public bool ByDefaultPickAndGenerateLabelAfterAssigningPallets { get; set; }

        /// <summary>
        /// Item Store Info panel. View Customer
        /// </summary>
        [Description("Item Store Info panel. View Customer")]
        public bool ShowCustomerInItemStoreInfoOnPurchaseOrder { get; set; }

        /// <summary>
        /// Filter Bulk Purchasing till today by default
        /// </summary>
        [Description("Filter Bulk Purchasing till today by default")]
        public bool BulkPurchasingDateFilterTillToday { get; set; }

        /// <summary>
        /// Filter Bulk Purchasing till Tomorrow by default
        /// </summary>
        [Description("Filter Bulk Purchasing till Tomorrow by default")]
        public bool BulkPurchasingDateFilterTillTomorrow { get; set; }

        /// <summary>
        /// Filter Bulk Purchasing till yesterday by default
        /// </summary>
        [Description("Filter Bulk Purchasing till yesterday by default")]
        public bool BulkPurchasingDateFilterTillYesterday { get; set; }

        /// <summary>
        /// Filter Bulk Purchasing. Time of end day
        /// </summary>
        [TimespanOfSeconds]
        [Description("Filter Bulk Purchasing. Time of end day")]
        public double? BulkPurchasingDateFilterTimeOfEndDay { get; set; }

        /// <summary>
        /// Never update SO # on customer change
        /// </summary>
        [Description("Never update SO # on customer change")]
        public bool NeverUpdateSoNumberOnCustomerChange { get; set; }

        /// <summary>
        /// an't edit SO with linked Pick Order
        /// </summary>
        [Description("an't edit SO with linked Pick Order")]
        public bool CantEditSoWithLinkedPickOrder { get; set; }


        /// <summary>
        /// Enable Contract Locked Orders
        /// </summary>
        [Description("Enable Contract Locked Orders")]
        public bool EnableContractLockedOrders { get; set; }

        /// <summary>
        /// Can add new item to SO if Pick order is Picked
        /// </summary>
        [Description("Can add new item to SO if Pick order is Picked")]
        public bool CanAddNewItemToSaleOrderIfPickOrderIsPicked { get; set; }

        /// <summary>
        /// Do not close Sale Order on Save & Process
        /// </summary>
        [Description("Do not close Sale Order on Save & Process")]
        public bool DoNotCloseSaleOrderOnSaveAndProcess { get; set; }

        /// <summary>
        /// Allow decrease PO Item from SO without vendor confirmation
        /// </summary>
        [Description("Allow decrease PO Item from SO without vendor confirmation")]
        public bool AllowDecreasePurchaseOrderFromSaleOrderWithoutConfirmation { get; set; }

        /// <summary>
        /// Allow deleting PO item qty after void/delete/decrease SO item (order)
        /// </summary>
        [Description("Allow deleting PO item qty after void/delete/decrease SO item (order)")]
        public bool AllowDecreasePurchaseOrderFromSaleOrder { get; set; }


        /// <summary>
        /// Use Cases
        /// </summary>
        [Description("Use Cases")]
        public bool ItemUseCasesOnMobile { get; set; }

        /// <summary>
        /// Order Date the same as Payment Date for Draft/ On Hold Orders on POS
        /// </summary>
        [Description("Order Date the same as Payment Date for Draft/ On Hold Orders on POS")]
        public bool OrderDateSameAsPaymentDatePos { get; set; }

        /// <summary>
        /// Current Time Zone Title
        /// </summary>
        [Description("Current Time Zone Title")]
        public string CurrentTimeZoneTitle { get; set; }

        /// <summary>
        /// Current Time Zone Offset
        /// </summary>
        [Description("Current Time Zone Offset")]
        public int? CurrentTimeZoneOffset { get; set; }

        /// <summary>
        /// Current Time Zone Id
        /// </summary>
        [Description("Current Time Zone Id")]
        public string CurrentTimeZoneId { get; set; }

        /// <summary>
        /// Each setting pairs a bool with a Description label from System.ComponentModel. The label
        /// text is what readers of the attribute see, so changing it changes the displayed text,
        /// not the stored value.
        /// </summary>
        [Description("Ship Order. Show message to link opened Transfer Requests")]
        public bool ShowMessageToLinkOpenedTransferRequestOnShipOrder { get; set; }

        /// <summary>
        /// The property name says Estimate while the label says Requested. Search by the name when
        /// tracing usage, because the label text may differ from what the code calls it.
        /// </summary>
        [Description("Schedule SHO after filling Requested Shipping Date & Time on SO")]
        public bool ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo { get; set; }

        /// <summary>
        /// The POS counterpart of 859. It follows the same naming difference between the property
        /// and its label.
        /// </summary>
        [Description("Schedule SHO after filling Requested shipping date & Time on POS")]
        public bool ScheduleShoAfterFillingEstimateShippingDateAndTimeOnPOS { get; set; }

        /// <summary>
        /// A bool, so it defaults to false when absent from the input. The prefill is off unless
        /// explicitly set.
        /// </summary>
        [Description("Prefill Requested Ship Date based on the SO date")]
        public bool ShipOrderPrefillRequestedShipDateBasedOnSODate { get; set; }

        /// <summary>
        /// Turns carrier-based splitting on or off. The mode it uses is held separately at 871.
        /// </summary>
        [Description("Enable Carrier-Based Order Splitting")]
        public bool EnableCarrierBasedOrderSplitting { get; set; }

        /// <summary>
        /// Stored as an enum beside the switch at 868. When it is not set it takes the enum's zero
        /// member. With no converter attribute, Newtonsoft.Json writes it as a number, so
        /// renumbering the members of CarrierSplitOutputMode changes the meaning of values already
        /// saved.
        /// </summary>
        [Description("Carrier-Based Order Splitting mode")]
        public CarrierSplitOutputMode CarrierSplitOutputMode { get; set; }

        /// <summary>
        /// Defaults to false, which leaves shipping without a tracking number allowed unless turned
        /// on.
        /// </summary>
        [Description("Cannot Ship order without Tracking #")]
        public bool ShipOrderCannotShipWithoutTrackingNumber { get; set; }

        [Description("Allow to Print Blind Shipping Label for Cases")]
        public bool AllowToPrintBlindShippingLabelForCases { get; set; }

        /// <summary>
        /// Label text is kept as written, including its spacing. Code that matches on the label
        /// must use it exactly.
        /// </summary>
        [Description("Do not update Ship Qty after receiving linked PO ")]
        public bool DoNotUpdateShipQtyAfterReceivingLinkedPO { get; set; }

        [Description("Use Marker Dimension for Assembly Items by default")]
        public bool UseMarkerDimensionForAssemblyItemsByDefault { get; set; }

        [Description("Display Assembly Item Tab")]
        public bool DisplayAssemblyItemTab { get; set; }

        [Description("Display Extended Items Tabs List")]
        public bool DisplayExtendedItemsTabsList { get; set; }

        /// <summary>
        /// Free-form string with no format enforced here. It may be null or empty, so callers check
        /// before opening it.
        /// </summary>
        [Description("Support Ticket Link")]
        public string SupportTicketLink { get; set; }

        /// <summary>
        /// Same rules as 892: any string, null allowed.
        /// </summary>
        [Description("Remote Connect Link")]
        public string RemoteConnectLink { get; set; }

        /// <summary>
        /// Holds an id rather than the image itself. Null means no logo is set, which is distinct
        /// from any id value.
        /// </summary>
        [Description("Company Logo")]
        public long? CompanyLogoId { get; set; }

        /// <summary>
        /// Defaults to false when missing from the input, like every bool in this class.
        /// </summary>
        [Description("Copy package rules to all Transfer, Purchase, Selling")]
        public bool CopyPackageRuleToAllTransferPurchaseSelling { get; set; }

        [Description("Automatically link rule after saving order")]
        public bool ItemAutomaticallyLinkRuleAfterSavingOrder { get; set; }


        /// <summary>
        /// Defaults to false, so the support chat stays visible unless this is set.
        /// </summary>
        [Description("Hide Support Chat")]
        public bool HideSupportChat { get; set; }

        /// <summary>
        /// Only a switch. No status data is held in this class.
        /// </summary>
        [Description("Track QuickBooks status")]
        public bool TrackQuickBooksStatus { get; set; }

        [Description("Enable Fast Pos Save")]
        public bool EnableFastPosSave { get; set; }

        [Description("Display Order Note pop-up after shipping on POS")]
        public bool DisplayOrderNotePopupAfterShippingOnPOS { get; set; }

        [Description("Open Discount Campaign Pop Up Automatically")]
        public bool OpenDiscountCampaignPopUpAutomatically { get; set; }

        [Description("Display Brand on POS Search and Scan")]
        public bool DisplayBrandOnPosSearchAndScan { get; set; }
        /// <summary>
        /// Parent switch for the two defaults at 927 and 929. Those two are independent bools, and
        /// nothing here stops both from being true.
        /// </summary>
        [Description("Show Special Orders")]
        public bool ShowSpecialOrdersOnPos { get; set; }
        /// <summary>
        /// Independent of 929. Both, either or neither may be set.
        /// </summary>
        [Description("Show Not Ready to Ship Special Orders by default")]
        public bool ShowNotShippedSpecialOrdersOnPosByDefault { get; set; }
        /// <summary>
        /// See 927.
        /// </summary>
        [Description("Show Ready Special Orders by default")]
        public bool ShowReadySpecialOrdersOnPosByDefault { get; set; }
        /// <summary>
        /// Nullable, so null (not set) and 0 (zero labels) are different states. Readers must
        /// decide what null means before using the number.
        /// </summary>
        [Description("Default Pallet Label qty for Pallets")]
        public int? DefaultPalletLabelQtyForPallets { get; set; }
        /// <summary>
        /// Same null-versus-zero rule as the pallet label count at 931.
        /// </summary>
        [Description("Default Carton Label qty for Pallets")]
        public int? DefaultCartonLabelQtyForPallets { get; set; }
        /// <summary>
        /// Paired with the box prefix switch at 939. The two are set separately.
        /// </summary>
        [Description("Show Pallet Prefix from Store")]
        public bool ShowPalletPrefixFromStore { get; set; }

        /// <summary>
        /// This property has no Description attribute, unlike its neighbours. Code that builds
        /// labels from DescriptionAttribute gets no text here. It is an enum, so the zero-member
        /// and numeric-serialization rules at 871 apply.
        /// </summary>
        public OutboundHandlingUnitType OutboundHandlingUnitType { get; set; }
        /// <summary>
        /// Independent of 935.
        /// </summary>
        [Description("Show Box Prefix from Store")]
        public bool ShowBoxPrefixFromStore { get; set; }
        /// <summary>
        /// Each notify flag is a separate bool, and no flag implies another. Enabling one event
        /// does not enable the others in this list.
        /// </summary>
        [Description("Notify when Transfer Request was created")]
        public bool NotifyWhenTransferRequestWasCreated { get; set; }

        /// <summary>
        /// Label text is kept as written. Code that matches on it must use the exact string.
        /// </summary>
        [Description("Notify when Transfer Order was  created")]
        public bool NotifyWhenTransferOrderWasCreated { get; set; }
        [Description("Notify when Transfer Order was  Processed")]
        public bool NotifyWhenTransferOrderWasProcessed { get; set; }
        [Description("Notify when Transfer Order was shipped")]
        public bool NotifyWhenTransferOrderWasShipped { get; set; }
        /// <summary>
        /// Covers Ship Orders, separately from the Transfer Order flags above it.
        /// </summary>
        [Description("Notify when Ship Order was shipped")]
        public bool NotifyWhenShipOrderWasShipped { get; set; }

        /// <summary>
        /// The Auto CC and Auto BCC strings hold address text as entered. Neither format nor count
        /// is checked in this class. Null or empty means no automatic copy is configured for that
        /// document type.
        /// </summary>
        [Description("Auto CC Settings. Sale Order")]
        public string SaleOrderAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Ship Orders.
        /// </summary>
        [Description("Auto CC Settings. Ship Order")]
        public string ShipOrderAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Pick Orders.
        /// </summary>
        [Description("Auto CC Settings. Pick Order")]
        public string PickOrderAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Invoices.
        /// </summary>
        [Description("Auto CC Settings. Invoice")]
        public string InvoiceAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Customer Credits.
        /// </summary>
        [Description("Auto CC Settings. Customer Credit")]
        public string CustomerCreditAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Transfer Orders.
        /// </summary>
        [Description("Auto CC Settings. Transfer Order")]
        public string TransferOrderAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Purchase Orders.
        /// </summary>
        [Description("Auto CC Settings. Purchase Order")]
        public string PurchaseOrderAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Shipment Load Tracking.
        /// </summary>
        [Description("Auto CC Settings. Shipment Load Tracking")]
        public string ShipmentLoadTrackingAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Item Receipts.
        /// </summary>
        [Description("Auto CC Settings. Item Receipt")]
        public string ItemReceiptAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Bills.
        /// </summary>
        [Description("Auto CC Settings. Bill")]
        public string BillAutoCcEmail { get; set; }
        /// <summary>
        /// Same rules as 953, for Vendor Credits. It has no BCC counterpart in this class.
        /// </summary>
        [Description("Auto CC Settings. Vendor Credit")]
        public string VendorCreditAutoCcEmail { get; set; }
        /// <summary>
        /// The BCC list mirrors the CC list above, but it ends at Bill and has no Vendor Credit
        /// entry.
        /// </summary>
        [Description("Auto BCC Settings. Sale Order")]
        public string SaleOrderAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Ship Orders.
        /// </summary>
        [Description("Auto BCC Settings. Ship Order")]
        public string ShipOrderAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Pick Orders.
        /// </summary>
        [Description("Auto BCC Settings. Pick Order")]
        public string PickOrderAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Invoices.
        /// </summary>
        [Description("Auto BCC Settings. Invoice")]
        public string InvoiceAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Customer Credits.
        /// </summary>
        [Description("Auto BCC Settings. Customer Credit")]
        public string CustomerCreditAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Transfer Orders.
        /// </summary>
        [Description("Auto BCC Settings. Transfer Order")]
        public string TransferOrderAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Purchase Orders.
        /// </summary>
        [Description("Auto BCC Settings. Purchase Order")]
        public string PurchaseOrderAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Shipment Load Tracking.
        /// </summary>
        [Description("Auto BCC Settings. Shipment Load Tracking")]
        public string ShipmentLoadTrackingAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Item Receipts.
        /// </summary>
        [Description("Auto BCC Settings. Item Receipt")]
        public string ItemReceiptAutoBccEmail { get; set; }
        /// <summary>
        /// Same rules as 975, for Bills.
        /// </summary>
        [Description("Auto BCC Settings. Bill")]
        public string BillAutoBccEmail { get; set; }
    }
}
