/*
 * Holds the company-wide switches and references for notifications, sales orders, POS, PDFs,
 * shipping schedules, items, packaging, default customer type, marketplace invites and payment
 * terms, as part of the partial CompanySettingsDto. Every member is a plain auto-property with no
 * logic, so the class only carries values between whatever loads and reads them. Many references
 * appear twice, as a nullable long id and as a loaded object; on several, Newtonsoft's JsonIgnore
 * keeps the object out of JSON, so only the id crosses a serialization round trip. Some structured
 * settings also appear twice, as a typed object or list and as a raw JSON string, and nothing here
 * keeps the two in step.
 */
using System.ComponentModel;
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.ShippingSettings;
using OMS.Models.Shared.StoreAllocateSettings;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Providers.Smtp;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Settings;

public partial class CompanySettingsDto : BaseDto, ISmtpSettingsModel, IBillingAddress, ICustomerBillingAddress, ISettingsVendorBillingAddress, IShippingAddress, ICustomerShippingAddress, ISettingsVendorShippingAddress
{
    //Notifications
    [Description("Item Receipt. User to Notify")]
    [DisplayObject("Name")]
    public NameDto NotifyItemReceiptWithDamagedGoodsUser { get; set; }
    /// <summary>
    /// A non-nullable enum defaults to its zero-valued member when it is never assigned or is
    /// absent from deserialized JSON, so that member is the effective choice until something sets
    /// this.
    /// </summary>
    [Description("Safety Stock. Auto PO Request scope on sale")]
    public SafetyStockPoRequestScope SafetyStockPoRequestScope { get; set; }
    /// <summary>
    /// This flag enables the notice and the list below names its recipients; the two are
    /// independent, so the flag can be true while the list is null or empty.
    /// </summary>
    [Description("Notify if Sales Rep change item Rate on Sale Order")]
    public bool NotifyUsersSalesRepChangedItemRateOnSaleOrder { get; set; }
    /// <summary>
    /// The list has no initializer, so it stays null until assigned; readers should check for null
    /// before enumerating. The same holds for every list property in this class.
    /// </summary>
    [Description("Users Notify Sales Rep Changed ItemRate on Sale Order")]
    public IList<UserDto> UsersNotifySalesRepChangedItemRateOnSaleOrder { get; set; }
    /// <summary>
    /// This flag and the next are separate bools, so a draft save and a saved-and-picked save can
    /// each be notified on its own or both together.
    /// </summary>
    [Description("Notify if Pick Order was saved as Draft")]
    public bool NotifyPickOrderWasSavedAsDraft { get; set; }
    [Description("Notify if Pick Order was saved and picked")]
    public bool NotifyPickOrderWasSavedAndPicked { get; set; }
    [Description("Notify Customer if Item Shipping was saved")]
    public bool NotifyCustomerIfItemShippingWasSaved { get; set; }
    /// <summary>
    /// Newtonsoft's JsonIgnore excludes this object from serialization and deserialization, so
    /// after a JSON round trip it is null and only the id property survives.
    /// </summary>
    [JsonIgnore]
    [Description("Notify Customer if Item Shipping was saved. Send email")]
    [DisplayObject("Name")]
    public EmailTemplateDto NotifyCustomerIfItemShippingWasSavedEmailTemplate { get; set; }
    /// <summary>
    /// Null means no template has been chosen, which is distinct from any stored id.
    /// </summary>
    public long? NotifyCustomerIfItemShippingWasSavedEmailTemplateId { get; set; }
    [Description("Notify if PC item was “Not found”/“Not in Stock” / PO request created")]
    public bool NotifyPickOrderNotFoundNotInStockPoRequestCreated { get; set; }

    /// <summary>
    /// The raw JSON string and the typed list below are independent auto-properties; setting one
    /// does not update the other, so any conversion between them happens outside this class.
    /// </summary>
    [Description("Pick Order Workflow Notification Settings JSON")]
    public string PickOrderWorkflowNotificationSettingsJson { get; set; }


    /// <summary>
    /// Unlike the string above, this list carries no JsonIgnore, so when both are filled both are
    /// written to JSON.
    /// </summary>
    public IList<PickOrderWorkflowEventSettingDto> PickOrderWorkflowNotificationSettings { get; set; }

