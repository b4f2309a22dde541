/*
 * Holds compile-time values shared by the application: regular-expression patterns for input
 * validation, a few numeric limits, validation and error messages, and the titles of screens,
 * dialogs and reports. Several messages and titles are composite format strings whose {0} or {1}
 * placeholders are filled by string.Format or a similar call, and some of those placeholders carry
 * a custom numeric format. Every member is a const, so its value is copied into each calling
 * assembly when that assembly is compiled, and every project that reads a changed value must be
 * rebuilt. The #region blocks only fold text in an editor and create no scope, so each name must
 * stay unique across the whole class whatever region it sits in.
 */
namespace OMS.Utils.Constants;

/// <summary>
/// Holds only const members, which are static by definition, so no instance is ever needed. The
/// class name repeats the last part of its namespace, so in code under OMS.Utils but outside
/// OMS.Utils.Constants the simple name Constants binds to the namespace, and members may have to be
/// written as Constants.Constants.Name.
/// </summary>
public class Constants
{
    public const int EmptyItemsCount = 35;
    public const int MaxLevel = 4;
    /// <summary>
    /// Character limit paired with QbMaxCharacters, whose text writes 4095 out literally; changing
    /// this number leaves that message unchanged.
    /// </summary>
    public const int MaxQbTextLength = 4095;
    public const int MaxPriceLevels = 26;
    public const int DESCRIPTION_LENGTH_5000 = 5000;

    /// <summary>
    /// The top-level | splits the whole pattern into two alternatives: one or more digits followed
    /// by a dot and one or two digits, or an optional group of a comma and one or two digits. There
    /// are no ^ or $ anchors.
    /// </summary>
    public const string DECIMAL_RULE = @"\d+(\.\d{1,2})|(\,\d{1,2})?";
    /// <summary>
    /// Anchored: an optional leading plus, then either digits with an optional dot or comma and any
    /// number of further digits, or a dot followed by digits. "+12,5", "7." and ".25" match, while
    /// "-3" and "1.2.3" do not.
    /// </summary>
    public const string POSITIVE_DECIMAL_RULE = @"^[+]?([0-9]+(?:[\.,][0-9]*)?|\.[0-9]+)$";
    /// <summary>
    /// Anchored, with + requiring at least one character. ASCII letters and digits pass, while a
    /// space, underscore or comma anywhere makes the whole value fail.
    /// </summary>
    public const string SKU_RULE = "^[a-zA-Z0-9-/.]+$";
    /// <summary>
    /// A single digit with no anchors or quantifier. With Regex.IsMatch, any input containing at
    /// least one digit, such as "a1", matches.
    /// </summary>
    public const string INTEGER_RULE = @"\d";
    /// <summary>
    /// Digits only and anchored. The * also lets a zero-length input match, and "007" passes
    /// because leading zeros are not checked.
    /// </summary>
    public const string POSITIVE_INTEGER_RULE = @"^[0-9]*$";
    /// <summary>
    /// Matches one character that is neither a digit nor a dot. Removing every match turns
    /// "$1,234.50" into "1234.50" but keeps every dot, so "1.2.3" stays as it is.
    /// </summary>
    public const string EXCLUDE_NON_POSITIVE_INTEGER_CHARACTERS_RULE = @"[^0-9.]";
    /// <summary>
    /// One or more digits and nothing else: "0" matches, while a zero-length input, "-1" and "1.5"
    /// do not.
    /// </summary>
    public const string ZERO_AND_MORE_RULE = @"^\d+$";
    /// <summary>
    /// The doubled backslash in this regular string yields \d. Exactly ten digits with no
    /// separators: "0123456789" matches, while "012-345-6789" or a leading +1 does not.
    /// </summary>
    public const string PHONE_NUMBER_RULE = "^\\d{10}$";
    /// <summary>
    /// ASCII letters and digits only, at least one of them. Accented letters, other scripts, spaces
    /// and punctuation all fail.
    /// </summary>
    public const string LETTERS_AND_NUMBERS_RULE = "^[a-zA-Z0-9]+$";
    /// <summary>
    /// \s admits tabs and line breaks as well as spaces, so a multi-line value can still match.
    /// </summary>
    public const string LETTERS_AND_NUMBERS_AND_SPACE_RULE = @"^[a-zA-Z0-9\s]+$";
    /// <summary>
    /// Same shape without digits: "New York" matches, "Route 66" does not.
    /// </summary>
    public const string LETTERS_AND_SPACE_RULE = @"^[a-zA-Z\s]+$";
    /// <summary>
    /// The leading hyphen is literal. \p{IsHebrew} and \p{IsCyrillic} are .NET named Unicode
    /// blocks, so Hebrew and Cyrillic text passes alongside ASCII letters, digits, spaces and dots,
    /// while an accented Latin letter such as é does not.
    /// </summary>
    public const string ALPHANUMERIC_RULE = @"^[-a-zA-Z0-9\p{IsHebrew}\p{IsCyrillic} .]+$";
    /// <summary>
    /// Same Unicode blocks as ALPHANUMERIC_RULE, but it takes any whitespace through \s and drops
    /// the dot, so "St. Mary" fails here.
    /// </summary>
    public const string ALPHANUMERIC_WITH_SPACE_RULE = @"^[-a-zA-Z0-9\s\p{IsHebrew}\p{IsCyrillic}]+$";
    /// <summary>
    /// Letters from ASCII, Hebrew and Cyrillic plus the hyphen. Digits and spaces fail, so a
    /// two-word value such as "New York" does not match.
    /// </summary>
    public const string ALPHABETS_RULE = @"^[-a-zA-Z\p{IsHebrew}\p{IsCyrillic}]+$";
    /// <summary>
    /// Needs at least two characters and no scheme. The last character comes from a narrower set
    /// that leaves out ?, !, :, comma, dot and semicolon, so "example.com/" matches but
    /// "example.com." does not; a space anywhere fails.
    /// </summary>
    public const string WEBSITE_RULE = @"^[-A-Za-z0-9+&@#/%?=~_|!:,.;]+[-A-Za-z0-9+&@#/%=~_|]$";
    /// <summary>
    /// Five digits with an optional hyphen and four more: "12345" and "12345-6789" match, while
    /// "1234" and "123456789" do not.
    /// </summary>
    public const string ZIPCODE_RULE = @"^\d{5}(-\d{4})?$";
    /// <summary>
    /// Words are runs of ASCII letters or characters from U+0080 to U+024F, a range that includes
    /// accented Latin letters such as é. Words are joined by a hyphen, a space, an apostrophe, or
    /// any one character followed by a space, so "Winston-Salem" and "St. Louis" match. Because
    /// both parts of the pattern are optional, a zero-length input matches too.
    /// </summary>
    public const string CITY_RULE = @"^([a-zA-Z\u0080-\u024F]+(?:. |-| |'))*[a-zA-Z\u0080-\u024F]*$";
    /// <summary>
    /// Exactly two ASCII letters in either case, so "ny" passes as well as "NY".
    /// </summary>
    public const string STATE_RULE = @"^[A-Za-z]{2}$";
    /// <summary>
    /// Same pattern as CITY_RULE, so the same letters, separators and zero-length case apply.
    /// </summary>
    public const string COUNTRY_RULE = @"^([a-zA-Z\u0080-\u024F]+(?:. |-| |'))*[a-zA-Z\u0080-\u024F]*$";
    /// <summary>
    /// One to three segments, each of which may hold one comma but must end with at least one
    /// character from the class, so a value can contain at most three commas and cannot end with
    /// one. \w covers letters, digits and underscore, so "12 Main St., Apt #4" matches.
    /// </summary>
    public const string Address_RULE = @"^([#.\w\s-]*,?[#.\w\s-]+){1,3}$";
    /// <summary>
    /// At least one character, with no colon or asterisk anywhere: "Shelf A" passes, while "A:B"
    /// and "A*" fail.
    /// </summary>
    public const string QB_SPECIAL_SYMBOLS_RULE = "^[^:*]+$";

