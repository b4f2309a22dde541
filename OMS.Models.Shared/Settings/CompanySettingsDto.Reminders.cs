/*
 * Holds a large group of company-wide settings as plain get/set properties in one part of the
 * partial CompanySettingsDto. They cover labels, mobile picking, order quantity recalculation,
 * document tags, route pickup, reminders, project, reminder and lead notifications, point-of-sale
 * options and assorted flags. Most properties carry a Description attribute with their display
 * caption. Several linked records come as a nullable Id paired with a DTO marked
 * DisplayObject("Name"), and nothing here keeps each pair in step. The only computed member,
 * AutoOpenOptions, gathers the class's shipping preset values into one options object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Enums.ProductionLine;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.SaleOrder.Questions;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Providers.Smtp;

namespace OMS.Models.Shared.Settings
{
    public partial class CompanySettingsDto : BaseDto, ISettingsVendorBillingAddress, ISettingsVendorShippingAddress, ISmtpSettingsModel
    {
        /// <summary>
        /// Stored as one free-form string with no validation here, so null, empty and any text are
        /// all possible values.
        /// </summary>
        [Description("Auto BCC Settings. Vendor Credit")]
        public string VendorCreditAutoBccEmail { get; set; }

        /// <summary>
        /// Like every plain bool here without an initializer, this starts as false on a new
        /// instance and stays off until a saved value sets it.
        /// </summary>
        [Description("Show default location on item price checker")]
        public bool ShowDefaultLocationOnItemPriceChecker { get; set; }

        [Description("View Available in stock on Check price")]
        public bool ViewAvailableInStockOnCheckPrice { get; set; }

        /// <summary>
        /// The check stock and barcode labels share the ItemLabelSize enum, while the group and
        /// item receipt case labels each use their own enum. A new instance holds each enum's
        /// default value.
        /// </summary>
        [Description("Default Item Check Stock label Size on App")]
        public ItemLabelSize DefaultItemCheckStockLabelSizeOnApp { get; set; }

        [Description("Default Barcode Label")]
        public ItemLabelSize DefaultBarcodeLabelSize { get; set; }

        /// <summary>
        /// A bool rather than an enum, so only a yes/no choice can be stored. It is false on a new
        /// instance.
        /// </summary>
        [Description("Default Barcode Label Vertical Alignment")]
        public bool DefaultBarcodeLabelVerticalAlignment { get; set; }

        [Description("Default Item Group label Size on App")]
        public CaseLabelSize DefaultItemGroupLabelSizeOnApp { get; set; }

        [Description("Default Item Receipt Case Label Size on App")]
        public ItemReceiptCaseLabelSize DefaultItemReceiptCaseLabelSizeOnApp { get; set; }

        /// <summary>
        /// Null or empty when unset, and nothing here falls back to another name, so readers must
        /// handle that case.
        /// </summary>
        [Description("Item Label Alternate Company Name")]
        public string ItemLabelAlternateCompanyName { get; set; }

        /// <summary>
        /// The Mobile flags and MobileFlowForPickingItem are separate values. Nothing here rules
        /// out combinations, such as auto-pick after verification together with auto-pick of the
        /// full quantity after scanning.
        /// </summary>
        [Description("Auto Pick After Item Verification")]
        public bool MobileAutoPickAfterItemVerification { get; set; }

        [Description("Auto open Item Detail after Start Picking")]
        public bool MobileAutoOpenItemDetailAfterStartPicking { get; set; }

        [Description("Auto Pick full Item Qty after Item Scanning")]
        public bool MobileAutoPickFullItemQtyAfterItemScanning { get; set; }

        [Description("Ask if User Picked less Qty than the Qty to Pick")]
        public bool MobileAskIfUserPickedLessQtyThanTheQtyToPick { get; set; }

        [Description("Mobile Flow for Picking Item")]
        public MobilePickingItemFlow MobileFlowForPickingItem { get; set; }

        [Description("Save order as Draft after Partial Pick / Pick after full Pick QTY")]
        public MobileDefaultPickMode MobileDefaultPickMode { get; set; }

        [Description("Scan every Item piece")]
        public bool ScanEveryItemPieceOnPickOrder { get; set; }

        /// <summary>
        /// Nullable, so null means no buffer time is set. It carries SkipUtcConversion, while
        /// DailyReminderAlertsAt, also a DateTime?, does not, so code that honours that attribute
        /// treats the two differently.
        /// </summary>
        [SkipUtcConversion]
        [Description("Delivery Buffer Time")]
        public DateTime? DeliveryBufferTime { get; set; }

        /// <summary>
        /// Null is distinct from zero, so a reader has to decide what an unset quantity means
        /// rather than assume 0.
        /// </summary>
        [Description("Replenishment Qty")]
        public long? ReplenishmentQty { get; set; }

        [Description("Item Marker Wizard Panel Size")]
        public ItemMarkerWizardPanelSize ItemMarkerWizardPanelSize { get; set; }


        /// <summary>
        /// Id half of the DefaultPalletPackageItem pair. It has no Description, and nothing here
        /// keeps it equal to the id inside DefaultPalletPackageItem.
        /// </summary>
        public long? DefaultPalletPackageItemId { get; set; }

        /// <summary>
        /// Shown by its Name member as DisplayObject states. It may be null even when
        /// DefaultPalletPackageItemId has a value, such as when only the Id was set.
        /// </summary>
        [Description("Default Packaging Item")]
        [DisplayObject("Name")]
        public PackageItemDto DefaultPalletPackageItem { get; set; }

        [Description("Auto Set Walk In Customer on Mobile")]
        public bool AutoSetWalkInCustomerOnMobile { get; set; }

        [Description("Ticket Label Type")]
        public ProductionLineTicketLabelType ProductionLineTicketLabelType { get; set; }

        /// <summary>
        /// This and ShowAwaitingPOYellowFlag are the only bools here initialised to true, so a new
        /// instance has them on unless a saved false overrides them.
        /// </summary>
        [Description("Show MSRP Discount %")]
        public bool ShowMSRPDiscountPercent { get; set; } = true;

        [Description("Awaiting PO - Show yellow flag for items not on any PO")]
        public bool ShowAwaitingPOYellowFlag { get; set; } = true;

        [Description("Support Two-Factor Authentication")]
        public bool SupportTwoFactorAuth { get; set; }

        [Description("View item with parent name")]
        public bool ViewItemWithParentName { get; set; }

        /// <summary>
        /// Separate flags cover items, sales and ship orders, purchase orders and bills. Each one
        /// is independent, so turning one on affects none of the others.
        /// </summary>
        [Description("Do not recalculate Qty after Units per Case/Num of Cases updation")]
        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        [Description(
            "Do not recalculate SO/SHO Qty after Units per Case/Cases #/Pallet  updation")]
        public bool SaleOrderShipOrderDoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        [Description("Automatically Tax Recalculation")]
        public bool AutomaticallyTaxRecalculationOnSaleOrder { get; set; }

        [Description("Extended Header View on Sales Order by default")]
        public bool ExtendedHeaderViewOnSalesOrderByDefault { get; set; }

        [Description("Show existing Sales Order for Customer on SO")]
        public bool ShowExistingSalesOrderForCustomerOnSO { get; set; }

        [Description("Do not recalculate PO Qty  after Units per Case/Cases #/Pallet  updation")]
        public bool PODoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        [Description("Use list cost as the PO price by default")]
        public bool UseListCostAsThePOPriceByDefault { get; set; }

        [Description("Auto-update Selling Price if Item Price is Based on List Cost")]
        public bool AutoUpdateSellingPriceIfItemPriceIsBasedOnListCost { get; set; }

        [Description(
            "Do not recalculate Bill Qty  after Units per Case/Cases #/Pallet  updation")]
        public bool BillDoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        [Description("Show zero Received PO lines on the Bill")]
        public bool BillShowZeroReceivedPOLinesOnTheBill { get; set; }

        /// <summary>
        /// Each document type has its own tag switch. The switches are independent and all start
        /// false.
        /// </summary>
        [Description("Enable Bill Tags")]
        public bool EnableBillTags { get; set; }

        [Description("On merge, Bill Date to be blank")]
        public bool BillClearDateOnMerge { get; set; }

        [Description("Enable Purchase Order Tags")]
        public bool EnablePurchaseOrderTags { get; set; }

        [Description("Enable Sale Order Tags")]
        public bool EnableSaleOrderTags { get; set; }

        [Description("Enable Ship Order Tags")]
        public bool EnableShipOrderTags { get; set; }

        [Description("Enable Invoice Tags")]
        public bool EnableInvoiceTags { get; set; }

        [Description("Enable Customer Credit Tags")]
        public bool EnableCustomerCreditTags { get; set; }

        [Description("Enable Vendor Credit Tags")]
        public bool EnableVendorCreditTags { get; set; }

        [Description("Enable SLT Tags")]
        public bool EnableSltTags { get; set; }

        /// <summary>
        /// Customer credits, purchase orders and vendor credits each have their own route pickup
        /// switch, and none depends on another.
        /// </summary>
        [Description("Enable Customer Credit Route Pickup Workflow")]
        public bool EnableCustomerCreditRoutePickupWorkflow { get; set; }

        [Description("Enable Purchase Order Route Pickup Workflow")]
        public bool EnablePurchaseOrderRoutePickupWorkflow { get; set; }

        [Description("Enable Vendor Credit Route Pickup Workflow")]
        public bool EnableVendorCreditRoutePickupWorkflow { get; set; }

        /// <summary>
        /// Read on its own: nothing here ties it to EnablePurchaseOrderRoutePickupWorkflow or to
        /// the other route pickup flags.
        /// </summary>
        [Description("Create IRC drafts when routes go In Transit")]
        public bool CreateItemReceiptDraftsWhenRouteInTransit { get; set; }

        [Description("Enable Lead Tags")]
        public bool EnableLeadTags { get; set; }

        [Description("Do not ask user to create Inventory Adjustment after item creation/listing mapping")]
        public bool DoNotAskUserToCreateInventoryAdjustmentAfterItemCreationListingMapping { get; set; }

        /// <summary>
        /// Nullable, with no SkipUtcConversion attribute, unlike DeliveryBufferTime. Null means no
        /// alert time is set.
        /// </summary>
        [Description("Project Daily Reminder Alerts At")]
        public DateTime? DailyReminderAlertsAt { get; set; }


        [Description("View Discount as horizontal line")]
        public bool ViewDiscountAsHorizontalLine { get; set; }


        #region App Settings

        [Description("Show “Warehouse” type store in “Store” dropdown")]
        public bool ShowWarehouseTypeStoreInStoreDropdown { get; set; }

        [Description("Show “Sales” type store in “Allocation Store” dropdown")]
        public bool ShowSalesTypeStoreInAllocationStoreDropdown { get; set; }

        [Description("Include Proforma Bills in Vendor Center")]
        public bool IncludeProformaBillsInVendorCenter { get; set; }

        [Description("Include In Review Bills in Vendor Center")]
        public bool IncludeInReviewBillsInVendorCenter { get; set; }

        /// <summary>
        /// Starts at the enum's default value. The message flag below is a separate setting and
        /// does not depend on this one.
        /// </summary>
        [Description("Inventory Adjustment Based-Cost Default Type")]
        public InventoryAdjustmentBasedCostType InventoryAdjustmentBasedCostDefaultType { get; set; }

        [Description("Show Inventory Adjustment Based Cost Message")]
        public bool ShowInventoryAdjustmentBasedCostDefaultTypeMessage { get; set; }

        #endregion

        #region Reminders Settings

        /// <summary>
        /// Starts as an empty list, so it is not null on a new instance, and an empty list means no
        /// working days are chosen. Duplicate days are not prevented here.
        /// </summary>
        [Description("Working Days")]
        public List<OMS.Shared.Common.Enums.CustomDayOfWeek> ReminderWorkingDays { get; set; } = new List<OMS.Shared.Common.Enums.CustomDayOfWeek>();

        /// <summary>
        /// This and the three period values below are nullable doubles marked TimespanOfSeconds,
        /// and null means unset. Nothing here checks that From is earlier than To or that any value
        /// is non-negative.
        /// </summary>
        [Description("Working Hours From")]
        [TimespanOfSeconds]
        public double? RemindersWorkingHoursFrom { get; set; }

        [Description("Working Hours To")]
        [TimespanOfSeconds]
        public double? RemindersWorkingHoursTo { get; set; }

        [Description("Reminder Due period")]
        [TimespanOfSeconds]
        public double? ReminderPeriod { get; set; }

        [Description("Task Due Period")]
        [TimespanOfSeconds]
        public double? TaskDuePeriod { get; set; }

        #endregion

        #region Notification Settings
        /// <summary>
        /// Each notification target (project, reminder, lead) has an on flag plus an Id and a DTO
        /// for each template. Flags and templates are set separately, so a flag can be on while no
        /// template is chosen.
        /// </summary>
        [Description("Project notification settings: Notify User by Email")]
        public bool ProjectNotifyUserByEmail { get; set; }
        public long? ProjectEmailTemplateId { get; set; }

        [Description("Project notification settings: Send Email")]
        [DisplayObject("Name")]
        public EmailTemplateDto ProjectEmailTemplate { get; set; }

        [Description("Project notification settings: Notify User by SMS")]
        public bool ProjectNotifyUserBySms { get; set; }

        /// <summary>
        /// Sits among the project notification fields, but it is a free-form string that is not
        /// tied to any template.
        /// </summary>
        [Description("Environment Identifier")]
        public string EnvironmentIdentifier { get; set; }
        public long? ProjectSmsTemplateId { get; set; }
        /// <summary>
        /// SMS templates are also typed as EmailTemplateDto, so the same template type serves both
        /// the email and SMS channels.
        /// </summary>
        [Description("Project notification settings: Send Sms")]
        [DisplayObject("Name")]
        public EmailTemplateDto ProjectSmsTemplate { get; set; }

        [Description("Reminder notification settings: Notify User by Email")]
        public bool ReminderNotifyUserByEmail { get; set; }

        public long? ReminderEmailTemplateId { get; set; }
        [Description("Reminder notification settings: Send Email")]
        [DisplayObject("Name")]
        public EmailTemplateDto ReminderEmailTemplate { get; set; }

        [Description("Reminder notification settings: Notify User by SMS")]
        public bool ReminderNotifyUserBySms { get; set; }

        public long? ReminderSmsTemplateId { get; set; }

        [Description("Reminder notification settings: Send SMS")]
        [DisplayObject("Name")]
        public EmailTemplateDto ReminderSmsTemplate { get; set; }

        [Description("Notify by email Sales Rep if lead was assigned")]
        public bool LeadNotifyEmailIfSalesRepAssigned { get; set; }

        /// <summary>
        /// Placed in the notification region, but it concerns the stock figures shown on item
        /// search rather than notifications.
        /// </summary>
        [Description("Exclude Not Reserved Qty from In Stock on items search")]
        public bool DeductNotReservedQtyFromInStockOnItemsSearch { get; set; }

        /// <summary>
        /// Id half of the LeadAssignedEmailTemplate pair. It must be kept in step with the DTO
        /// below by whoever sets either one.
        /// </summary>
        public long? LeadAssignedEmailTemplateId { get; set; }
        [Description("Notify Sales Rep if lead was assigned: Send Email")]
        [DisplayObject("Name")]
        public EmailTemplateDto LeadAssignedEmailTemplate { get; set; }

        public long? LeadAssignedSmsTemplateId { get; set; }

        [Description("Notify by SMS Sales Rep if lead was assigned")]
        public bool LeadNotifySmsIfSalesRepAssigned { get; set; }

        [Description("Notify Sales Rep if lead was assigned: Send SMS")]
        [DisplayObject("Name")]
        public EmailTemplateDto LeadAssignedSmsTemplate { get; set; }
        #endregion

        /// <summary>
        /// Read-only and rebuilt on every read: each get creates a new
        /// AutoOpenShippingDateTimeOptions from the current ContactName, PresetDate, PresetTime,
        /// Representatives, ShippingInstructions, TimeFrame, TruckType and CancelDate. Assigning a
        /// property on the returned object does not change these settings, and two reads never
        /// return the same instance.
        /// </summary>
        [Description("Auto Open Options")]
        public AutoOpenShippingDateTimeOptions AutoOpenOptions => new AutoOpenShippingDateTimeOptions
        {
            ContactName = ContactName,
            PresetDate = PresetDate,
            PresetTime = PresetTime,
            Representatives = Representatives,
            ShippingInstructions = ShippingInstructions,
            TimeFrame = TimeFrame,
            TruckType = TruckType,
            CancelDate = CancelDate
        };

        [Description("Don't copy info from parent item")]
        public bool DoNotCopyInfoFromParentItem { get; set; }

        [Description("Public Page: Prepared by")]
        public PublicPagePreparedByType PublicPagePreparedBy { get; set; }

        [Description("Phone Integration Enabled")]
        public bool PhoneIntegrationEnabled { get; set; }

        [Description("Auto Create Missed Call Tasks")]
        public bool AutoCreateMissedCallTasks { get; set; }

        /// <summary>
        /// A plain int that is 0 on a new instance. Nothing here enforces a positive limit.
        /// </summary>
        [Description("Maximum items generated from one Item Master Setting at once")]
        public int ItemGenerationMaxItems { get; set; }

        /// <summary>
        /// The bool? settings in this block have three states, and null is distinct from false. A
        /// caller testing == true treats null the same as false.
        /// </summary>
        [Description("Auto Setup Show Choose Register")]
        public bool? AutoSetupShowChooseRegister { get; set; }

        [Description("Check Count Open Orders On Entry To Pos")]
        public bool? CheckCountOpenOrdersOnEntryToPos { get; set; }

        [Description("Co Number Title")]
        public string CoNumberTitle { get; set; }

        /// <summary>
        /// Only the ids of the default tax rates are held here, with no paired DTO, unlike the
        /// template settings above.
        /// </summary>
        [Description("Default Tax Rate Id")]
        public long? DefaultTaxRateId { get; set; }

        [Description("Default Withholding Tax Rate Id")]
        public long? DefaultWHTaxRateId { get; set; }

        [Description("Enable Kiosk")]
        public bool? EnableKiosk { get; set; }

        [Description("Hide Information Page On Point Of Sale")]
        public bool? HideInformationPageOnPointOfSale { get; set; }

        [Description("Hide Menu On Point Of Sale")]
        public bool? HideMenuOnPointOfSale { get; set; }

        [Description("Is Use Customer")]
        public bool IsUseCustomer { get; set; }

        [Description("Is Use Warehouse")]
        public bool IsUseWarehouse { get; set; }

        /// <summary>
        /// Nullable: null and 0 are different values, and nothing here limits the range.
        /// </summary>
        [Description("Number Of Labels To Print For Order")]
        public int? NumberOfLabelsToPrintForOrder { get; set; }

        [Description("POS Include Sale Return To Total")]
        public bool POSIncludeSaleReturnToTotal { get; set; }

        [Description("Company Has Barcode For Orders")]
        public bool CompanyHasBarcodeForOrders { get; set; }

        /// <summary>
        /// The point-of-sale settings.
        /// </summary>
        public PosSettingsDto Pos { get; set; } = new();

        /// <summary>
        /// Whether the company's configuration was generated by the application (not entered by hand).
        /// </summary>
        public bool? IsAppGenerated { get; set; }

        /// <summary>
        /// Like Pos, this is created with new() so it is not null on a new instance, although null
        /// can still be assigned.
        /// </summary>
        public CompanyFeaturesDto Features { get; set; } = new();

        [Description("POS Price Category Id")]
        public long? POSPriceCategoryId { get; set; }

        /// <summary>
        /// An int?, unlike the long? id settings around it. Null means no value.
        /// </summary>
        [Description("User For Register Ware House")]
        public int? UserForRegisterWareHouse { get; set; }

        /// <summary>
        /// Independent of the flag below, which can be true while this id is null.
        /// </summary>
        [Description("Default Customer Id")]
        public long? DefaultCustomerId { get; set; }

        [Description("Is Allow To Use Default Customer For Quote")]
        public bool IsAllowToUseDefaultCustomerForQuote { get; set; }

        /// <summary>
        /// The company's date format (e.g. "MM/dd/yyyy") for dates written into reports and exports.
        /// </summary>
        public string DefaultDatePattern { get; set; }

        /// <summary>
        /// Whose hold rules come first when an order could be held for several reasons.
        /// </summary>
        public OMS.Shared.Common.Enums.PriorityHoldTypeKind HoldPriority { get; set; }

        /// <summary>
        /// Scales are connected, so weights can be read from them.
        /// </summary>
        public bool IsScalesEnable { get; set; }

        /// <summary>
        /// After a bill is approved, the landed cost entry is offered so freight can be applied at
        /// once.
        /// </summary>
        public bool AskToOpenLandedEntryAfterInventoryAdj { get; set; }
    }
}