    // ─── Safety Stock Digest ──────────────────────────────────────────────
    [Description("Safety Stock Digest Settings")]
    public SafetyStockDigestSettingsDto SafetyStockDigestSettings { get; set; }
    /// <summary>
    /// Same pairing as the pick-order workflow settings: a typed object above and this string,
    /// neither ignored by Newtonsoft, neither derived from the other here.
    /// </summary>
    public string SafetyStockDigestSettingsJson { get; set; }

    /// <summary>
    /// Typed form of the customer order update settings; its string twin follows.
    /// </summary>
    [Description("Customer Order Updates Settings")]
    public CustomerOrderUpdatesSettingsDto CustomerOrderUpdatesSettings { get; set; }
    /// <summary>
    /// Not linked in code to the typed object above, so the two can disagree if only one is
    /// changed.
    /// </summary>
    public string CustomerOrderUpdatesSettingsJson { get; set; }

    /// <summary>
    /// Typed form of the inventory count automation settings; its string twin follows.
    /// </summary>
    [Description("Inventory Count Automation Settings")]
    public InventoryCountAutomationSettingsDto InventoryCountAutomationSettings { get; set; }
    /// <summary>
    /// Like the other Json strings here, this is stored independently of its typed counterpart.
    /// </summary>
    public string InventoryCountAutomationSettingsJson { get; set; }

    /// <summary>
    /// Master switch for user task notifications; the sender id, cutoff date and event list below
    /// do nothing by themselves.
    /// </summary>
    [Description("Enable User Task Notifications")]
    public bool UserTaskNotificationsEnabled { get; set; }

    /// <summary>
    /// Null means no sending user has been chosen; when set it holds a user id.
    /// </summary>
    [Description("User Task Notifications Send From User")]
    public long? UserTaskNotificationsSendFromUserId { get; set; }

    /// <summary>
    /// Null means no cutoff date has been set.
    /// </summary>
    [Description("User Task Notification Release Cutoff Date")]
    public DateTime? UserTaskNotificationReleaseCutoffDate { get; set; }

    /// <summary>
    /// Declared as a concrete List, unlike the IList properties elsewhere, and has no string twin
    /// here.
    /// </summary>
    public List<UserTaskWorkflowEventSettingDto> UserTaskNotificationEventSettings { get; set; }

    // ─── Tag Notifications ────────────────────────────────────────────────
    [Description("Enable Tag Notifications")]
    public bool TagNotificationsEnabled { get; set; }

    /// <summary>
    /// Null means no sending user is chosen for tag notifications.
    /// </summary>
    [Description("Tag Notifications Send From User")]
    public long? TagNotificationsSendFromUserId { get; set; }

    /// <summary>
    /// Rules are held only in this typed list; it defaults to null.
    /// </summary>
    public List<TagNotificationRuleDto> TagNotificationRules { get; set; }
    /// <summary>
    /// As a nullable enum, null tells "not configured" apart from the enum's zero-valued mode.
    /// </summary>
    public OutgoingEmailSendFromMode? TagNotificationsSendFromMode { get; set; }
    /// <summary>
    /// Per-document outgoing email settings; null until assigned.
    /// </summary>
    public List<OutgoingEmailDocumentSettingDto> OutgoingEmailDocumentSettings { get; set; }

    //Notify User if SO was approved to Process
    [Description("Notify User if SO was approved to Process")]
    public bool NotifyUserIfSoWasApprovedToProcess { get; set; }