    public const string INVENTORY_ORDER_BARCODE_MESSAGE = "Inventory Item here. Should be added after we scanned barcode";

    #region Applications

    public const string Application = "SquidERP";

    #endregion

    #region Messages

    public const string RequiredMessage = "Field is required.";
    public const string EmailIsNotUnique = "Email is not unique.";
    /// <summary>
    /// With an en-US culture, 0.##### prints at most five decimals and no group separator: 1234.5
    /// gives 1234.5 and 0.1234567 rounds to 0.12346.
    /// </summary>
    public const string MustBeGreaterThanRequested = "Must be greater or equals than requested quantity {0:0.#####}.";
    /// <summary>
    /// Same number format as MustBeGreaterThanRequested.
    /// </summary>
    public const string MustBeGreaterThanReceived = "Must be greater or equals than received quantity {0:0.#####}.";
    /// <summary>
    /// #,0.### adds group separators and up to three decimals: 1500.2 gives 1,500.2 and 1500 gives
    /// 1,500.
    /// </summary>
    public const string MustBeGreaterThanOverPayment = "Amount could not be less than {0:#,0.###}.";
    public const string DisplayNameIsNotUnique = "Display Name is not unique.";
    /// <summary>
    /// {0} has no format, so the argument's own ToString result is inserted.
    /// </summary>
    public const string MaxReturnValueInItemReceipt = "Only the {0} Available could be return.";
    public const string ValueShouldBeMoreZero = "Value should be more than 0.";
    public const string ValueCannotBeZero = "Value cannot be 0.";
    public const string MinItemReceiptReceivedOrReturnedQty = "Value can not be less than 1";
    public const string MinOrderLineItemQtyValidationMessage = "The quantity should be greater than zero";
    public const string QuantityNotNegative = "The quantity can't be negative";
    /// <summary>
    /// Takes two arguments, the lower bound as {0} and the upper bound as {1}.
    /// </summary>
    public const string CoefficientRangePatternMessage = "The coefficient should be between {0} and {1}.";
    public const string AccountNumberIsNotUnique = "Account Number is not unique.";
    public const string VendorPONumberIsNotUnique = "Vendor P.O.# is not unique.";
    public const string CustomerPONumberIsNotUnique = "Customer P.O.# is not unique.";
    public const string NumberIsNotUnique = "Number is not unique.";
    public const string ShipmentDateRangeErrorMessage = "Shipping Date must be equal or greater than Sales Order Date";
    public const string ArrivedDateErrorMessage = "Est. Arrive Date must be equal or greater than Departed Date";
    public const string DeliveryDateErrorMessage = "Sched. Delivery Date must be equal or greater than Est. Arrive Date";
    public const string DeliveryDateDepartedErrorMessage = "Sched. Delivery Date must be equal or greater than Departed Date";
    public const string AODateRangeErrorMessage = "Due Date must be equal or greater than AO Date";
    public const string BillDateRangeErrorMessage = "Due Date must be equal or greater than Bill Date";
    public const string ExpectedDateErrorMessage = "The Expected Date must be equal or greater than PO Date";
    public const string TheExpiredDateMustBeEqualOrGreatestThanCreatingVoucherDate = "The Expired Date must be equal or greatest than Creating Voucher Date";

