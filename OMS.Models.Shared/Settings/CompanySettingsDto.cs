/*
 * Holds the company's configuration as one flat object, where each public property is a single
 * option and its System.ComponentModel Description gives the label text for that option. Options
 * come in groups: company, customer-PDF and vendor-PDF contact and address blocks, mail and SMS
 * connection values, then route, credit, transfer, allocation, pick-order and printing switches. A
 * referenced record is often kept twice, once as a nullable long id and once as a small object
 * (NameDto or a chart-of-account short info), and the two are plain independent properties.
 * GeneralSettings rebuilds a name-to-value dictionary from the whole object through Newtonsoft's
 * JObject.FromObject on every read. Its JsonIgnore keeps that property out of its own conversion,
 * which would otherwise call the getter again without end. Nested settings objects,
 * ItemReceiptSettingsDto among them, hang off single properties and start null like every other
 * reference here except TroughPutDictionaryIds.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Providers.Smtp;
using OMS.Models.Shared.Base;
using System.ComponentModel;
using OMS.Models.Shared.Enums;
using SoldCount = OMS.Shared.Common.Enums.SoldCount;
using ItemType = OMS.Shared.Common.Enums.Item.ItemType;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Attributes;
using OMS.Models.Shared.Settings;


namespace OMS.Models.Shared.Settings;

public partial class CompanySettingsDto : BaseDto, ISmtpSettingsModel, IBillingAddress, ICustomerBillingAddress, ISettingsVendorBillingAddress,
    IShippingAddress, ICustomerShippingAddress, ISettingsVendorShippingAddress
{

    /// <summary>
    /// Like every bool setting in this class, this starts false on a new instance and stays false
    /// until something sets it, so an option that is never set reads as off.
    /// </summary>
    [Description("Dropship")]
    public bool DropShip { get; set; }

    /// <summary>
    /// The vendor and customer packaging switches (pallets, cartons, cases) are separate flags, and
    /// nothing here ties one side to the other, so any mix of true and false is allowed.
    /// </summary>
    [Description("Vendor Use Pallets")]
    public bool VendorUsePallets { get; set; }

    [Description("Customer Use Pallets")]
    public bool CustomerUsePallets { get; set; }

    [Description("Auto Open Related items panel if items in stock")]
    public bool AutoOpenRelatedItemsIfItemsInStock { get; set; }

    [Description("Auto Open Substituted items")]
    public bool AutoOpenSubstitutedItems { get; set; }

    [Description("Auto Open Substituted items panel if items in stock")]
    public bool AutoOpenSubstitutedItemsIfItemsInStock { get; set; }

    /// <summary>
    /// SoldCount resolves through the alias at the top of the file; a new instance holds the enum's
    /// zero value until set.
    /// </summary>
    [Description("Default Popular items")]
    public SoldCount PopularItemsPanelDefaultSoldCount { get; set; }

    [Description("Default Date Range")]
    public PopularItemsPanelDateRangeOptions PopularItemsPanelDefaultDateRangeOption { get; set; }

    [Description("Hide Header/Subtotal for item from Wizard panel")]
    public bool HideHeaderSubtotalForItemFromWizardPanel { get; set; }

    [Description("Open Item List tab by default")]
    public bool OpenItemListTabByDefaultOnWizardPanel { get; set; }

    /// <summary>
    /// The label abbreviates sale order as SO; the property name spells it out.
    /// </summary>
    [Description("Auto-open Wizard panel & prefill item set from SO")]
    public bool AutoOpenWizardPanelAndPrefillItemSetFromSaleOrder { get; set; }

    [Description("Show Related Items")]
    public bool ShowRelatedItemsOnWizardPanel { get; set; }

    [Description("Customer Use Consignment")]
    public bool CustomerConsignment { get; set; }

    [Description("Vendor Use Consignment")]
    public bool VendorConsignment { get; set; }

    [Description("Vendor Use Cartons")]
    public bool VendorUseCartons { get; set; }

    [Description("Customer Use Cases")]
    public bool CustomerUseCases { get; set; }

    /// <summary>
    /// String settings have no initializer, so they are null, not empty, until assigned.
    /// </summary>
    [Description("Company Slogan")]
    public string Slogan { get; set; }

    [Description("Company Name")]
    public string CompanyName { get; set; }

    /// <summary>
    /// The company billing address is split into five loose strings (street, state, city, zip,
    /// country) rather than one address object; the country label omits the word Billing.
    /// </summary>
    [Description("Company Billing Address Address")]
    public string BillingAddress { get; set; }

    [Description("Company Billing Address State/Province")]
    public string BillingAddressState { get; set; }

    [Description("Company Billing Address City")]
    public string BillingAddressCity { get; set; }

    [Description("Company Billing Address Zip/Postal Code")]
    public string BillingAddressZipCode { get; set; }

    [Description("Company Country/Region")]
    public string BillingAddressCountry { get; set; }

    /// <summary>
    /// Unlike the billing block, the shipping block carries its own Name field ahead of the five
    /// address strings.
    /// </summary>
    [Description("Company Shipping Address Name")]
    public string ShippingAddressName { get; set; }

    [Description("Company Shipping Address")]
    public string ShippingAddress { get; set; }

    [Description("Company Shipping Address State/Province")]
    public string ShippingAddressState { get; set; }

    [Description("Company Shipping Address City")]
    public string ShippingAddressCity { get; set; }

    [Description("Company Shipping Address Zip/Postal Code")]
    public string ShippingAddressZipCode { get; set; }

    [Description("Company Shipping Address Country/Region")]
    public string ShippingAddressCountry { get; set; }

    [Description("Company Email")]
    public string Email { get; set; }

    [Description("Company Phone")]
    public string Phone { get; set; }

    [Description("Company Phone 2")]
    public string Phone2 { get; set; }

    [Description("Company Fax")]
    public string Fax { get; set; }

    [Description("Company Website")]
    public string Website { get; set; }

    /// <summary>
    /// Writes how long the transfer order editor takes to the debug log.
    /// </summary>
    public bool LogTransferOrdersDuration { get; set; }

    #region Use Customer Main Settings in Pdf

    /// <summary>
    /// When this flag is on, the customer block below supplies its own company name, slogan,
    /// contacts and both addresses; it mirrors the company fields above with a Customer prefix.
    /// </summary>
    [Description("Use Customer Main Settings in Pdf")]
    public bool UseCustomerMainSettingsInPdf { get; set; }

    [Description("Customer Company Name")]
    public string CustomerCompanyName { get; set; }

    [Description("Customer Slogan")]
    public string CustomerSlogan { get; set; }

    /// <summary>
    /// The id and the DefaultCustomerShippingMethod object are separate properties; setting one
    /// doesn't update the other, so code that changes the default must keep both in step.
    /// </summary>
    public long? DefaultCustomerShippingMethodId { get; set; }
    /// <summary>
    /// The attribute's argument names Name, the member of NameDto used as this object's display
    /// member.
    /// </summary>
    [Description("Default Customer Shipping Method")]
    [DisplayObject(displayName: "Name")]
    public NameDto DefaultCustomerShippingMethod { get; set; }

    [Description("Customer Phone")]
    public string CustomerPhone { get; set; }

    [Description("Customer Fax")]
    public string CustomerFax { get; set; }

    [Description("Customer Email")]
    public string CustomerEmail { get; set; }

    [Description("Customer Billing Address")]
    public string CustomerBillingAddress { get; set; }

    [Description("Customer Billing Address State")]
    public string CustomerBillingAddressState { get; set; }

    [Description("Customer Billing Address City")]
    public string CustomerBillingAddressCity { get; set; }

    [Description("Customer Billing Address Zip Code")]
    public string CustomerBillingAddressZipCode { get; set; }

    [Description("Customer Billing Address Country")]
    public string CustomerBillingAddressCountry { get; set; }

    [Description("Customer Shipping Address")]
    public string CustomerShippingAddress { get; set; }

    [Description("Customer Shipping Address State")]
    public string CustomerShippingAddressState { get; set; }

    [Description("Customer Shipping Address City")]
    public string CustomerShippingAddressCity { get; set; }

    [Description("Customer Shipping Address Zip Code")]
    public string CustomerShippingAddressZipCode { get; set; }

    [Description("Customer Shipping Address Country")]
    public string CustomerShippingAddressCountry { get; set; }

    #endregion

    #region Use Vendor Main Settings in Pdf

    /// <summary>
    /// The vendor block mirrors the customer block field for field, each with a Vendor prefix,
    /// including its own shipping-method id and object pair.
    /// </summary>
    [Description("Use Vendor Main Settings In Pdf")]
    public bool UseVendorMainSettingsInPdf { get; set; }

    [Description("Vendor Company Name")]
    public string VendorCompanyName { get; set; }

    [Description("Vendor Slogan")]
    public string VendorSlogan { get; set; }

    /// <summary>
    /// As with the customer pair, this id is independent of DefaultVendorShippingMethod below.
    /// </summary>
    public long? DefaultVendorShippingMethodId { get; set; }

    [Description("Default Vendor Shipping Method")]
    [DisplayObject(displayName: "Name")]
    public NameDto DefaultVendorShippingMethod { get; set; }

    [Description("Vendor Phone")]
    public string VendorPhone { get; set; }

    [Description("Vendor Fax")]
    public string VendorFax { get; set; }

    [Description("Vendor Email")]
    public string VendorEmail { get; set; }

    [Description("Vendor Billing Address")]
    public string VendorBillingAddress { get; set; }

    [Description("Vendor Billing Address State")]
    public string VendorBillingAddressState { get; set; }

    [Description("Vendor Billing Address City")]
    public string VendorBillingAddressCity { get; set; }

    [Description("Vendor Billing Address Zip Code")]
    public string VendorBillingAddressZipCode { get; set; }

    [Description("Vendor Billing Address Country")]
    public string VendorBillingAddressCountry { get; set; }

    [Description("Vendor Shipping Address")]
    public string VendorShippingAddress { get; set; }

    [Description("Vendor Shipping Address State")]
    public string VendorShippingAddressState { get; set; }

    [Description("Vendor Shipping Address City")]
    public string VendorShippingAddressCity { get; set; }

    [Description("Vendor Shipping Address Zip Code")]
    public string VendorShippingAddressZipCode { get; set; }

    [Description("Vendor Shipping Address Country")]
    public string VendorShippingAddressCountry { get; set; }

    #endregion

    /// <summary>
    /// A free-text string; this type applies no format to the federal id.
    /// </summary>
    [Description("Federal Company Id")]
    public string FederalCompanyId { get; set; }

    #region Email and SMS Settings
    /// <summary>
    /// This region holds mail-server, OAuth-client and SMS values side by side; each is a separate
    /// property with no grouping object.
    /// </summary>
    [Description("Outbound Email")]
    public string OutboundEmail { get; set; }

    [Description("Smtp Server")]
    public string SmtpServer { get; set; }

    /// <summary>
    /// The port is nullable, so null (never set) is kept apart from an explicit 0; the IMAP port
    /// below follows the same rule.
    /// </summary>
    [Description("SMTP Port")]
    public int? SmtpPort { get; set; }

    [Description("IMAP Server")]
    public string ImapServer { get; set; }

    [Description("IMAP Port")]
    public int? ImapPort { get; set; }

    [Description("SMTP Username")]
    public string SmtpUsername { get; set; }

    [Description("SMTP Password")]
    public string SmtpPassword { get; set; }

    [Description("SMTP Use SSL")]
    public bool SmtpUseSsl { get; set; }

    [Description("SMTP Authorization Mode")]
    public SmtpAuthorizationMode SmtpAuthorizationMode { get; set; }

    /// <summary>
    /// Password and token are independent strings; this type doesn't clear one when the other is
    /// set or when the authorization mode changes.
    /// </summary>
    [Description("SMTP Authorization Token")]
    public string SmtpAuthorizationToken { get; set; }

    [Description("Supports Plus Addressing")]
    public bool SupportsPlusAddressing { get; set; }

    /// <summary>
    /// The task-forwarding inbox is described by its own switch, fallback user, IMAP server and
    /// port, and its own username, password and SSL flag, separate from the outbound SMTP values
    /// above.
    /// </summary>
    [Description("Task Forwarding Inbox Enabled")]
    public bool TaskForwardingInboxEnabled { get; set; }

    /// <summary>
    /// Held only as a nullable user id, with no display object beside it; null means no fallback
    /// user is set.
    /// </summary>
    [Description("Task Forwarding Inbox Fallback User")]
    public long? TaskForwardingInboxFallbackUserId { get; set; }

    [Description("Task Forwarding Inbox IMAP Server")]
    public string TaskForwardingInboxImapServer { get; set; }

    [Description("Task Forwarding Inbox IMAP Port")]
    public int? TaskForwardingInboxImapPort { get; set; }

    [Description("Task Forwarding Inbox Username")]
    public string TaskForwardingInboxSmtpUsername { get; set; }

    [Description("Task Forwarding Inbox Password")]
    public string TaskForwardingInboxSmtpPassword { get; set; }

    [Description("Task Forwarding Inbox Use SSL")]
    public bool TaskForwardingInboxSmtpUseSsl { get; set; }

    /// <summary>
    /// Desktop and web Google credentials are kept as two separate id and secret pairs, so each can
    /// be set without touching the other.
    /// </summary>
    [Description("Google Client Id")]
    public string GoogleClientId { get; set; }

    [Description("Google Client Secret")]
    public string GoogleClientSecret { get; set; }

    [Description("Web Google Client Id")]
    public string WebGoogleClientId { get; set; }

    [Description("Web Google Client Secret")]
    public string WebGoogleClientSecret { get; set; }

    /// <summary>
    /// The Microsoft settings hold a client id and a tenant id only, with no secret field.
    /// </summary>
    [Description("Microsoft Client Id")]
    public string MicrosoftClientId { get; set; }

    [Description("Microsoft Tenant Id")]
    public string MicrosoftTenantId { get; set; }

    /// <summary>
    /// The SMS values are four strings: account id, token, sending number and service.
    /// </summary>
    [Description("Twilio Account SID")]
    public string TwilioAccountSid { get; set; }

    [Description("Twilio Auth Token")]
    public string TwilioAuthToken { get; set; }

    [Description("Twilio Number")]
    public string TwilioNumberFrom { get; set; }

    [Description("Twilio Sms Service")]
    public string TwilioSmsService { get; set; }

    #endregion


    /// <summary>
    /// Another id-plus-object pair; the two properties are set independently.
    /// </summary>
    public long? DefaultShippingMethodId { get; set; }
    /// <summary>
    /// The visible label of this pair is Shipping Instructions, while the property names speak of
    /// the default shipping method.
    /// </summary>
    [Description("Shipping Instructions")]
    [DisplayObject(displayName: "Name")]
    public NameDto DefaultShippingMethod { get; set; }

    /// <summary>
    /// The property name spells Proccess with a double c; code refers to it by that exact name.
    /// </summary>
    [Description("Show printing dialog after SO Save & Process")]
    public bool ShowPrintDialogSOSaveAndProccess { get; set; }

    [Description("Hide Account Balance on Receipt")]
    public bool HideAccountBalanceOnReceipt { get; set; }

    [Description("Show Customer Name on Sales Receipt")]
    public bool ShowCustomerNameOnSalesReceipt { get; set; }

    [Description("Show Customer Display name on Reports")]
    public bool ShowCustomerDisplayNameOnReports { get; set; }

    [Description("Show Customer Name with Parents on Reports")]
    public bool ShowCustomerWithParentsOnReports { get; set; }

    [Description("Show Customer Full Address on Sales Receipt")]
    public bool ShowCustomerFullAddressOnSalesReceipt { get; set; }

    [Description("ShowCustomerPhoneOnSalesReceipt")]
    public bool ShowCustomerPhoneOnSalesReceipt { get; set; }

    [Description("Show User on Sales Receipt")]
    public bool ShowUserOnSalesReceipt { get; set; }

    [Description("Show Register on Sales Receipt")]
    public bool ShowRegisterOnSalesReceipt { get; set; }

    [Description("Show Sales Rep on Sales Receipt")]
    public bool ShowSalesRepOnSalesReceipt { get; set; }

    [Description("Show printing dialog after picking")]
    public bool ShowPrintingDialogAfterPicking { get; set; }

    [Description("Hide Cases Labels on Ship Order")]
    public bool HideCasesLabelsOnShipOrder { get; set; }

    [Description("Selling raw materials")]
    public bool SellingRawMaterials { get; set; }

    /// <summary>
    /// UseUnitsOfMeasure here and IsSystemUsesUom further down are two separate bool properties;
    /// this type doesn't keep them equal.
    /// </summary>
    [Description("Use Units of Measure")]
    public bool UseUnitsOfMeasure { get; set; }

    [Description("On Item List Show UOM based on UOM setting (Sale Order)")]
    public bool OnItemListShowUomBasedOnSaleOrderSetting { get; set; }
     
    /// <summary>
    /// The name begins Thread while the label wording is Treat as Inventory; go by the property
    /// name when reading or binding it.
    /// </summary>
    [Description("Thread Assembly Item as Inventory if has stock")]
    public bool ThreadAssemblyItemAsInventoryIfHasStock { get; set; }

    /// <summary>
    /// ItemType is the aliased OMS.Shared.Common.Enums.Item enum; the label calls this the default
    /// item list type while the name says bucket.
    /// </summary>
    [Description("Default Item List Type")]
    public ItemType DefaultItemListBucket { get; set; }

    /// <summary>
    /// Only the id of the replacement item is kept; there is no matching object property for
    /// display as there is for the shipping methods.
    /// </summary>
    [Description("Default Replace On Sync Item")]
    public long? DefaultReplaceOnSyncItemId { get; set; }
    [Description("Prevent PO Request for Production Line Items")]
    public bool PreventPurchaseOrderRequestForProductionLineItems { get; set; }

    /// <summary>
    /// A non-nullable decimal, so a limit that was never set reads as 0 and can't be told apart
    /// from an explicit zero limit.
    /// </summary>
    [Description("Credit limit")]
    public decimal CustomerCreditLimit { get; set; }
    /// <summary>
    /// Plain int counts like this one and the print-copy settings below default to 0 when not set.
    /// </summary>
    [Description("Suggest PO Default Forecast Years")]
    public int SuggestPoDefaultForecastYears { get; set; }
    [Description("Print Copies for Route Paperwork")]
    public int PrintCopiesForRoutePaperwork { get; set; }
    [Description("Print Copies for Reverse Manifest")]
    public int PrintCopiesForReverseManifest { get; set; }

    [Description("Route settings: Print Invoice instead of Packing Slip")]
    public bool PrintInvoiceInsteadOfPackingSlipAtRoute { get; set; }
    [Description("Autocreate Route on Shipping Scheduled")]
    public bool AutoCreateRouteOnShippingScheduled { get; set; }
    [Description("Unschedule SHO after deleting Route")]
    public bool UnscheduleShipOrdersAfterDeletingRoute { get; set; }
    [Description("Add different Stop# for same addresses")]
    public bool AddDifferentStopNumberForSameAddresses { get; set; }

    [Description("Group Customer Credits with existing delivery stop")]
    public bool GroupCustomerCreditsWithDeliveryStop { get; set; }

    [Description("Group Ship Orders with same address into one stop")]
    public bool GroupShipOrdersWithSameAddressStop { get; set; }
    [Description("Pre-fill filter on Ship Order panel till tomorrow's date")]
    public bool PrefillFilterOnShipOrderPanelTillTomorrowDate { get; set; }
    [Description("Set Route as End Point by default")]
    public bool SetRouteAsEndPointByDefault { get; set; }
    [Description("Ask user for missing a Truck and/or Driver on Route")]
    public bool AskUserForMissingTruckAndOrDriverOnRoute { get; set; }

    /// <summary>
    /// The enum's zero member is the value of a new instance until something sets this.
    /// </summary>
    [Description("Default Delivery Date")]
    public DefaultDeliveryDate DefaultDeliveryDateForRoutesOnApp { get; set; }

    [Description("Schedule Route for tomorrow")]
    public bool ScheduleRouteForTomorrow { get; set; }

    /// <summary>
    /// Nullable, so null means no scheduled time, apart from the ScheduleRouteForTomorrow switch
    /// above; this type sets no unit for the number.
    /// </summary>
    [Description("Schedule Route for tomorrow: Scheduled time")]
    public double? ScheduleRouteForTomorrowTime { get; set; }

    /// <summary>
    /// Nullable decimal: null leaves the limit unset, whereas 0 is a real value.
    /// </summary>
    [Description("Limit In Stock Qty")]
    public decimal? LimitInStockQty { get; set; }

    [Description("Customer Credit. Create replacement order on Customer Credit")]
    public bool CustomerCreditShowCreateReplacementOrderPopup { get; set; }

    [Description("Customer Credit. Customer Credit Replacement Order Note Text")]
    public string CustomerCreditReplacementOrderNoteText { get; set; }

    /// <summary>
    /// The braces in this label are literal characters, not string interpolation, so the pattern
    /// text shows as written.
    /// </summary>
    [Description("Customer Credit. Number replacement orders as linked {rootSO}-R-N derivatives of their origin")]
    public bool CustomerCreditUseLinkedReplacementNumbering { get; set; }

    /// <summary>
    /// Like the label above, {originPO} here is literal text inside the Description string.
    /// </summary>
    [Description("Item Receipt. On damaged goods, always create a linked {originPO}-DR-N replacement PO draft")]
    public bool ItemReceiptDamageAlwaysCreateReplacementPoDraft { get; set; }

    [Description("Auto Apply Customer Credit to account")]
    public bool CustomerCreditAutoApplyOnAccount { get; set; }

    [Description("Show back to Vendor on Customer Credit")]
    public bool CustomerCreditShowBackToVendor { get; set; }

    [Description("Customer Credit. Sales Rep is mandatory")]
    public bool CustomerCreditSalesRepIsMandatory { get; set; }

    [Description("Do Not Prompt To Make a Refund on Customer Credit")]
    public bool CustomerCreditDoNotPromptMakeRefund { get; set; }

    [Description("Customer Credit. Require reason when deleting")]
    public bool CustomerCreditDeleteReasonRequired { get; set; }

    [Description("Can Create Receipt From Vendor Credit")]
    public bool CanCreateReceiptFromVendorCredit { get; set; }

    [Description("Return Date is empty by default on Vendor Credit")]
    public bool ReturnDateIsEmptyByDefaultOnVendorCredit { get; set; }

    [Description("Reduce Stock for Draft Vendor Credit")]
    public bool VendorCreditReduceStockOnDrafts { get; set; }

    /// <summary>
    /// The list has no initializer, so it is null rather than empty until assigned, unlike
    /// TroughPutDictionaryIds at the end of the class.
    /// </summary>
    [Description("Default Tag for Vendor Credit")]
    public List<LabelDto> DefaultVendorCreditTags { get; set; }

    [Description("Show Transfer Requests panel on save")]
    public bool ShowTransferRequestsPanelOnSave { get; set; }
    /// <summary>
    /// Draft and processed transfers each get their own DefaultTransferHeaderButtonAction value, so
    /// the two defaults can differ.
    /// </summary>
    [Description("Default Draft Transfer header action button")]
    public DefaultTransferHeaderButtonAction DefaultDraftTransferHeaderButtonAction { get; set; }

    [Description("Default Process Transfer header action button")]
    public DefaultTransferHeaderButtonAction DefaultProcessTransferHeaderButtonAction { get; set; }

    [Description("Show Transfer Request combine pop-up for the same request items")]
    public bool ShowTransferRequestCombinePopupForSameRequestItems { get; set; }

    [Description("Project phone is required")]
    public bool ProjectPhoneIsRequired { get; set; }

    /// <summary>
    /// All not-allowed phones live in one string; this type sets no separator or format for the
    /// entries.
    /// </summary>
    [Description("Not Allowed Phones")]
    public string WorkspaceNotAllowedPhones { get; set; }

    [Description("Group Journal Entry by Chart of Account")]
    public bool GroupJournalEntryByChartOfAccount { get; set; }

    [Description("Enable Work Order Quick Assembly")]
    public bool EnableWorkOrderQuickAssembly { get; set; }

    /// <summary>
    /// The property name spells Autocreate as one word; its type is a work-order enum.
    /// </summary>
    [Description("Autocreate Pallet Type")]
    public WorkOrderAutoCreatePalletType AutocreatePalletType { get; set; }

    [Description("Ticket Label Description")]
    public WorkOrderTicketLabelDescriptionType WorkOrderTicketLabelDescriptionType { get; set; }

    /// <summary>
    /// The label repeats the property name verbatim instead of readable text.
    /// </summary>
    [Description("AutoAllocateAndIncreaseSaleOrderQtyOnOverproductionProductionLine")]
    public bool AutoAllocateAndIncreaseSaleOrderQtyOnOverproductionProductionLine { get; set; }

    /// <summary>
    /// Item types are held as plain ints rather than an enum, so no member names travel with the
    /// values and the list is null until set.
    /// </summary>
    [Description("Production Line Item Types")]
    public List<int> ProductionLineItemTypes { get; set; }

    [Description("Don't allow overproducing / overreceiving Production Qty")]
    public bool DontAllowOverreceiveProductionLine { get; set; }

    [Description("Allow saving the images to the local storage")]
    public bool AllowSavingImagesToTheLocalStorageOnMobile { get; set; }

    /// <summary>
    /// A value of 3 here means three upcoming shipping days by default; null leaves the number
    /// unset.
    /// </summary>
    [Description("How many next shipping days show on quote requests by default")]
    public int? HowManyNextShippingDaysShowOnQuoteRequestsByDefault { get; set; }

    /// <summary>
    /// Nullable, so null means no start date; the DateTime kind isn't fixed by this type.
    /// </summary>
    [Description("Commission Report Start Date")]
    public DateTime? CommissionReportStartDate { get; set; }

    [Description("Displays Rescheduling date pop-up after changing the Schedule QTY")]
    public bool BulkSoPurchasingShowReschedulePopupAfterChangeQty { get; set; }

    /// <summary>
    /// Nullable count of days for rescheduling; null leaves it unset, apart from a set value of 0.
    /// </summary>
    [Description("Reschedule Day period")]
    public int? BulkSoPurchasingReScheduleDayPeriod { get; set; }

    [Description("Default Manifest PDF")]
    public DefaultManifestPdf DefaultManifestPdf { get; set; }

    [Description("Print Manifest")]
    public PrintShippingManifestType PrintShippingManifestType { get; set; }

    /// <summary>
    /// A nested settings object, null until assigned, so readers must allow for it being absent.
    /// </summary>
    [Description("Add Customer Settings")]
    public AddCustomerSettingsDto AddCustomerSettings { get; set; }

    [Description("Is System Use UOM")]
    public bool IsSystemUsesUom { get; set; }

    [Description("Use SKU for items")]
    public bool UseSKUForItems { get; set; }

    [Description("Auto generate SKU Numbers by Sequence")]
    public bool AutoGenerateSKUNumber { get; set; }

    [Description("Support Cash Register")]
    public bool SupportCashRegister { get; set; }

    /// <summary>
    /// The bank account is held both as this id and as the short-info object below, with no link
    /// kept between them.
    /// </summary>
    public long? DefaultBankChartOfAccountId { get; set; }

    /// <summary>
    /// As on the shipping methods, the display argument names the Name member of the referenced
    /// object.
    /// </summary>
    [Description("Default Bank Chart of Account")]
    [DisplayObject(displayName: "Name")]
    public ChartOfAccountShortInfoDto DefaultBankChartOfAccount { get; set; }

    [Description("Enable Date Preset Selector")]
    public bool DateSelector { get; set; }

    [Description("Prompt for shipping date control")]
    public bool PromptForShippingTime { get; set; }

    [Description("Enable Shipping Time")]
    public bool EnableShippingTime { get; set; }

    [Description("Acknowledgement Type")]
    public AcknowledgementType AcknowledgementType { get; set; }

    [Description("Add Customer Address on PO")]
    public bool UseCustomerAddressOnPo { get; set; }

    [Description("Hide Customer Name on ship to")]
    public bool HideCustomerNameOnShipTo { get; set; }

    [Description("Default Item Label Type on POS")]
    public LabelPrintType DefaultItemLabelTypeOnPOS { get; set; }

    [Description("Use Address Line 1 as Address Name")]
    public bool UseAddressLine1AsAddressName { get; set; }

    [Description("Show Customer Display name on Customer List")]
    public bool ShowCustomerDisplayNameOnCustomerList { get; set; }

    [Description("Show Customer Display name on Orders")]
    public bool ShowCustomerDisplayNameOnOrders { get; set; }

    [Description("Calculate Balance on Customers List")]
    public bool CalculateBalanceOnCustomersList { get; set; }

    [Description("Address Customer Name fill in from Ship To Customer Name")]
    public bool TakeCustomerNameFromShipTo { get; set; }

    [Description("Customer Phone is required")]
    public bool RequiredCustomerPhone { get; set; }

    [Description("Stop is required")]
    public bool RequiredCustomerStop { get; set; }

    [Description("Stop is required on Mobile")]
    public bool RequiredCustomerStopOnMobile { get; set; }

    [Description("Require Vendor Acknowledgment")]
    public bool RequireVendorAcknowledgment { get; set; }

    /// <summary>
    /// This flag and the merge-qty flag below are independent bools; this type doesn't stop both
    /// from being true at once.
    /// </summary>
    [Description("Auto add item to Existing PO as a new line")]
    public bool AutoAddItemToExistingPO { get; set; }

    [Description("Auto add item to Existing PO and merge item qty")]
    public bool AutoAddItemToExistingPOAndMergeQty { get; set; }

    [Description("Default Allocation Type")]
    public CompanySettingsAllocationType DefaultAllocationType { get; set; }

    /// <summary>
    /// This switch is paired with the period count and period type below, which together describe
    /// how far back purchases are checked.
    /// </summary>
    [Description("Automatically allocate from the same lot")]
    public bool AutomaticallyAllocateFromTheSameLot { get; set; }

    [Description("Use batch control")]
    public bool UseBatchControl { get; set; }

    /// <summary>
    /// A decimal count, so fractional periods such as 1.5 can be stored; it and the period type are
    /// nullable and can each be unset.
    /// </summary>
    [Description("Check Customer purchases for the previous period (count)")]
    public decimal? AutomaticallyAllocateFromTheSameLotPeriodCount { get; set; }

    /// <summary>
    /// A nullable enum: null leaves the period unit unset even when a count is given.
    /// </summary>
    [Description("Check Customer purchases for the previous period (type)")]
    public CompanySettingLotAllocationPeriodType? AutomaticallyAllocateFromTheSameLotPeriodType { get; set; }

    [Description("Don't automatically allocate from storage location")]
    public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }

    [Description("Automatically reserve items Qty on SO if stock was increased")]
    public bool SaleOrderAutomaticallyReserveItemsQtyIfStockWasIncreased { get; set; }

    /// <summary>
    /// This switch and the int? below share the same label text, so only their types separate them:
    /// the bool turns the rule on and the number holds the hours.
    /// </summary>
    [Description("Do not reserve after (in hours)")]
    public bool SaleOrderDoNotReserveAfterHours { get; set; }

    /// <summary>
    /// Nullable hours: null means no value, apart from the switch above; 24 here stores twenty-four
    /// hours.
    /// </summary>
    [Description("Do not reserve after (in hours)")]
    public int? SaleOrderDoNotReserveAfterHoursValue { get; set; }

    [Description("Display Check Stock status for Non-Orderable Items")]
    public bool SaleOrderDisplayCheckStockStatusForNonOrderableItems { get; set; }

    /// <summary>
    /// The enum's zero member is the default allocation logic of a new instance.
    /// </summary>
    [Description("Based Allocation Logic")]
    public CompanySettingBasedAllocationLogicType CompanySettingBasedAllocationLogicType { get; set; }

    [Description("Create Inventory Adjustment on Sale order")]
    public bool CreateInventoryAdjustmentOnSaleOrder { get; set; }

    [Description("Use Expenses for Customer Flow Orders")]
    public bool UseExpensesForCustomerFlowOrders { get; set; }

    [Description("Has Requirements")]
    public bool HasRequirements { get; set; }

    // Read by the item editor: the default carrier and service of new items.
    [Description("Preferred Carrier")]
    public PreferredCarrierSelectorDto PreferredCarrierSelector { get; set; }

    [Description("Use Categories")]
    public bool UseCategories { get; set; }

    [Description("Category Label")]
    public string CategoryLabel { get; set; }

    [Description("Order Forms By Item Category")]
    public bool OrderFormsByItemCategory { get; set; }

    [Description("Order Forms By Service Category")]
    public bool OrderFormsByServiceCategory { get; set; }

    /// <summary>
    /// A cash drawer port is held as a NameDto object, not as a number or string.
    /// </summary>
    [Description("Cash Drawer Port")]
    public NameDto CashDrawerPort { get; set; }

    [Description("Enable Picking Packing Logistics")]
    public bool EnablePickingPackingLogistics { get; set; }

    /// <summary>
    /// These settings by name, as the Excel templates read them.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public IDictionary<string, object> GeneralSettings => Newtonsoft.Json.Linq.JObject.FromObject(this).ToObject<Dictionary<string, object>>();

    // Read by the invoice quick view: its tax and discount columns and its group rows.
    [Description("Show Tax On Transactions")]
    public bool ShowTaxOnTransactions { get; set; }

    /// <summary>
    /// Separate from the tax switch above, so tax and discount columns can be shown independently.
    /// </summary>
    [Description("Show Discount On Transactions")]
    public bool ShowDiscountOnTransactions { get; set; }

    /// <summary>
    /// Name of a <see cref="OMS.Shared.Common.Enums.GroupExpandType"/> member: how grouped items are
    /// shown on orders.
    /// </summary>
    [Description("Group Item On Order")]
    public string GroupItemOnOrder { get; set; }

    /// <summary>
    /// A new instance leaves this false until set.
    /// </summary>
    [Description("Show Area")]
    public bool ShowArea { get; set; }

    [Description("Default Bank Account Alias Name")]
    public string DefaultBankAccountAliasName { get; set; }

    /// <summary>
    /// VendorTypeId, MarketId and the contact and sender ids that follow are nullable ids with no
    /// display object beside them.
    /// </summary>
    [Description("Vendor Type")]
    public long? VendorTypeId { get; set; }

    [Description("Provisional Folio")]
    public string ProvisionalFolio { get; set; }

    [Description("Market")]
    public long? MarketId { get; set; }

    [Description("Notification Main Contact")]
    public long? NotificationMainContactId { get; set; }

    [Description("Purchase Module Order Email Sender User")]
    public long? PurchaseModuleOrderEmailSenderUserId { get; set; }

    [Description("Sale Module Order Email Sender User")]
    public long? SaleModuleOrderEmailSenderUserId { get; set; }

    // Read by the container load quick view: the default of its print-currency choice.
    [Description("Print Currency")]
    public bool PrintCurrency { get; set; }

    /// <summary>
    /// Null until assigned; its two receiving switches are declared in ItemReceiptSettingsDto at
    /// the end of this file.
    /// </summary>
    [Description("Item Receipt Settings")]
    public ItemReceiptSettingsDto ItemReceiptSettings { get; set; }

    // Read by the point-of-sale add-item dialog: the markup of an item without a profit rate.
    [Description("Default Markup")]
    public decimal? DefaultMarkUp { get; set; }

    [Description("Print Packing Slip With Label By Default")]
    public bool PrintPackingSlipWithLabelByDefault { get; set; }

    [Description("Auto Picking and Packing on Pick & Generate Label")]
    public bool PickAndGenerateLabelAutoPickingAndPacking { get; set; }

    [Description("Auto Change Status on Pick & Generate Label")]
    public bool PickAndGenerateLabelAutoChangeStatus { get; set; }

    /// <summary>
    /// An enum choice; the zero member applies until set.
    /// </summary>
    [Description("How to Print on Pick & Generate Label")]
    public OrderPrintType PickAndGenerateLabelHowPrint { get; set; }

    [Description("Skip Allocated Quantity Validation On Pick Order")]
    public bool SkipAllocatedQuantityValidationOnPickOrder { get; set; }

    [Description("Allow Back Ordering")]
    public bool AllowBackOrdering { get; set; }

    [Description("Print Weight Information")]
    public bool PrintWeightInformation { get; set; }

    // Read by the invoice bulk payments screen: a customer with credit goes straight to payment.
    [Description("Use Payment Credit Hold")]
    public bool UsePaymentCreditHold { get; set; }

    // Read by the production line flow details: whether the secondary inputs (the secondary
    // description) are shown.
    [Description("Show Secondary Input Fields")]
    public bool ShowSecondaryInputFields { get; set; }

    // Read by the main view's settings notifications: how requests to change a serial-numbered
    // item into a SKU are handled.
    [Description("Serial Number To SKU Change Request Approval")]
    public OMS.Shared.Common.Enums.SnToSkuChangeRequestApprovalType SnToSkuChangeRequestApprovalType { get; set; }

    // Read by the production line scheduling: the department knives are produced in.
    [Description("Knives Production Department")]
    public NameDto KnivesProductionDepartment { get; set; }

    // Read by the work order editor: the dynamic dictionaries (machine types, sub-types) the
    // company uses on work orders.
    [Description("Work Order Dictionaries")]
    public IList<OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryDto> CompanyDictionaryForWorkOrder { get; set; }

    /// <summary>
    /// The pick-order options that follow are separate switches plus one pattern string, with no
    /// grouping object.
    /// </summary>
    [Description("Pick Order. Hide panel on whole order Increase except if picked 0 qty")]
    public bool PickOrderHidePanelWholeOrderIncreaseExceptIfPickedZeroQty { get; set; }

    [Description("Pick Order. Hide panel on partial order Increase except if picked 0 qty")]
    public bool PickOrderHidePanelPartialOrderIncreaseExceptIfPickedZeroQty { get; set; }

    [Description("Pick Order. Hide panel on Increase if no Decrease")]
    public bool PickOrderHidePanelOnIncreaseIfNoDecrease { get; set; }

    [Description("Pick Order. Hide panel on Decrease")]
    public bool PickOrderHidePanelOnDecrease { get; set; }

    [Description("Pick Order. Validate decreased items by SO row number")]
    public bool PickOrderValidateDecreaseItemByRowNumberSale { get; set; }

    [Description("Pick Order. Validate decreased items by TO row number")]
    public bool PickOrderValidateDecreaseItemByRowNumberTransfer { get; set; }

    /// <summary>
    /// Only the pattern text is stored; nothing in this type checks that it parses as a regular
    /// expression, and null leaves it unset.
    /// </summary>
    [Description("Pick Order. Allocated qty must not match (regular expression)")]
    public string PickOrderValidateAllocatedQtyRegex { get; set; }

    [Description("Pick Order. Hide panel on single item transaction")]
    public bool PickOrderHidePanelOnSingleItemTransaction { get; set; }

    [Description("Pick Order. Disable direct picking for pick orders with new items")]
    public bool PickOrderDisableDirectPickingForPickOrderWithNewItems { get; set; }

    // Read by the purchase order editor: the defaults of new lines added from sale and open orders.
    [Description("Sale Order Item Default Conflict Settings")]
    public IList<DefaultConflictSettingItemDto> SaleOrderItemDefaultConflictSettings { get; set; }

    /// <summary>
    /// Same element type as the sale-order list above, kept as a separate list; the label drops the
    /// Brief prefix the property name carries.
    /// </summary>
    [Description("Open Order Item Default Conflict Settings")]
    public IList<DefaultConflictSettingItemDto> BriefOpenOderItemDefaultConflictSettings { get; set; }

    /// <summary>
    /// The barcode-lookup description and title choices are two independent enums.
    /// </summary>
    [Description("Item Description From Barcode Lookup")]
    public ItemBcDescriptionToDescriptionType ItemBcDescriptionToDescriptionType { get; set; }

    [Description("Item Title From Barcode Lookup")]
    public ItemBcTitleToNameType ItemBcTitleToNameType { get; set; }

    [Description("Enable Sending Email / SMS")]
    public bool EnableSendingEmailSms { get; set; }

    [Description("Allow Zero Selling Price")]
    public bool AllowZeroSellingPrice { get; set; }

    /// <summary>
    /// A file model object for the default item image, null when none is set.
    /// </summary>
    [Description("Default Item Image")]
    public OMS.Models.Shared.Storage.FileModel DefaultImage { get; set; }

    /// <summary>
    /// Unlike the other display switches, this one is a bool?, so it has a third state, null,
    /// beside true and false.
    /// </summary>
    [Description("Show Customer Display Name")]
    public bool? ShowCustomerDisplayName { get; set; }

    /// <summary>
    /// The package item that case labels are packed in by default; none when no default is set.
    /// </summary>
    [Description("Default Package Item")]
    public OMS.Models.Shared.Item.Packaging.PackageItemDto DefaultPackageItem { get; set; }

    /// <summary>
    /// Ids of the custom dictionaries whose values an items upload carries through to the items.
    /// </summary>
    public List<long> TroughPutDictionaryIds { get; set; } = new();
}

/// <summary>
/// The receiving settings of the company: whether users may switch the open purchase order list
/// to all orders, and whether a purchase order with an invoice can be received.
/// </summary>
public class ItemReceiptSettingsDto
{
    /// <summary>
    /// A new instance leaves this false until set.
    /// </summary>
    [Description("Allow User To Change All Option")]
    public bool AllowUserToChangeAllOption { get; set; }

    /// <summary>
    /// A separate switch from the one above; the two can be set in any combination.
    /// </summary>
    [Description("Can Receive With Invoice From Purchase Order")]
    public bool CanReceiveWithInvoiceFromPurchaseOrder { get; set; }
}