    //Notify User if SO is On Hold
    [Description("Notify User if SO is On Hold")]
    public bool NotifyUsersSaleOrderOnHold { get; set; }
    /// <summary>
    /// Recipients for the on-hold notice enabled by NotifyUsersSaleOrderOnHold above.
    /// </summary>
    [Description("Users to Notify Sale Order on Hold")]
    public IList<UserDto> UsersToNotifySaleOrderOnHold { get; set; }
    /// <summary>
    /// Deposit gate for sales orders; the next flag, per its description, modifies how it treats
    /// past-due restrictions.
    /// </summary>
    [Description("Require deposit payment before processing sales orders")]
    public bool RequireDepositPaymentBeforeProcessingSaleOrders { get; set; }
    /// <summary>
    /// Has effect together with RequireDepositPaymentBeforeProcessingSaleOrders; the two are
    /// independent bools, so this can be true while that one is false.
    /// </summary>
    [Description("Keep past-due restrictions even when the required deposit is paid")]
    public bool KeepPastDueRestrictionsWhenDepositPaid { get; set; }
    /// <summary>
    /// Applies to split payment terms at shipping time, separate from the processing-time deposit
    /// flag above.
    /// </summary>
    [Description("Require deposit and shipping payments of split terms before shipping")]
    public bool RequireSplitTermPaymentsBeforeShipping { get; set; }
    /// <summary>
    /// Credit approval users; the list is null until assigned.
    /// </summary>
    [Description("Credit approval administrators")]
    public IList<UserDto> SaleOrderCreditApprovalUsers { get; set; }
    /// <summary>
    /// The partially-ready notice is a separate flag from NotifyCustomerWhenOrderIsReadyToShip
    /// further down.
    /// </summary>
    [Description("Notify Customer when Order is Partially Ready to Ship")]
    public bool NotifyCustomerWhenOrderIsPartiallyReadyToShip { get; set; }
    /// <summary>
    /// Created, processed and shipped notices are three independent flags.
    /// </summary>
    [Description("Notify when Sales Order was created")]
    public bool NotifyUserWhenSaleOrderCreated { get; set; }
    [Description("Notify when Sales Order was processed")]
    public bool NotifyUserWhenSaleOrderProcessed { get; set; }
    [Description("Notify when Sales Order was shipped")]
    public bool NotifyUserWhenSaleOrderShipped { get; set; }
    /// <summary>
    /// Customer notice after a pay-by-link payment; the template id and object follow.
    /// </summary>
    [Description("Notify Customer after paying by link")]
    public bool NotifyCustomerAfterPayingByLink { get; set; }
    /// <summary>
    /// Null means no template chosen for the customer pay-by-link notice.
    /// </summary>
    public long? NotifyCustomerAfterPayingByLinkEmailTemplateId { get; set; }
    /// <summary>
    /// JsonIgnore keeps the template object out of JSON, so only the id above is round-tripped.
    /// </summary>
    [JsonIgnore]
    [Description("Notify Customer after paying by link. Send email")]
    [DisplayObject("Name")]
    public EmailTemplateDto NotifyCustomerAfterPayingByLinkEmailTemplate { get; set; }

    /// <summary>
    /// Sales rep pay-by-link notice; the recipient text and template follow.
    /// </summary>
    [Description("Notify Sales Rep after paying by link")]
    public bool NotifySalesRepAfterPayingByLink { get; set; }

    /// <summary>
    /// Free-form string; nothing here enforces any format on it.
    /// </summary>
    public string NotifySalesRepAfterPayingByLinkContactCardTo { get; set; }

    /// <summary>
    /// Null means no template chosen for the sales rep notice.
    /// </summary>
    public long? NotifySalesRepAfterPayingByLinkEmailTemplateId { get; set; }
    /// <summary>
    /// Ignored by Newtonsoft and, unlike its neighbours, carries no Description or DisplayObject.
    /// </summary>
    [JsonIgnore]
    public EmailTemplateDto NotifySalesRepAfterPayingByLinkEmailTemplate { get; set; }

    /// <summary>
    /// User pay-by-link notice; the recipient reference, user list and template follow.
    /// </summary>
    [Description("Notify User after paying by link")]
    public bool NotifyUserAfterPayingByLink { get; set; }

    /// <summary>
    /// Stored as a string, unlike the long ids elsewhere in this class, and not tied in code to the
    /// user list below.
    /// </summary>
    public string NotifyUserAfterPayingByLinkUserId { get; set; }

    /// <summary>
    /// JsonIgnore keeps this list out of JSON, so only the string above is round-tripped.
    /// </summary>
    [JsonIgnore]
    [Description("Notify User after paying by link. User to Notify")]
    public List<UserDto> NotifyUserAfterPayingByLinkUser { get; set; }

    /// <summary>
    /// Null means no template chosen for the user notice.
    /// </summary>
    public long? NotifyUserAfterPayingByLinkEmailTemplateId { get; set; }

    /// <summary>
    /// Ignored by Newtonsoft; only the id above is serialized.
    /// </summary>
    [JsonIgnore]
    [Description("Notify User after paying by link. Send email")]
    [DisplayObject("Name")]
    public EmailTemplateDto NotifyUserAfterPayingByLinkEmailTemplate { get; set; }