    public const string NameIsNotUnique = "Name is not unique.";
    public const string SerialNumberIsNotUnique = "Serial # is not unique.";
    public const string CouponNumberIsNotUnique = "Coupon number is not unique.";
    public const string DocumentTypeIsNotUnique = "Brand and DocumentType is not unique.";
    public const string TypeIsNotUnique = "Type is not unique.";
    public const string ValueIsNotUnique = "Value is not unique.";
    public const string AbbreviationIsNotUnique = "Abbreviation is not unique.";
    public const string PhoneIsNotUnique = "Phone Number already exists in the system";
    /// <summary>
    /// Unlike the messages above that use 0.#####, this one adds group separators: 1234.5 gives
    /// 1,234.5.
    /// </summary>
    public const string MustBeGreaterOrEqualsThanInvoicedQty = "Must be greater or equals than invoiced quantity {0:#,0.#####}.";
    public const string MustBeGreaterOrEqualsThanShippedQty = "Must be greater or equals than shipped quantity {0:#,0.#####}.";
    #endregion

    /// <summary>
    /// Same #,0.##### format as MustBeGreaterOrEqualsThanInvoicedQty. It sits outside the Messages
    /// region, which changes nothing for callers.
    /// </summary>
    public const string MustBeGreaterOrEqualsThanPrintedQty = "Must be greater or equals than printed quantity {0:#,0.#####}.";

    public const string EmailRegEx = @"(?i)^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
    public const string EmailListRegEx = @"^(([a-zA-Z0-9_\-+\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,6}|[0-9]{1,3})(\]?)(\s*(;|,)\s*|\s*$))*$";

    public const string InvalidSaleDate = "Sales price - date starting must be a date before Sales price-date finished";
    public const string InvalidFillingDates = "Should be filled with both dates";

    public const string ItemOverviewTitle = "Item overview";
    
    #region Inventories
    
    public const string BulkAssignBrandsCategoriesToOrderItemsTitle = "Bulk Assign Brands / Categories to Order Items";
    
    public const string BulkDeleteTitle = "Bulk Delete";
    
    #endregion
    
    #region Customers

    public const string CustomersTitle = "Customers";
    /// <summary>
    /// Takes one argument, shown after "Customer: ".
    /// </summary>
    public const string CustomerEditTitle = "Customer: {0}";
    
    #endregion
    
    #region Sales Orders
    
    #region Sales Orders
    
    public const string SaleOrdersTitle = "Sale Orders";
    public const string ShipOrdersTitle = "Ship Orders";
    public const string ShippingScheduleTitle = "Shipping Schedule";
    public const string ECommerceShippingScheduleTitle = "Shipping for e-commerce";

    #endregion
    
    #region Customers
    
    /// <summary>
    /// Sits under a Customers region nested inside Sales Orders. Regions do not affect access, so
    /// it is still reached as a direct member of the class.
    /// </summary>
    public const string InvoicesTitle = "Invoices";

    #endregion
    
    #endregion
    
    #region Purchase Orders

    public const string PurchaseOrdersTitle = "Purchase Orders";
    public const string ContainerLoadTrackingTitle = "Shipment Load Tracking";
    public const string ItemReceiptsTitle = "Item Receipts";
    public const string VendorCreditsTitle = "Vendor Credits";
    public const string CustomerCreditsTitle = "Customer Credits";
    public const string BillsTitle = "Bills";