    /// <summary>
    /// Item receipt creation and approval are notified by separate flags.
    /// </summary>
    [Description("Notify when Item Receipt was created")]
    public bool NotifyItemReceiptCreated { get; set; }
    [Description("Notify when Item Receipt was approved")]
    public bool NotifyItemReceiptApproved { get; set; }
    /// <summary>
    /// Full ready-to-ship notice, independent of the partial-ready flag above.
    /// </summary>
    [Description("Notify Customer when Order is Ready to Ship")]
    public bool NotifyCustomerWhenOrderIsReadyToShip { get; set; }
    /// <summary>
    /// Customer shipped notice; its template id and object follow.
    /// </summary>
    [Description("Notify customer when Sale Order ss shipped")]
    public bool NotifyCustomerWhenSaleOrderIsShipped { get; set; }
    /// <summary>
    /// Null means no template chosen for the shipped notice.
    /// </summary>
    public long? NotifyCustomerWhenSaleOrderIsShippedEmailTemplateId { get; set; }
    /// <summary>
    /// Typed as NameDto, not EmailTemplateDto, and carries no JsonIgnore, so it is serialized
    /// alongside the id above.
    /// </summary>
    [Description("Notify Customer when Sale order is shipped. Send email")]
    [DisplayObject("Name")]
    public NameDto NotifyCustomerWhenSaleOrderIsShippedEmailTemplate { get; set; }

    /// <summary>
    /// Shipped-from-app notice to customer contacts, separate from the general shipped notice
    /// above.
    /// </summary>
    [Description("Notify Customer Contacts if SO was shipped from App")]
    public bool NotifyCustomerContactsIfSoWasShippedFromApp { get; set; }
    /// <summary>
    /// Null means no template chosen.
    /// </summary>
    public long? NotifyCustomerContactsIfSoWasShippedFromAppEmailTemplateId { get; set; }
    /// <summary>
    /// No JsonIgnore here, so the object is written to JSON together with its id.
    /// </summary>
    [Description("Notify Customer Contacts if SO was shipped from App. Send email")]
    [DisplayObject("Name")]
    public EmailTemplateDto NotifyCustomerContactsIfSoWasShippedFromAppEmailTemplate { get; set; }

    /// <summary>
    /// Only the on/off switch is stored; the two-day span in the name is not a setting here.
    /// Recipients are in UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO.
    /// </summary>
    [Description("Notify if Expected Date is empty for 2 days in Open PO")]
    public bool NotifyIfExpectedDateIsEmptyTwoDaysInOpenPO { get; set; }

    /// <summary>
    /// Payment receipt email switch; recipient text and template follow.
    /// </summary>
    [Description("Auto notify user after payment is accepted on app")]
    public bool AutoEmailUserWithPaymentReceipt { get; set; }

    /// <summary>
    /// Free-form recipient string with no format enforced here.
    /// </summary>
    public string AutoEmailUserWithPaymentReceiptContactCardTo { get; set; }

    /// <summary>
    /// Null means no receipt template chosen.
    /// </summary>
    public long? AutoEmailUserWithPaymentReceiptEmailTemplateId { get; set; }
    /// <summary>
    /// Not JsonIgnore, so both the object and its id serialize.
    /// </summary>
    [Description("Auto notify user after payment is accepted on app. Send email")]
    public EmailTemplateDto AutoEmailUserWithPaymentReceiptEmailTemplate { get; set; }
    /// <summary>
    /// Recipients for the open PO expected-date notice enabled further up.
    /// </summary>
    [Description("Users to Notify if Expected Date is empty 2 days in Open PO")]
    public IList<UserDto> UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO { get; set; }

    //Sale Orders
    [Description("Auto open Production Schedule after process SO")]
    public bool AutoOpenProductionScheduleAfterProcessSaleOrder { get; set; }
    /// <summary>
    /// Defaults to false, so POS invoices are not auto-approved unless this is set.
    /// </summary>
    [Description("Auto approve POS invoices once inventory counted")]
    public bool AutoApprovePosInvoicesOnceInventoryCounted { get; set; }
    /// <summary>
    /// Duplicate-item warnings for SO, customer credit and PO are three separate flags.
    /// </summary>
    [Description("Warning Duplicated Item on SO")]
    public bool WarningDuplicatedItemOnSO { get; set; }

    [Description("Warning Duplicated Item on Customer Credit")]
    public bool WarningDuplicatedItemOnCustomerCredit { get; set; }
    [Description("Warning Duplicated Item on PO")]
    public bool WarningDuplicatedItemOnPO { get; set; }

    /// <summary>
    /// Inverted flag: true turns off tracking of reference number uniqueness.
    /// </summary>
    [Description("Do not track Reference # be unique")]
    public bool PurchaseOrderDoNotTrackRefNumber { get; set; }

    /// <summary>
    /// Independent of the uniqueness flag above; both can be set together.
    /// </summary>
    [Description("Purchase Order Reference # required")]
    public bool PurchaseOrderReferenceNumberRequired { get; set; }

    /// <summary>
    /// The purchase order PDF display switches that follow are independent bools.
    /// </summary>
    [Description("Display Item Manufacturing SKU # on PO PDF")]
    public bool DisplayItemManufacturingSkuNumberOnPoPdf { get; set; }
    [Description("Show User on Purchase Order PDF")]
    public bool ShowUserOnPurchaseOrderPdf { get; set; }
    [Description("Show Order Total on Purchase Order PDF/Web")]
    public bool ShowOrderTotalOnPurchaseOrderPdf { get; set; }
    [Description("Show Item Amount on Purchase Order PDF/Web")]
    public bool ShowItemAmountOnPurchaseOrderPdf { get; set; }
    [Description("Show Rate/Qty popup on POS/SO")]
    public bool ShowRateAndQtyPopupPOS { get; set; }
    /// <summary>
    /// Inverted wording: true forbids POS sales at a zero price.
    /// </summary>
    [Description("Restrict sell on POS with $0 price")]
    public bool CannotSellOnPosWithZeroPrice { get; set; }
    [Description("Show POS")]
    public bool ShowPointOfSale { get; set; }
    /// <summary>
    /// Null or any text; no length or content rule is enforced here.
    /// </summary>
    [Description("Mirror Screen Company Name")]
    public string PosMirrorScreenCompanyName { get; set; }
    /// <summary>
    /// Null is distinct from 0; the per-method POS limits below follow the same pattern.
    /// </summary>
    [Description("POS. Max Cash Payment")]
    public decimal? PosMaxCashPayment { get; set; }
    [Description("POS. Max Check Payment")]
    public decimal? PosMaxCheckPayment { get; set; }
    [Description("POS. Max Credit Card Payment")]
    public decimal? PosMaxCreditCardPayment { get; set; }
    [Description("POS. Max Gift Card Payment")]
    public decimal? PosMaxGiftCardPayment { get; set; }
    [Description("POS. Max Voucher Payment")]
    public decimal? PosMaxVoucherPayment { get; set; }
    /// <summary>
    /// Nullable ids; null means no deposit target is set for that payment method.
    /// </summary>
    [Description("POS. Deposit Cash To")]
    public long? DepositCashToId { get; set; }
    [Description("POS. Deposit Check To")]
    public long? DepositCheckToId { get; set; }
    [Description("POS. Deposit Credit Card To")]
    public long? DepositCreditCardToId { get; set; }
    /// <summary>
    /// Renaming and showing estimates are separate flags, so either can be on without the other.
    /// </summary>
    [Description("Rename Draft Bucket to Estimates")]
    public bool RenameDraftBucketToEstimates { get; set; }
    [Description("Show Estimates")]
    public bool ShowEstimates { get; set; }
    [Description("Sale Order. Show Request Orders")]
    public bool ShowRequestOrders { get; set; }
    /// <summary>
    /// POS layout and button switches; each defaults to false, leaving the default behaviour in
    /// place.
    /// </summary>
    [Description("Collapse POS header by default")]
    public bool CollapsePosHeaderByDefault { get; set; }
    [Description("Hide Convert to SO button from POS")]
    public bool HideConvertToSoButtonFromPos { get; set; }
    [Description("Hide Credit Hold button from POS")]
    public bool HideCreditHoldButtonFromPos { get; set; }
    [Description("Hide Save button from POS")]
    public bool HideSaveButtonFromPos { get; set; }
    [Description("Auto print receipt on POS")]
    public bool AutoPrintReceiptOnPos { get; set; }
    /// <summary>
    /// Applies after saving as Draft or Hold on POS.
    /// </summary>
    [Description("Show Print message after saving as Draft / Hold")]
    public bool POSShowPrintMessageAfterSaveDraft { get; set; }
    [Description("Increase QTY for same items after search or scan on POS")]
    public bool POSIncreaseQTYForSameItemsAfterSearchOrScan { get; set; }
    /// <summary>
    /// PDF and report switches for sales documents; each is an independent bool.
    /// </summary>
    [Description("Print SO PDF without Rep")]
    public bool PrintSoPdfWithoutRep { get; set; }
    [Description("Combine all Invoices into one report")]
    public bool CombineAllInvoicesIntoOneReport { get; set; }
    [Description("Hide Term from Sale Order PDF")]
    public bool HideSaleOrderTermFromPdf { get; set; }
    [Description("Show Ship Order List")]
    public bool ShowShipOrderList { get; set; }