    #endregion

    #region Report
    
    public const string DailySalesSummary = "Daily Sales Order Summary";
    public const string SalesSummary = "Daily Sales Summary Report";
    public const string ItemSoldHistory = "Item Sold History";
    public const string ItemNotReservedQty = "Item Not Reserved Qty";
    public const string GiftCertificatesHistory = "Gift Certificates History";
    public const string VouchersHistory = "Vouchers history";
    public const string SalesTransactionReport = "Sales Transaction Report";
    public const string CustomerTransactionByItemDetail = "Customer Transaction by Item Detail";
    public const string TransactionTotalByPaymentType = "Sales Transactions by Payment Type";
    public const string TaxReport = "Tax Report";
    public const string DailySoldByVendor = "Daily Sold by Vendor";
    public const string SoldByVendor = "Sold by Vendor";
    public const string SalesByCustomerSummary = "Sales by Customer Summary";
    public const string SalesByCustomerDetail = "Sales by Customer Detail";
    public const string AvgDaysToPay = "Average Days to Pay";
    public const string SalesByItemSummary = "Sales by Item Summary";
    public const string SalesByItemDetail = "Sales by Item Detail";
    public const string CommissionReportByRep = "Commission report by Rep";
    public const string SalesByOrderDetails = "Sales by order details";
    public const string SalesByRepSummary = "Sales by Rep Summary";
    public const string SalesByRepDetail = "Sales by Rep Detail";
    public const string ItemDetailPAndLReport = "Item Detail P&L Report";
    public const string PaymentsByCustomerSummary = "Payments by Customer Summary";
    public const string DailyPaymentSummary = "Daily Payment Summary";
    public const string PaymentsByPaymentType = "Payments by Payment Type";
    public const string CollectionReport = "Collection Report";
    public const string PaymentsByCustomerDetail = "Payments by Customer Detail";
    public const string PaymentsByRepSummary = "Payments by Rep Summary";
    public const string PaymentsByRepDetail = "Payments by Rep Detail";
    public const string MerchantLog = "Merchant Logs";
    public const string MerchantOnlineTransactions = "Merchant Online Transactions";
    public const string PaymentsSummary = "Payments Summary";
    public const string ARAgingSummary = "A/R Aging Summary";
    public const string APAgingSummary = "A/P Aging Summary";
    public const string VendorBalanceSummary = "Vendor Balance Summary";
    public const string VendorBalanceDetail = "Vendor Balance Detail";
    public const string SalesAgingReport = "Sales aging report";
    public const string SalesByItemClassSummary = "Sales by Item Class Summary";
    public const string SalesByBrandSummary = "Sales by Brand Summary";
    public const string SalesByCustomerTypeSummary = "Sales by Customer Type Summary";
    public const string SaleOrderAndInvoicePaymentDifference = "Sale Order & Invoice payment difference";
    public const string SalesByCategorySummary = "Sales by Category Summary";
    /// <summary>
    /// SalesBySizeSummary and SalesByColorSummary hold identical text, so the word after "by" comes
    /// entirely from the argument supplied when formatting.
    /// </summary>
    public const string SalesBySizeSummary = "Sales by {0} Summary";
    public const string SalesByColorSummary = "Sales by {0} Summary";
    public const string SalesByDepartmentSummary = "Sales by Department Summary";
    public const string BillsByVendorSummary = "Bills by Vendor Summary";
    public const string BillsByVendorDetail = "Bills by Vendor Detail";
    public const string QbVendorReport = "Quick Books Vendor Report";
    public const string QbCustomerReport = "Quick Books Customer Report";
    public const string JournalCostCheckReport = "Journal Cost Check Report";
    public const string LandedCostJournalReport = "Landed Cost Journal Report";
    public const string QbAssetJournalSyncReport = "QB Asset-Journal Sync Report";
    public const string QbCustomerListReport = "Quick Books Customer List Report";
    public const string QbVendorListReport = "Quick Books Vendor List Report";
    public const string QbChartOfAccountReport = "Quick Books Chart Of Account Report";
    public const string QbItemReport = "Quick Books Item Report";
    public const string PaymentsByVendorSummary = "Payments by Vendor Summary";
    public const string PaymentsByVendorDetail = "Payments by Vendor Detail";
    public const string PaymentsDailyVendorSummary = "Daily Payments Summary Report for Vendors";
    public const string ItemReceiptsSummary = "Item Receipts Summary";
    public const string ItemReceiptsDetail = "Item Receipts Detail";
    public const string ReceivingByVendorSummary = "Receiving by Vendor Summary";
    public const string ReceivingByVendorDetail = "Receiving by Vendor Detail";
    public const string ReceivingByItemSummary = "Receiving by Item Summary";
    public const string ReceivingByItemDetail = "Receiving by Item Detail";
    public const string SltSummary = "SLT Summary";
    public const string SltDetail = "SLT Detail";
    public const string OpenDraftPurchaseOrders = "Open / Draft Purchase Orders";
    public const string PurchaseOrderRequests = "Purchase Order Requests";
    public const string OpenDraftSaleOrders = "Open / Draft Sale Orders";
    public const string InventoryDetails = "Inventory Details";
    public const string ItemScanLog = "Item Scan Log";
    public const string NegativeInventory = "Negative Inventory";
    public const string ExpirationDateReport = "Expiration Date Report";
    public const string InventoryAgingSummary = "Inventory Aging Summary";
    public const string InventoryAgingDetail = "Inventory Aging Detail";
    public const string InventoryCostManagement = "Inventory Cost Management";
    public const string PurchaseOrderItems = "Purchase Order Items";
    public const string InventoryValuationSummary = "Inventory Valuation Summary";
    public const string InventoryValuationDetail = "Inventory Valuation Detail";
    public const string StoreValuationSummary = "Store Valuation Summary";

    #endregion
    
    #region CRM
    
    public const string CrmTitle = "CRM";
    public const string FindItemsTitle = "Find Items";
    public const string OpportunitiesTitle = "Opportunities";
    public const string PurchaseScheduleTitle = "Purchase Schedule";

    #endregion
    
    #region Settings

    public const string DictionariesTitle = "Dictionaries";
    public const string TagTitle = "Tag";

    #endregion
    
    #region Managements

    public const string OrderChecklistTitle = "Order Checklist";
    /// <summary>
    /// These three share the display text "Current Availability" but are separate constants, so
    /// editing one does not change the others.
    /// </summary>
    public const string SaleOrderAllocationManagmentTitle = "Current Availability"; 
    public const string PointOfSaleAllocationManagementTitle = "Current Availability";
    public const string AssemblyOrderAllocationManagmentTitle = "Current Availability";

    #endregion
    
    #region Flows

    public const string FlowDetails = "Flow Details";
    public const string ManualTasksTitle = "Manual Tasks";
    public const string ManualTaskTitle = "Manual Task";
    public const string OrderEmailTemplateTitle = "Order Email / Message Template";
    public const string OrderEmailTemplatesTitle = "Order Email Templates";
    public const string InventoryAdjustment = "Inventory Adjustment";
    public const string InventoryCountRequest = "Inventory Count Request";
    public const string VendorCredit = "Vendor Credit";
    public const string WorkOrder = "Workorder";
    public const string ScanBom = "Scan BOM";
    public const string WorkOrderTemplate = "Workorder Template";
    public const string CustomerCredit = "Customer Credit";
    public const string JournalEntry = "Journal Entry";
    public const string Project = "Project";
    public const string ManageTask = "Manage Task";

    #endregion

    #region Dictionaries

    #region Customers

    public const string DepartmentTitle = "Department";
    
    #endregion

    #region Shipping

    public const string DriversTitle = "Drivers";
    public const string DriverTitle = "Driver";
    public const string TruckTypesTitle = "Truck Types";
    public const string PackageUnit = "Package Unit";
    public const string PackagingSettings = "Packaging Settings";
    public const string TruckTypeTitle = "Truck Type";
    public const string ZonesTitle = "Zones";
    
    #endregion
    
    #region Tag

    public const string BillTagsTitle = "Bill Tags";
    public const string CustomerCreditTagsTitle = "Customer Credit Tags";
    public const string InvoiceTagsTitle = "Invoice Tags";
    public const string PurchaseOrderTagsTitle = "Purchase Order Tags";
    public const string SaleOrderTagsTitle = "Sale Order Tags";
    public const string ShipOrderTagsTitle = "Ship Order Tags";
    public const string VendorCreditTagsTitle = "Vendor Credit Tags";
    public const string LeadTagsTitle = "Lead Tags";

    #endregion
    
    #region Vendors

    public const string VendorItemGroupsTitle = "Vendor Groups";
    public const string VendorItemGroupTitle = "Vendor Group";

    #endregion
    
    #region Orders

    public const string ShippingInstructionsTitle = "Shipping Instructions";
    public const string PaymentTermTitle = "Payment Term";
    
    #endregion
    
    #region Inventory

    public const string InventoryLocationTitle = "Location";
    public const string InventoryLocationsTitle = "Locations";
    public const string LocationMovementsTitle = "Location Movements";
    public const string ReportTitle = "Report";
    public const string SaleRepresentativeTitle = "Sale Representative";
    public const string ItemsTitle = "Items";
    #endregion

    #endregion

    #region Custom Fields

    public const string CustomDictionary = "Custom Dictionary";
    public const string DynamicDictionary = "Dynamic Dictionary";
    public const string AddNewValue = "Add new Value";

    #endregion

    #region Inventory
    