    //Item
    [Description("Make Item Inactive")]
    public bool MakeItemInactive { get; set; }
    /// <summary>
    /// Item behaviour switches follow, all defaulting to false.
    /// </summary>
    [Description("Sell Parent item")]
    public bool SellItemParent { get; set; }
    /// <summary>
    /// Inverted flag: true skips recalculation of price levels B and C.
    /// </summary>
    [Description("Do not recalculate Price Levels B, C")]
    public bool NotRecalculatePriceLevels { get; set; }
    [Description("Auto trigger Move Items Panel")]
    public bool ShowMoveItemsPanelOnSave { get; set; }
    [Description("Force Upper Case on Item Selector Manual Style")]
    public bool ForceUpperCaseOnItemSelectorManualStyle { get; set; }
    [Description("Show Available only items")]
    public bool ShowAvailableOnlyItemsOnMovement { get; set; }
    [Description("Open Item Marker Wizard after Customer filling on the SO edit for Web")]
    public bool OpenItemMarkerWizardAfterCustomerFillingOnTheSOEditForWeb { get; set; }
    /// <summary>
    /// The property name and its Description wording differ; go by the property name when reading
    /// it in code.
    /// </summary>
    [Description("Display Lot for inventory items")]
    public bool EnableLotNumberForSomeInventoryItems { get; set; }
    [Description("Check Lot Numbered item by default")]
    public bool CheckLotNumberedItemByDefault { get; set; }
    [Description("Display Expiration Date for Lot-numbered items")]
    public bool EnableExpirationDateForLotNumberedItems { get; set; }
    /// <summary>
    /// Some-items and all-items serialization are separate bools, so nothing here stops both being
    /// true.
    /// </summary>
    [Description("Enable Serialized # for some inventory items")]
    public bool EnableSerializedNumberForSomeInventoryItems { get; set; }
    [Description("Enable Serialized # for all inventory items")]
    public bool EnableSerializedNumberForAllInventoryItems { get; set; }
    /// <summary>
    /// Null is distinct from 0; nothing here bounds the value, including negatives.
    /// </summary>
    [Description("Make Item inactive after")]
    public int? MakeItemInactiveDays { get; set; }
    /// <summary>
    /// Auto-creation from processed POs and the two auto-approval flags after it are independent.
    /// </summary>
    [Description("Auto create Receipt/Bill/Invoice in processed PO")]
    public bool CanReceiveWithInvoiceFromPurchaseOrder { get; set; }
    [Description("Auto approve Bill on Item Receipt save")]
    public bool AutomaticApprovalBillOnItemReceiptSave { get; set; }
    [Description("Auto approve Invoice on Item Receipt save")]
    public bool AutomaticApprovalInvoiceOnItemReceiptSave { get; set; }

    //PDF
    [Description("Sync Sales Rep with Orders")]
    public bool SyncSalesRepWithOrders { get; set; }
    /// <summary>
    /// Copy-count flags for ship orders and bills of lading are separate bools; nothing here keeps
    /// the two- and three-copy flags mutually exclusive.
    /// </summary>
    [Description("Print Two Ship Orders")]
    public bool PrintTwoShipOrders { get; set; }
    [Description("Print Two Bill of Ladings")]
    public bool PrintTwoBillOfLadings { get; set; }
    [Description("Print Three Bill of Ladings")]
    public bool PrintThreeBillOfLadings { get; set; }
    [Description("Display Bill of Lading based on Pallet")]
    public bool DisplayBillOfLadingBasedOnPallet { get; set; }
    [Description("Hide Customer Bill To Address On Packing Slip PDF")]
    public bool HideCustomerBillToAddressOnPackingSlipPdf { get; set; }
    [Description("Show Sales Rep on Packing Slip / Route PDF")]
    public bool ShowSalesRepOnPackingSlipAndRoutePdf { get; set; }
    /// <summary>
    /// The watermark and the stamp are separate flags and can both be on.
    /// </summary>
    [Description("Show “Paid” watermark on Packing Slip PDF")]
    public bool ShowPaidWatermarkOnPackingSlipPdf { get; set; }
    [Description("Show “Paid” stamp on Packing Slip PDF")]
    public bool ShowPaidStampOnPackingSlipPdf { get; set; }
    [Description("Hide Pallets from Shipping Instructions on Packing Slip PDF")]
    public bool HidePalletsFromShippingInstructionsOnPackingSlipPdf { get; set; }