    public const string ItemLocationSearchTitle = "Item/Location Search";
    public const string ItemsQuickSearchTitle = "Items Quick Search";
    public const string CameraTitle = "Camera";
    public const string InventoryOverviewTitle = "Inventory Overview";
    /// <summary>
    /// Takes one argument after "Item: "; OrderChecklistOrderTitle below works the same way after
    /// "Checklist: ".
    /// </summary>
    public const string ItemInformationTitle = "Item: {0}";
    public const string OrderChecklistOrderTitle = "Checklist: {0}";

    public const string PrintItemLabelsTitle = "Print Item Labels";

    #endregion

    #region Item Pricing
    
    public const string ItemPricingTitle = "Item Pricing";

    #endregion

    #region Entities

    public const string VendorsTitle = "Vendors";
    public const string VendorInformationTitle = "Vendor: {0}";
    public const string NotesTitle = "Notes";
    public const string UserTitle = "User Information";
    public const string UserManagementTitle = "User Management";
    public const string NewContactTitle = "New Contact";
    public const string AssignItemPackageRuleTitle = "Assign package";
    
    #endregion

    #region Sales Orders

    public const string SalesOrderTitle = "Sales Order";
    public const string ScanItems = "Scan Items";
    public const string LogException = "Log Exception";
    public const string SalesOrderExpenseAllocationTitle = "Qty Allocation";
    public const string SalesOrderItemVariationsTitle = "Item Details";
    public const string ActionsManagerTitle = "Actions Manager";

    #endregion
    
    #region Bills

    public const string BillTitle = "Bill";

    #endregion

    #region Recevier Orders

    public const string ItemReceiptTitle = "Item Receipt";
    public const string ItemReceiptScanItemsTitle = "IRC Scan Items";
    public const string ScanLogsTitle = "View Logs";

    #endregion

    #region Invoices

    public const string InvoiceTitle = "Invoice";

    #endregion
    
    #region Purchase Orders

    public const string PurchaseOrderTitle = "Purchase Order";

    #endregion
    
    #region ProfitLoss

    public const string ProfitAndLoss = "Profit & Loss";
    public const string ItemSellingPriceHistory = "Item Selling Price History";
    public const string BulkItemPriceUpdate = "Bulk Price Update";
    public const string BulkItemPricing = "Bulk Item Pricing";
    public const string BulkCustomerPricing = "Bulk Customer Pricing";

    #endregion

    #region Ship Orders

    public const string ShipOrderTitle = "Ship Order";

    #endregion
    
    #region Cash Register

    public const string DashBoard = "Dashboard";

    #endregion

    #region Dashboard

    public const string Welcome = "Welcome";
    public const string UserTasks = "User Tasks";
    public const string Notifications = "Notifications";
    public const string FileStorage = "File Storage";
    public const string AddCheckTitle = "REFUND / NSF";
    public const string AddCreditCardChargeTitle = "CREDIT CARD CHARGE";
    public const string LinkExpenses = "Link Expenses";

    #endregion

    #region SideBar

    #region Settings

    public const string PrinterSettings = "Device Settings";
    public const string CompanySettings = "Company Settings";
    public const string NotificationSettings = "Notification Settings";
    public const string EmailLogs = "Email Logs";
    public const string CommissionSettings = "Commission Settings";
    public const string CommissionRulesMappings = "Commission Rules Mappings";
    public const string CommissionReport = "Commission Report";
    public const string CommissionEdit = "Rule Settings";
    public const string ECommerceSyncSettings = "E-commerce Sync Settings";
    public const string MerchantSettings = "Merchant Settings";
    public const string LtlSettings = "LTL Settings";
    public const string Offline = "Offline";
    public const string KeyboardShortcuts = "Keyboard Shortcuts";
    public const string QbSyncerSettings = "Qb Syncer Settings";
    public const string ShowJournalBasedSyncSettings = "Journal Based Sync Settings";
    public const string StoreMerchantSettings = "Store Merchant Settings";
    public const string SendEmail = "Send Email";
    public const string PickPreferences = "Pick Preferences";
    public const string InventoryTransactionHistory = "Transaction history";
    public const string WorkOrders = "Workorders";
    public const string AssemblyOrders = "Assembly Orders";
    public const string AssemblyOrder = "Assembly Order";
    public const string ProductionRequestList = "Production Management";

    #endregion
    
    #region Mi

    public const string CustomerAccountVerificationTitle = "Customer Account Verification";
    public const string AdminVerificationTitle = "Admin Verification";

    #endregion

    #region Entities Payment
    
    public const string Payments = "Payments";
    #endregion
    #region Entities Shipping

    public const string ItemShippingOrder = "Item Shipping";
    
    #endregion

    #region Cash Register
    
    public const string ChooseCashRegister = "Choose Cash Register";
    public const string PayOuts = "Cash Payout";
    public const string AddLot = "Add Lot";
    /// <summary>
    /// In a regular string \\ is one backslash, so the title shows as Manage Pallets\Lots.
    /// </summary>
    public const string ManageReceiving = "Manage Pallets\\Lots";
    public const string EndOfRegisterDay = "End Of Register Day";