    /// <summary>
    /// Shipping schedule view switches follow, each an independent bool.
    /// </summary>
    [Description("Show only channel orders on E-Commerce Shipping Schedule")]
    public bool ECommerceShippingScheduleShowOnlyChannelOrders { get; set; }

    [Description("Shipping Schedule. Show Attention Bucket")]
    public bool ShippingScheduleShowAttentionBucket { get; set; }
    [Description("Auto ship order from Attention Bucket after process")]
    public bool AutoShipOrderReadyToShipFromAttentionBucket { get; set; }
    [Description("Show Calendar View on Shipping Schedule")]
    public bool ShowCalendarViewOnShippingSchedule { get; set; }
    [Description("Show Time on Calendar View")]
    public bool ShowTimeOnCalendarViewOnShippingSchedule { get; set; }
    [Description("Hide Create Invoice button on the Shipping Schedule")]
    public bool ShippingScheduleHideCreateInvoiceButton { get; set; }
    /// <summary>
    /// The today and tomorrow filters, for each tab, are separate flags; nothing here prevents both
    /// being set.
    /// </summary>
    [Description("Filter Shipping Schedule till today by default on the Unscheduled/Hold tab")]
    public bool FilterShippingScheduleTillTodayByDefault { get; set; }
    [Description("Filter Shipping Schedule till tomorrow by default on the Unscheduled/Hold tab")]
    public bool FilterShippingScheduleTillTomorrowByDefault { get; set; }
    [Description("Filter Shipping Schedule till today by default on the Scheduled tab")]
    public bool FilterShippingScheduleTillTodayByDefaultOnScheduledTab { get; set; }
    [Description("Filter Shipping Schedule till tomorrow by default on the Scheduled tab")]
    public bool FilterShippingScheduleTillTomorrowByDefaultOnScheduledTab { get; set; }
    /// <summary>
    /// Nullable double tagged with TimespanOfSeconds; null means no end-of-day time has been set.
    /// </summary>
    [Description("ShippingScheduleTimeOfEndDay")]
    [TimespanOfSeconds]
    public double? ShippingScheduleTimeOfEndDay { get; set; }
    [Description("Hide Item from Package Info on Ship Order Total")]
    public bool HidePackageInfoOnShipOrderTotal { get; set; }

    /// <summary>
    /// Per-document item image switches; each applies only to the document it names.
    /// </summary>
    [Description("Show Item Image on SLT PDF")]
    public bool ShowItemImageOnSltPdf { get; set; }
    [Description("Show Item Image on Bill PDF")]
    public bool ShowItemImageOnBillPdf { get; set; }
    [Description("Show Item Image on Inventory count PDF")]
    public bool ShowItemImageOnInventoryCountPdf { get; set; }
    [Description("Show Item Image on Vendor Credit PDF")]
    public bool ShowItemImageOnVendorCreditPdf { get; set; }

    [Description("Show Item Image on PDF/EXCEL")]
    public bool ShowItemImageOnPdfExcel { get; set; }
    [Description("Show Address in caps on the PDF")]
    public bool ShowAddressCapsOnPDF { get; set; }
    [Description("Recalculate Rate based on Qty per case / carton")]
    public bool RecalculateRateBasedOnQtyPerCase { get; set; }
    /// <summary>
    /// Two separate backorder display flags; this one is tied to split-by-availability, the next
    /// one is not.
    /// </summary>
    [Description("After split SO by availability show as Backorder. Pending PO and PO In Process items on Packing Slip and Invoice PDF Report")]
    public bool AfterSplitSOShowAsBackorderPendingPOAndPOInProcessItemsOnPackingSlipAndInvoicePdfReport { get; set; }
    [Description("Show as Backorder any Pending PO and PO In Process items on Packing Slip and Invoice PDF Report")]
    public bool ShowAsBackorderAnyPendingPOAndPOInProcessItemsOnPackingSlipAndInvoicePdfReport { get; set; }
    [Description("Replace Sales Rep By User on Invoice and SO PDF")]
    public bool ReplaceSalesRepByUserOnInvoiceAndSoPdf { get; set; }
    /// <summary>
    /// Defaults to false, so order PDFs keep their ungrouped layout unless this is set.
    /// </summary>
    [Description("Group Items by Area on Order PDF")]
    public bool GroupItemsByAreaOnOrderPdf { get; set; }