    /// <summary>
    /// \" is an escaped quote character: formatting with Main gives View Balance for "Main" Cash
    /// Register, and the two titles below place their argument the same way.
    /// </summary>
    public const string ViewClosedCashRegister = "View Balance for \"{0}\" Cash Register";
    public const string CloseCashRegister = "Close \"{0}\" Cash Register";
    public const string OpenCashRegisterBalance = "\"{0}\" Balance";

    #endregion
    
    #endregion

    #region Approving dialog

    public const string PriceDiscount = "Price & Discount";
    public const string OrderDiscount = "Order Discount";

    #endregion

    #region Restocking Fee

    public const string RestockingFee = "Restocking Fee";

    #endregion
    
    #region Excel report validation messages
    
    /// <summary>
    /// string.Format(PercentRangeErrorFormat, 0, 100) gives "Percent should be in the range of 0 to
    /// 100." The two formats below take the same two arguments in the same order.
    /// </summary>
    public const string PercentRangeErrorFormat = "Percent should be in the range of {0} to {1}.";
    public const string IncrementRangeErrorFormat = "Increment should be in the range of {0} to {1}.";
    public const string MoveItemsRangeErrorFormat = "Move Qty should be in the range of {0} to {1}.";

    #endregion

    #region Checkout

    #region Inventory Transfer

    public const string TransferOrders = "Transfer Orders";

    #endregion

    #endregion

    #region Checkout

    #region Settings

    public const string QuoteRequests = "Quote Requests";
    /// <summary>
    /// The member is named Warehouses but the text shown is "Stores", so searching the interface
    /// text will not find the member name.
    /// </summary>
    public const string Warehouses = "Stores";
    public const string SuggestStock = "Suggest Stock";
    public const string SuggestTransfer = "Suggest Transfer";
    public const string SuggestPurchaseOrder = "Suggest PO";
    public const string Category = "Category";
    public const string AcknowledgementReason = "Approval Reason";
    public const string AttentionNeededReason = "Attention Needed Reason";
    public const string DeletionReason = "Deletion Reasons";
    public const string Performers = "Performers";
    public const string SalesRepresentatives = "Sales Representatives";
    public const string UnitOfMeasureSets = "Unit of Measure Sets";
    public const string QuoteRejectionReasons = "Quote Rejection Reasons";
    public const string Brand = "Brand";
    public const string TaxItems = "Tax Items";
    public const string TaxItem = "Tax Item";
    public const string TaxCodes = "Tax Codes";
    public const string TaxCode = "Tax Code";
    public const string NetColorSelector = "Net Color Selector";
    public const string TaxCodePriceSettings = "Tax Code Price Settings";

    #endregion

    #region Vendors

    public const string VendorExpenseList = "Vendor Expenses";
    public const string VendorExpenseEdit = "Vendor Expense";
    public const string TermsAndConditions = "Terms And Conditions";
    
    #endregion
    
    #region Pallet

    public const string Pallet = "Pallet / Box";
    public const string PalletList = "Pallets / Boxes";
    public const string ScanPallet = "Scan Pallet";
    public const string AllPalletDetails = "All Pallet Details";
    public const string BulkCreatePallets = "Bulk Create Pallets";
    public const string AssignPallet = "Assign Pallet";
    public const string BulkAssignPallet = "Bulk Assign Pallet";
    public const string ShipByPallets = "Ship By Pallets";
    public const string ReceiveByPallets = "Receive By Pallets";

    #endregion
    #region Entities

    public const string UserTaskType = "Task Type";

    #endregion

    #region Dictionaries
    public const string ItemClass = "Item Class";

    
    public const string ChartOfAccounts = "Chart of Accounts";
    public const string PaymentTerms = "Payment Terms";
    public const string Currencies = "Currencies";
    public const string Tags = "Tags";
    public const string DutyTariff = "Duty and Tariff";

    #endregion
    #endregion

    #region Admin

    #region User

    public const string UserGroup = "User Group";

    #endregion

    #endregion

    #region Orders

    public const string ArchiveItem = "Archive Item";
    public const string ArchiveItems = "Archive Items";
    public const string ArchiveItemSearch = "Archive Item Search";
    public const string CustomerRestriction = "Customer Restriction";
    public const string OrderPaymentTerms = "Order Payment Terms";
    #endregion

    #region Entities

    public const string Country = "Country";
    public const string Carrier = "Carrier";
    public const string CarrierGroup = "Carrier Groups";
    public const string ShipmentPort = "Shipment Port";
    public const string ShipmentContainer = "Shipment Container Size";
    #endregion
    #region Expense template

    public const string ExpenseTemplate = "Expense Template";
    public const string ExpenseTemplates = "Expense Templates";

    #endregion

    #region POS

    public const string PointOfSaleTitle = "Point of Sale";
    public const string MirrorScreenTitle = "Miror Screen";

    #endregion

    #region Customer types
    public const string CustomerTypes = "Customer Types";
    public const string CustomerType = "Customer Type";
    public const string ApplyCustomerType = "Apply Customer Type";

    #endregion

    #region Inventory adjustment
    public const string InventoryAdjustmentCost = "Inventory Adjustment Cost";
    #endregion

    #region Vendor types
    public const string VendorTypes = "Vendor Types";
    public const string VendorType = "Vendor Type";
    #endregion

    /// <summary>
    /// The # is literal text outside the placeholder: an argument of 3 gives "Ship to #3".
    /// </summary>
    public const string ShipToName = "Ship to #{0}";

    public const string CustomerBalanceSummary = "Customer Balance Summary";
    public const string CustomerBalanceDetail = "Customer Balance Detail";

    #region Daily Transaction Report
    public const string DailyTransactionReport = "Daily Transaction Report";
    public const string POSDailyTransactionReport = "POS Daily Transaction Report";
    public const string EcommerceDailyTransactionReport = "E-commerce Daily Transaction Report";
    #endregion

    public const string DailyTransactionSyncSetting = "Daily transaction sync setting";
    public const string DailyVendorTransactionSyncSetting = "Order Total Sync setting";
    public const string DailyEcommerceTransactionSettings = "E-commerce Daily transaction sync setting";

    #region Daily Store Summary Report
    public const string DailyStoreSummaryReport = "Daily Store Summary Report";
    #endregion

    #region Sales By Store Summary Report
    public const string SalesByStoreSummaryReport = "Sales By Store Summary Report";
    #endregion

    public const string EndOfDayRegister = "End of Day Register";

    public const string RegisterDetail = "Register Detail";
    public const string OrderDeleteLogs = "Order Delete Logs";
    #region Deposit List
    public const string DepositListTitle = "Deposit List";
    #endregion
    public const string PointOfSaleCreateVendorCreditByReturnTitle = "Create Vendor Credit";
    public const string ReportChecker = "Squid Company Doctor";
    public const string GenerateInvoice = "Generate Invoice";
    /// <summary>
    /// #,0.## groups thousands and rounds to two decimals. With an en-US culture, 1234.567 gives
    /// "Should not be more than 1,234.57".
    /// </summary>
    public const string ShouldNotBeMoreThan = "Should not be more than {0:#,0.##}";
    public const string FormBuilder = "Form Builder";
    public const string DimensionList = "Dimensions";
    public const string DimensionEdit = "Dimension: {0}";
    public const string HeaderItem = "Header";
    /// <summary>
    /// The 4095 here is typed into the text and is not read from MaxQbTextLength.
    /// </summary>
    public const string QbMaxCharacters = "4095 QB characters maximum was reached";
    public const string Authorization = "Authorization";
    public const string ItemNotFound = "Item not found";
    public const string ItemNotFoundPleaseReloadIt = "Item not found. Please reload it.";
    public const string DiscountCampaignItemAlreadyExist = "Selected Item already exists in Campaign";
    public const string DiscountCampaignCustomerAlreadyExist = "Selected Customer already exists in Campaign";
    public const string SalesTaxItemCanNotBeAdded = "Sales tax item cannot be added to the order and synced to QB";
    public const string SplitShipQtyByPercentTitle = "Split Ship Qty by Percent";
    public const string CannotAllocateFromStorageLocation = "You cannot allocate from a storage location. To allocate quantity, create a movement and restock the pick location.";
    public const string CannotCreateAdjustmentToStorageLocation = "You cannot create adjustment for a storage location.";
    /// <summary>
    /// The quotes are typographic characters, not ASCII quotes, so they need no escaping in the
    /// string.
    /// </summary>
    public const string ShippingToRequiredErrorMessage = "“Shipping To” field is required";
    public const string MergeCustomers = "Merge Customers";
    /// <summary>
    /// The four footer notes differ only in whether each side is a customer or a vendor; FROM and
    /// TO are capitalised in the text itself.
    /// </summary>
    public const string JournalCustomerToCustomerFooterNote = "This will move an existing credit balance from the FROM customer to the TO customer.";
    public const string JournalCustomerToVendorFooterNote = "This will move an existing credit balance from the FROM customer to the TO vendor.";
    public const string JournalVendorToCustomerFooterNote = "This will move an existing credit balance from the FROM vendor to the TO customer.";
    public const string JournalVendorToVendorFooterNote = "This will move an existing credit balance from the FROM vendor to the TO vendor.";
    public const string ExistingSaleOrders = "Existing SO";
    public const string AltSalesRepValidationMessage = "Alt. Rep cannot be the same as Main Sales Rep.";
    public const string DefaultPdfPrinter = "Microsoft Print to PDF";
}