    // Purchase Order
    [Description("Purchase Order. Group Requests by Item")]
    public bool GroupPurchaseOrderRequestsByItem { get; set; }

    // ─── Packaging ────────────────────────────────────────────────────────
    [Description("Item. Use Packaging")]
    public bool UsePackaging { get; set; }
    /// <summary>
    /// The unit-of-measure settings below pair a nullable id with a loaded object; none carries
    /// JsonIgnore, so both are serialized.
    /// </summary>
    public long? PackageSizeUnitOfMeasureSetId { get; set; }
    /// <summary>
    /// Sets are tagged DisplayObject("Name") and single units DisplayObject("Abbreviation").
    /// </summary>
    [Description("Size UOM Set")]
    [DisplayObject("Name")]
    public UnitOfMeasureSetShortDto PackageSizeUnitOfMeasureSet { get; set; }
    public long? ItemSizeUnitOfMeasureId { get; set; }
    [Description("Item UOM")]
    [DisplayObject("Abbreviation")]
    public UnitOfMeasureDto ItemSizeUnitOfMeasure { get; set; }
    /// <summary>
    /// Purchase, selling and meter units follow the same id-plus-object pattern.
    /// </summary>
    public long? PurchaseSizeUnitOfMeasureId { get; set; }
    [Description("Purchase UOM")]
    [DisplayObject("Abbreviation")]
    public UnitOfMeasureDto PurchaseSizeUnitOfMeasure { get; set; }
    public long? SellingSizeUnitOfMeasureId { get; set; }
    [Description("Selling UOM")]
    [DisplayObject("Abbreviation")]
    public UnitOfMeasureDto SellingSizeUnitOfMeasure { get; set; }
    public long? MeterSizeUnitOfMeasureId { get; set; }
    [Description("Meter UOM")]
    [DisplayObject("Abbreviation")]
    public UnitOfMeasureDto MeterSizeUnitOfMeasure { get; set; }
    /// <summary>
    /// The weight set and weight unit are separate id-plus-object pairs.
    /// </summary>
    public long? PackageWeightUnitOfMeasureSetId { get; set; }
    [Description("Weight UOM Set")]
    [DisplayObject("Name")]
    public UnitOfMeasureSetShortDto PackageWeightUnitOfMeasureSet { get; set; }
    public long? PackageWeightUnitOfMeasureId { get; set; }
    [Description("Weight UOM")]
    [DisplayObject("Abbreviation")]
    public UnitOfMeasureDto PackageWeightUnitOfMeasure { get; set; }

    // ─── Default Customer Type ──────────────────────────────────────────────
    public long? DefaultCustomerTypeId { get; set; }
    /// <summary>
    /// Paired with DefaultCustomerTypeId; the object is not ignored by Newtonsoft.
    /// </summary>
    [Description("Default Customer Type")]
    [DisplayObject("Name")]
    public CustomerTypeDto DefaultCustomerType { get; set; }

    // ─── Invite Customer Marketplace ─────────────────────────────────────
    public long? InviteCustomerToMarketplaceDefaultRoleId { get; set; }
    /// <summary>
    /// Default role for marketplace invites, paired with the id above.
    /// </summary>
    [Description("Role")]
    [DisplayObject("Name")]
    public RoleGroupDto InviteCustomerToMarketplaceDefaultRole { get; set; }

    // ─── Terms ──────────────────────────────────────────────
    public long? DefaultPaymentTermId { get; set; }
    /// <summary>
    /// Paired with DefaultPaymentTermId; null id means no default term.
    /// </summary>
    [Description("Default Payment Term")]
    [DisplayObject("Name")]
    public PaymentTermDto DefaultPaymentTerm { get; set; }
    /// <summary>
    /// Requires payment terms on purchase orders; separate from the default term above.
    /// </summary>
    [Description("Required PO Terms")]
    public bool PurchaseOrderPaymentTermsRequired { get; set; }
    /// <summary>
    /// Shipping, order payment term rules and store allocation are held as typed lists only, each
    /// null until assigned.
    /// </summary>
    [Description("Shipping Settings")]
    public IList<ShippingSettingsDto> ShippingSettings { get; set; }
    [Description("Order Payment Term Rules")]
    public IList<OrderPaymentTermRuleDto> OrderPaymentTermRules { get; set; }
    [Description("Store Allocate Settings")]
    public IList<StoreAllocateSettingsDto> StoreAllocateSettings { get; set; }
}
