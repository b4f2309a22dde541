/*
 * Assigns a fixed int code to each kind of business record, from orders and their lines to
 * journals, settings, notifications and master data. Up to two text attributes sit on each member:
 * Description holds a short code or label, and Name holds a display name. The enum has no logic of
 * its own. The attributes are metadata that only reflection reads, while casts, ToString and
 * Enum.Parse work with the number and the identifier alone. Comparisons and casts go by number, so
 * a member's value is its identity, and its text is neither unique nor always present.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Numeric values are explicit and not contiguous, so existing numbers must stay fixed and a
    /// new member needs an unused value. Skipped values include 27 to 29, 40, 44 and 99.
    /// </summary>
    public enum BusinessObjectType
    {
        /// <summary>
        /// None is -1, so default(BusinessObjectType) is PurchaseOrder (0), not None. An unset
        /// field therefore reads as a purchase order.
        /// </summary>
        [Description("None")]
        [Name("None")]
        None = -1,
        /// <summary>
        /// Values 0 to 26 run without gaps and each is written explicitly, so moving one of these
        /// lines does not change its number.
        /// </summary>
        [Description("PO")]
        [Name("Purchase Order")]
        PurchaseOrder = 0,
        [Description("PR")]
        [Name("Purchase Order Request")]
        PurchaseOrderRequest = 1,
        /// <summary>
        /// DropShipPurchaseOrder (737) is a separate member with its own long Description, so a
        /// test for value 2 does not match it.
        /// </summary>
        [Description("DS")]
        [Name("Drop Ship Purchase Order Request")]
        DropShipPurchaseOrderRequest = 2,
        [Description("SO")]
        [Name("Sale Order")]
        SaleOrder = 3,
        [Description("B")]
        [Name("Bill")]
        Bill = 4,
        [Description("SHO")]
        [Name("Ship Order")]
        ShipOrder = 5,
        [Description("I")]
        [Name("Invoice")]
        Invoice = 6,
        [Description("Consignment")]
        [Name("Consignment")]
        Consignment = 7,
        [Description("IRC")]
        [Name("Item Receipt")]
        ItemReceipt = 8,
        /// <summary>
        /// Description "CR" is shared with CashRegister, so a lookup from the short code back to a
        /// member cannot tell these two apart.
        /// </summary>
        [Description("CR")]
        [Name("Customer Credit")]
        CustomerCredit = 9,
        [Description("IRT")]
        [Name("Item Return")]
        ItemReturn = 10,
        [Description("ADJ")]
        [Name("Adjustment")]
        Adjustment = 11,
        [Description("II")]
        [Name("Invoice Item")]
        InvoiceItem = 12,
        [Description("BI")]
        [Name("Bill Item")]
        BillItem = 13,
        [Description("RCI")]
        [Name("Receipt Item")]
        ReceiptItem = 14,
        [Description("AO")]
        [Name("Assembly Order")]
        AssemblyOrder = 15,
        [Description("IS")]
        [Name("Item Shipping")]
        ItemShippingOrder = 16,
        [Description("P")]
        [Name("Payment")]
        Payment = 17,
        /// <summary>
        /// The short code "CPO" does not follow the initials of the member name. Codes here cannot
        /// be derived from identifiers and have to be read from the attribute.
        /// </summary>
        [Description("CPO")]
        [Name("Pay Out")]
        PayOut = 18,
        [Description("Check")]
        [Name("Check")]
        Check = 19,
        [Description("VC")]
        [Name("Vendor Credit")]
        VendorCredit = 20,
        [Description("CR")]
        [Name("Cash Register")]
        CashRegister = 21,
        /// <summary>
        /// The Name is only "Quote", while a separate member Quote (161) has no attributes.
        /// Enum.Parse("Quote") therefore gives 161, not this value 22, because parsing matches
        /// identifiers and never Name text.
        /// </summary>
        [Description("VQ")]
        [Name("Quote")]
        VendorQuote = 22,
        [Description("QR")]
        [Name("Tender Order")]
        TenderOrder = 23,
        /// <summary>
        /// From here on many Description values are full phrases with spaces rather than short
        /// codes. Code that reads Description cannot assume a fixed length or letters only.
        /// </summary>
        [Description("User Task")]
        [Name("User Task")]
        UserTask = 24,
        [Description("SOI")]
        [Name("Sale Order Item")]
        SaleOrderItem = 25,
        [Description("Quote Request")]
        [Name("Quote Request")]
        CustomerQuote = 26,
        /// <summary>
        /// Description "D" is shared with Deposit, and "P" is shared by Payment and VendorPayment.
        /// Short codes are not unique keys.
        /// </summary>
        [Description("D")]
        [Name("Discount")]
        Discount = 30,
        [Description("POI")]
        [Name("Purchase Order Item")]
        PurchaseOrderItem = 31,
        [Description("D")]
        [Name("Deposit")]
        Deposit = 32,
        [Description("T")]
        [Name("Transfer Fund")]
        TransferFund = 33,
        [Description("DI")]
        [Name("Deposit Item")]
        DepositItem = 34,
        [Description("CRI")]
        [Name("Customer Credit Item")]
        CustomerCreditItem = 35,
        [Description("BE")]
        [Name("Bill Expense")]
        BillExpense = 36,
        [Description("IRCI")]
        [Name("Item Receipt Item")]
        ItemReceiptItem = 37,
        [Description("VCI")]
        [Name("Vendor Credit Item")]
        VendorCreditItem = 38,
        [Description("SHOI")]
        [Name("Ship Order Item")]
        ShipOrderItem = 39,
        [Description("VQI")]
        [Name("Vendor Quote Item")]
        VendorQuoteItem = 41,
        [Description("W")]
        [Name("Work Order")]
        WorkOrder = 42,
        /// <summary>
        /// "QRI" follows TenderOrder's code "QR" rather than this member's name.
        /// </summary>
        [Description("QRI")]
        [Name("Tender Order Item")]
        TenderOrderItem = 43,
        /// <summary>
        /// The member is named VendorPayment but its display name is "Bill Payment", so code and UI
        /// use different words for the same value.
        /// </summary>
        [Description("P")]
        [Name("Bill Payment")]
        VendorPayment = 45,
        [Description("ISOI")]
        [Name("Item Shipping Order Item")]
        ItemShippingOrderItem = 46,
        [Description("Available Order")]
        [Name("Available Order")]
        AvailableOrder = 47,
        [Description("Rate Quote")]
        [Name("Rate Quote")]
        RateQuote = 48,
        [Description("Restocking Fee")]
        [Name("Restocking Fee")]
        RestockingFeeItem = 49,
        [Description("VCE")]
        [Name("Vendor Credit Expense")]
        VendorCreditExpense = 50,
        [Description("ES")]
        [Name("Estimate")]
        Estimate = 51,
        [Description("APR")]
        [Name("Production Request")]
        ProductionRequest = 52,
        [Description("CO")]
        [Name("Change Order")]
        ChangeOrder = 53,
        [Description("TO")]
        [Name("Transfer Order")]
        TransferOrder = 54,
        /// <summary>
        /// Description and Name are both "Item", the same text as the identifier. Item is distinct
        /// from ItemDetail (827), GroupItem (741) and the many line-level "Item" members.
        /// </summary>
        [Description("Item")]
        [Name("Item")]
        Item = 55,
        [Description("Vendor Item")]
        [Name("Vendor Item")]
        VendorItem = 56,
        [Description("Sale Order Requirement Item")]
        [Name("Sale Order Requirement Item")]
        SaleOrderRequirementItem = 57,
        /// <summary>
        /// The identifier is Inventory but both attributes say "Inventory Entity", so matching the
        /// identifier against the attribute text fails.
        /// </summary>
        [Description("Inventory Entity")]
        [Name("Inventory Entity")]
        Inventory = 58,
        [Description("IC")]
        [Name("Inventory Count Order")]
        InventoryCountOrder = 59,
        /// <summary>
        /// Description "Emailtemplate" and Name "Email Template" differ in spacing and case. An
        /// ordinal comparison of one against the other does not match.
        /// </summary>
        [Description("Emailtemplate")]
        [Name("Email Template")]
        EmailTemplate = 60,
        /// <summary>
        /// The identifier is JournalEntry while the Name is "General Journal". The code "JE"
        /// follows the identifier.
        /// </summary>
        [Description("JE")]
        [Name("General Journal")]
        JournalEntry = 61,
        /// <summary>
        /// Displayed as "Shipment Load Tracking" with code "SLT". ShipmentLoadTracking (502) and
        /// ContainerLoadTracking (560) are different values without attributes, so a lookup by this
        /// display text lands on 62, not on either of them.
        /// </summary>
        [Description("SLT")]
        [Name("Shipment Load Tracking")]
        ContainerLoadOrder = 62,
        /// <summary>
        /// The Description is the identifier with no spaces, so it matches what ToString returns
        /// for this value.
        /// </summary>
        [Description("ContainerLoadOrderItem")]
        [Name("ContainerLoadOrderItem")]
        ContainerLoadOrderItem = 63,
        [Description("Vendor")]
        [Name("Vendor")]
        Vendor = 64,
        [Description("BO")]
        [Name("Brand Opportunity")]
        BrandOpportunity = 65,
        [Description("PC")]
        [Name("Pick Order")]
        PickOrder = 66,
        [Description("Pick Order Item")]
        [Name("Pick Order Item")]
        PickOrderItem = 67,
        [Description("Inventory Count Order Item")]
        [Name("Inventory Count Order Item")]
        InventoryCountOrderItem = 68,
        [Description("Brand Overview")]
        [Name("Brand Overview")]
        BrandOverview = 69,
        [Description("Customer Statement")]
        [Name("Customer Statement")]
        CustomerStatement = 70,
        [Description("Inventory Offer")]
        [Name("Inventory Offer")]
        InventoryOffer = 71,
        [Description("Customer")]
        [Name("Customer")]
        Customer = 72,
        [Description("TR")]
        [Name("Transfer Request")]
        TransferRequest = 73,
        /// <summary>
        /// The Name "Transaction Order Item" does not repeat the identifier TransferOrderItem. Only
        /// the code "TO-I" links this value to TransferOrder.
        /// </summary>
        [Description("TO-I")]
        [Name("Transaction Order Item")]
        TransferOrderItem = 74,
        [Description("Credit Card Charge")]
        [Name("Credit Card Charge")]
        CreditCardCharge = 75,
        /// <summary>
        /// The identifier says ItemReceiptScan but both attributes say "Item Scan".
        /// </summary>
        [Description("Item Scan")]
        [Name("Item Scan")]
        ItemReceiptScan = 76,
        [Description("Credit Card Credit")]
        [Name("Credit Card Credit")]
        CreditCardCredit = 77,
        [Description("Work Order Task")]
        [Name("Work Order Task")]
        WorkOrderTask = 78,
        /// <summary>
        /// Description "QR" is also used by TenderOrder, and the name "Quote Request" is also used
        /// by CustomerQuote.
        /// </summary>
        [Description("QR")]
        [Name("Quote Request")]
        QuoteRequest = 79,
        [Description("Item Barcode")]
        [Name("Item Barcode")]
        ItemBarcode = 80,
        [Description("Gift Card")]
        [Name("Gift Card")]
        GiftCard = 81,
        [Description("Channel Listing")]
        [Name("Channel Listing")]
        ChannelListing = 82,
        /// <summary>
        /// The identifier is SaleRep, the code is "REP" and the Name is "Sales Representative", so
        /// all three texts differ.
        /// </summary>
        [Description("REP")]
        [Name("Sales Representative")]
        SaleRep = 83,
        [Description("Assembly Order Item")]
        [Name("Assembly Order Item")]
        AssemblyOrderItem = 84,
        [Description("UOM")]
        [Name("Unit of Measurement")]
        UOM = 85,
        /// <summary>
        /// The display name is the same as UOM's, so both members show as "Unit of Measurement" in
        /// lists.
        /// </summary>
        [Description("UOMMapper")]
        [Name("Unit of Measurement")]
        UOMMapper = 86,
        [Description("QBS")]
        [Name("QuickBooks Syncer")]
        QuickBooksSyncer = 87,
        /// <summary>
        /// Members without a Description attribute have no short code. Any code reading Description
        /// must handle that attribute being absent.
        /// </summary>
        [Name("Sale Order Expense")]
        SaleOrderExpense = 88,
        /// <summary>
        /// Movement, StockMovement (613) and StockMove (710) are three different values. Movement
        /// carries only a Name, and the other two carry only a Description.
        /// </summary>
        [Name("Movement")]
        Movement = 89,
        [Name("Voucher")]
        Voucher = 90,
        [Name("Discount Campaign")]
        DiscountCampaign = 91,
        [Name("Ltl Settings")]
        LtlSettings = 92,
        [Name("Shipping Company Settings")]
        ShippingCompanySettings = 93,
        [Name("Pallet")]
        Pallet = 94,
        [Description("PLR")]
        [Name("Production Line Request")]
        ProductionLineRequest = 95,
        [Description("Work Order Ticket")]
        [Name("Work Order Ticket")]
        WorkOrderTicket = 96,
        /// <summary>
        /// Route, RouteStop (128), RoutePickup (168) and ShippingRoute (176) are separate values
        /// with no numeric link between them.
        /// </summary>
        [Name("Route")]
        Route = 97,
        [Name("Dictionaries")]
        Dictionaries = 98,
        [Name("Mobile App")]
        MobileApp = 100,
        [Name("Report")]
        Report = 101,
        [Name("Archive Item")]
        ArchiveItem = 102,
        [Name("Carton CBM Rule")]
        CartonCBMRule = 103,
        /// <summary>
        /// Description "Customer Invite" and Name "Invite Customer" put the same words in opposite
        /// order, so text matching has to pick one attribute.
        /// </summary>
        [Description("Customer Invite")]
        [Name("Invite Customer")]
        InviteCustomer = 104,
        [Name("Tax Code")]
        TaxCode = 105,
        [Name("Tax Item")]
        TaxItem = 106,
        [Name("Item Receipt Unique Id")]
        ItemReceiptUniqueId = 107,
        /// <summary>
        /// Shares "TO" with TransferOrder, and "PC" below is shared by PickOrder and two
        /// notification kinds.
        /// </summary>
        [Description("TO")]
        [Name("Transfer Order Email Notification")]
        TransferOrderEmailNotification = 108,
        [Description("COA")]
        [Name("Chart of Accounts")]
        ChartOfAccounts = 109,
        [Description("Customer General")]
        [Name("Customer General")]
        CustomerGeneral = 110,
        [Description("Invoice Expense")]
        [Name("Invoice Expense")]
        InvoiceExpense = 111,
        [Description("Dimension")]
        [Name("Dimension")]
        Dimension = 112,
        [Description("Dimension Value")]
        [Name("Dimension Value")]
        DimensionValue = 113,
        [Description("Bill of Material")]
        [Name("Bill of Material")]
        BillOfMaterial = 114,
        [Description("PC")]
        [Name("Pick Order Email Notification")]
        PickOrderEmailNotification = 115,
        [Description("Order Checklist")]
        [Name("Order Checklist")]
        OrderChecklist=116,
        [Description("Project")]
        [Name("Project")]
        Project = 117,
        /// <summary>
        /// The identifier spells "Quickbooks" with a lowercase b, unlike QuickBooksSyncer (87).
        /// Enum.Parse is case-sensitive unless told to ignore case, so the exact spelling matters.
        /// </summary>
        [Name("Quickbooks Syncer Settings")]
        QuickbooksSyncerSettings=118,
        [Description("Item Upload")]
        [Name("Item Upload")]
        ItemUpload = 119,
        [Description("Workspace")]
        [Name("Workspace")]
        Workspace = 120,
        [Description("Item List")]
        [Name("Item List")]
        ItemList = 121,
        [Description("Customer Payment Link")]
        [Name("Customer Payment Link")]
        CustomerPaymentLink=122,
        [Description("File")]
        [Name("File")]
        File = 123,
        [Description("Workspace Lead")]
        [Name("Workspace Lead")]
        Lead = 124,
        [Description("Company Settings")]
        [Name("Company Settings")]
        CompanySettings=125,
        /// <summary>
        /// The Description "Bill Landed Cost Journal Entry" is longer than the Name "Bill Landed
        /// Cost". Description is not always the shorter of the two texts.
        /// </summary>
        [Description("Bill Landed Cost Journal Entry")]
        [Name("Bill Landed Cost")]
        BillLandedCost = 126,
        [Description("Workspace Reminder / Task")]
        [Name("Workspace Reminder / Task")]
        WorkspaceReminder = 127,
        /// <summary>
        /// Name comes before Description here. The order of attributes on a member has no effect on
        /// reading either one.
        /// </summary>
        [Name("Route Stop")]
        [Description("Route Stop")]
        RouteStop = 128,
        [Description("Item Master Settings")]
        [Name("Item Master Settings")]
        ItemMasterSettings=129,
        [Description("PC")]
        [Name("Pick Order Stock Email Notification")]
        PickOrderStockEmailNotification = 130,
        [Description("Invoice Journal")]
        [Name("Invoice Journal")]
        InvoiceJournal = 131,
        [Description("Sales Receipt")]
        [Name("Sales Receipt")]
        SalesReceipt = 132,
        [Description("CustomerCredit Journal")]
        [Name("CustomerCredit Journal")]
        CustomerCreditJournal = 133,
        [Description("Bulk Invoices")]
        [Name("Bulk Invoices")]
        BulkInvoices  = 134,
        [Description("Driver Arrival Notification")]
        [Name("Driver Arrival Notification")]
        DriverArrivalNotification = 135,
        [Description("Bulk SO Purchasing")]
        [Name("Bulk SO Purchasing")]
        BulkSOPurchasing  = 136,
        [Description("Inventory Adjustment Journal")]
        [Name("Inventory Adjustment Journal")]
        InventoryAdjustmentJournal = 137,
        [Description("Recurring Order")]
        [Name("Recurring Order")]
        RecurringOrder = 138,
        [Description("Item Stock Re-Creation")]
        [Name("Item Stock Re-Creation")]
        ItemStockReCreation  = 139,
        [Description("Call")]
        [Name("Call Event")]
        CallEvent  = 140,
        [Description("Safety Stock Digest")]
        [Name("Safety Stock Digest")]
        SafetyStockDigest = 141,
        [Description("Customer Order Updates")]
        [Name("Customer Order Updates")]
        CustomerOrderUpdates = 142,
        [Description("ContainerLoadOrderExpense")]
        [Name("ContainerLoadOrderExpense")]
        ContainerLoadOrderExpense = 143,
        [Description("Payment Request")]
        [Name("Payment Request")]
        PaymentRequest = 144,
        [Description("Collection Activity")]
        [Name("Collection Activity")]
        CollectionActivity = 145,
        [Description("Payment Arrangement")]
        [Name("Payment Arrangement")]
        PaymentArrangement = 146,
        [Description("Vendor Credit Landed Cost Journal Entry")]
        [Name("Vendor Credit Landed Cost")]
        VendorCreditLandedCost = 147,
        /// <summary>
        /// From here members start to carry neither attribute, so a reflected Description or Name
        /// lookup finds nothing and only the identifier, such as "BillCustomerCredit", is left as
        /// text. Values 148, 150 and 152 are not assigned.
        /// </summary>
        BillCustomerCredit = 149,
        CreditMemo = 151,
        DebitMemo = 153,
        /// <summary>
        /// No value is given, so this member is one more than DebitMemo: 154. Each following member
        /// adds one: InventoryTransfer is 155, Order 156, and so on up to Shipment at 174.
        /// Inserting or removing a line in this run shifts every later implicit value.
        /// </summary>
        InventoryAdjustment,
        InventoryTransfer,
        Order,
        PackingSlip,
        PaymentPartCheck,
        PickTicket,
        PurchaseQuote,
        Quote,
        Receive,
        ReceiveInventory,
        ReceiveInventoryReturn,
        ReceiveInventoryVendor,
        Return,
        ReturnAuthorization,
        RoutePickup,
        RoutePickupDropOff,
        RoutePickupMemo,
        RouteTrackingGeoFenceEvent,
        SalePickTicket,
        SaleQuote,
        Shipment,
        /// <summary>
        /// The explicit 176 restarts the count and leaves 175 unused. Undefined becomes 177,
        /// VendorOrder 178, and so on up to OrderNote at 183.
        /// </summary>
        ShippingRoute = 176,
        /// <summary>
        /// Undefined is 177. It is neither None (-1) nor the default value 0, so there are three
        /// different values that could read as "nothing set".
        /// </summary>
        Undefined,
        VendorOrder,
        VendorReturning,
        WarehouseOrder,
        WorkOrderTemplate,
        OrderDescription,
        /// <summary>
        /// OrderNote is 183, the last implicit value. The next explicit value is 185, so 184 is
        /// unused. Note (583) and SaleOrderNote (749) are separate values.
        /// </summary>
        OrderNote,

        /// <summary>
        /// From here values are explicit with wide gaps: 185, 188, 191, 213 and so on. A number
        /// such as 186 can still be cast to this type. Enum.IsDefined returns false for it, and
        /// ToString gives "186".
        /// </summary>
        AccountReceivable = 185,
        AddUOM = 188,
        AdjustmentIncreaseNote = 191,
        BillReceipt = 213,
        Brand = 219,
        CashSale = 228,
        CashSaleRefund = 229,
        ClientOrder = 241,
        ClientOrderLine = 242,
        CreditNote = 258,
        CustomerCreditLine = 269,
        DirectDebitInvoice = 289,
        HoldedOrder = 315,
        InvoiceLine = 331,
        InvoicePurchase = 335,
        IssueLine = 338,
        IssueTransaction = 339,
        ItemConfigGroup = 340,
        ItemDatabase = 341,
        Location = 357,
        MappedItem = 363,
        OpenTransfer = 373,
        OperationOrder = 374,
        OrderLine = 378,
        OrderPayment = 380,
        OrderReturnPayment = 381,
        PickTransaction = 399,
        PreOrder = 405,
        ProductOrConsumableReturn = 410,
        PurchaseBill = 420,
        Qbstock = 426,
        ReceiptLine = 433,
        ReceiptTransaction = 434,
        RepairOrder = 449,
        RepairQuote = 450,
        RetailSaleOrder = 454,
        SalesOrderShipOrder = 483,
        ShipCompany = 496,
        ShipmentLoadTracking = 502,
        Transfer = 526,
        VendorCreditLine = 542,
        VendorInvoice = 545,
        VendorInvoiceLine = 546,
        EstimateOrder = 557,
        CompanySettingsItem = 558,
        /// <summary>
        /// Declared after CompanySettingsItem (558) but valued 547, between VendorInvoiceLine (546)
        /// and ReceiveSupplies (548). With explicit values, declaration order does not set numeric
        /// order.
        /// </summary>
        SOTransferOrder = 547,
        ReceiveSupplies = 548,
        /// <summary>
        /// Property is the first member since 147 to carry both attributes, in a run where its
        /// neighbours have none.
        /// </summary>
        [Description("Property")]
        [Name("Property")]
        Property = 549,
        CustomerTenderOrderManagement = 550,
        VendorRequestForQuoteManagement = 551,
        VendorQuoteManagement = 552,
        QuoteRequestItem = 553,
        PreQuote = 554,
        Plugin = 555,
        Process = 556,
        BrandEvent = 559,
        ContainerLoadTracking = 560,
        LoanRequest = 562,
        ManageCustomer = 563,
        ProjectOpportunity = 564,
        QuotingQuoteRequest = 565,
        TransferOrders = 567,
        Document = 568,
        ProformaInvoice = 569,
        SOMultiLocationTransferRequest = 570,
        PriceAdjustment = 573,
        User = 574,

        /// <summary>
        /// InvoiceForQuote (571) and RequestOrder (572) are declared after User (574) but fill the
        /// numbers between SOMultiLocationTransferRequest (570) and PriceAdjustment (573).
        /// </summary>
        InvoiceForQuote = 571,
        RequestOrder = 572,
        CustomerRequest = 575,
        AdjustmentOrder = 576,
        CrossLinkTransaction = 577,
        Expense = 578,
        SaleOrderPO = 579,
        Carrier = 580,
        SyncLogs = 581,
        Requisition = 582,
        Note = 583,
        ReceiptDecreased = 585,
        FutureOrder = 586,
        ContractOrder = 587,
        WorkExecution = 588,
        /// <summary>
        /// From here most members carry a Description but no Name, so code that reads Name gets
        /// nothing for them even though a label exists.
        /// </summary>
        [Description("ASN")]
        ASN = 591,
        [Description("Assemble")]
        Assemble = 592,
        [Description("Assembly Material")]
        AssemblyMaterial = 593,
        [Description("Blind Receipt")]
        BlindReceipt = 594,
        [Description("Create Inventories")]
        CreateInventories = 596,
        [Description("Crm Inventory Overview")]
        CrmInventoryOverview = 597,
        [Description("Inspection")]
        Inspection = 598,
        [Description("Inventory Count Request")]
        InventoryCountRequest = 599,
        [Description("Inventory Warehouse")]
        InventoryWarehouse = 600,
        [Description("Manufacturing Order")]
        ManufacturingOrder = 601,
        [Description("Material Making")]
        MaterialMaking = 602,
        [Description("Order PO")]
        OrderPO = 603,
        [Description("Packing List")]
        PackingList = 605,
        [Description("Purchasing Voucher")]
        PurchasingVoucher = 606,
        [Description("Receive MO")]
        ReceiveMO = 607,
        [Description("Received Picked")]
        ReceivedPicked = 608,
        [Description("Scan Log")]
        ScanLog = 610,
        [Description("Scan Log History")]
        ScanLogHistory = 611,
        /// <summary>
        /// The Description repeats the identifier "Sln" as it stands.
        /// </summary>
        [Description("Sln")]
        Sln = 612,
        [Description("Stock Movement")]
        StockMovement = 613,
        [Description("Refund")]
        Refund = 614,
        [Description("Return Order")]
        ReturnOrder = 615,
        [Description("Payment Adjustment")]
        PaymentAdjustment = 616,
        [Description("Delivery")]
        Delivery = 617,
        [Description("Employee Expense")]
        EmployeeExpense = 618,
        [Description("Course List")]
        CourseList = 619,
        [Description("Bill Order Item")]
        BillOrderItem = 620,
        [Description("Proforma")]
        Proforma = 622,
        [Description("Inventory Cost Adjustment")]
        InventoryCostAdjustment = 623,
        [Description("Stock Transfer")]
        StockTransfer = 625,
        [Description("Email Template Translation")]
        EmailTemplateTranslation = 626,
        [Description("Organization")]
        Organization = 627,
        /// <summary>
        /// ShipmentContainer has no attribute, while the members around it each carry a
        /// Description.
        /// </summary>
        ShipmentContainer = 628,
        [Description("Invoice Return")]
        InvoiceReturn = 631,
        [Description("Account Register")]
        AccountRegister = 632,
        [Description("Address")]
        Address = 633,
        [Description("Assortment")]
        Assortment = 634,
        [Description("Bill Detail")]
        BillDetail = 635,
        [Description("Booking Order")]
        BookingOrder = 636,
        [Description("Booking Quote")]
        BookingQuote = 637,
        [Description("Business Transaction")]
        BusinessTransaction = 638,
        [Description("Business Transaction Internal")]
        BusinessTransactionInternal = 639,
        [Description("Cash")]
        Cash = 640,
        [Description("Change Shipping Place")]
        ChangeShippingPlace = 641,
        [Description("Claim Deductible")]
        ClaimDeductible = 642,
        [Description("Claim Labor")]
        ClaimLabor = 643,
        [Description("Claim Others")]
        ClaimOthers = 644,
        [Description("Claim Parts")]
        ClaimParts = 645,
        [Description("Claim Products")]
        ClaimProducts = 646,
        [Description("Consolidated Invoice")]
        ConsolidatedInvoice = 647,
        [Description("Coo Post")]
        CooPost = 648,
        [Description("Coo Post Cells Status")]
        CooPostCellsStatus = 649,
        [Description("Customer Claim")]
        CustomerClaim = 650,
        [Description("Customer Credit Detail")]
        CustomerCreditDetail = 651,
        [Description("Customer Reconciliation")]
        CustomerReconciliation = 652,
        [Description("Customer Reconciliation Payment")]
        CustomerReconciliationPayment = 653,
        [Description("Delivery Notification")]
        DeliveryNotification = 655,
        [Description("Dropship")]
        Dropship = 656,
        [Description("ESD")]
        ESD = 657,
        [Description("Ecommerce User Buyback")]
        EcommerceUserBuyback = 658,
        [Description("Employee")]
        Employee = 659,
        [Description("Exchange Fulfillment Order")]
        ExchangeFulfillmentOrder = 661,
        [Description("Fee Repair")]
        FeeRepair = 662,
        [Description("General")]
        General = 663,
        [Description("General Transaction")]
        GeneralTransaction = 664,
        [Description("Hr Employee")]
        HrEmployee = 665,
        [Description("Incoming Goods")]
        IncomingGoods = 666,
        [Description("Invoice Position")]
        InvoicePosition = 667,
        [Description("Item Receipt Detail")]
        ItemReceiptDetail = 668,
        [Description("Job")]
        Job = 669,
        [Description("Lead Qoute")]
        LeadQoute = 670,
        [Description("Load Tracking")]
        LoadTracking = 671,
        [Description("Load Tracking Detail")]
        LoadTrackingDetail = 672,
        [Description("Mailbox Related Activity")]
        MailboxRelatedActivity = 673,
        [Description("Manufacturing Job")]
        ManufacturingJob = 674,
        [Description("Measurements")]
        Measurements = 675,
        [Description("Notifications")]
        Notifications = 676,
        [Description("Online Purchase Order")]
        OnlinePurchaseOrder = 677,
        [Description("Online Sale Return")]
        OnlineSaleReturn = 678,
        [Description("Open Box Sale")]
        OpenBoxSale = 679,
        [Description("Order Address")]
        OrderAddress = 680,
        [Description("Order Unit Of Measure")]
        OrderUnitOfMeasure = 681,
        [Description("Order User Task")]
        OrderUserTask = 682,
        [Description("Pallet Box")]
        PalletBox = 683,
        [Description("Particle")]
        Particle = 684,
        [Description("Payment By Link")]
        PaymentByLink = 685,
        [Description("Pick Order Detail")]
        PickOrderDetail = 686,
        [Description("Product")]
        Product = 687,
        [Description("Production Order")]
        ProductionOrder = 688,
        [Description("Prospect")]
        Prospect = 689,
        [Description("Quote Item")]
        QuoteItem = 690,
        [Description("Raw Material")]
        RawMaterial = 691,
        [Description("Receive Invoice")]
        ReceiveInvoice = 692,
        [Description("Recipe")]
        Recipe = 693,
        [Description("Recipe Product")]
        RecipeProduct = 694,
        [Description("Recipe Raw Material")]
        RecipeRawMaterial = 695,
        [Description("Recipe Source")]
        RecipeSource = 696,
        [Description("Reduction")]
        Reduction = 697,
        [Description("Repair")]
        Repair = 698,
        [Description("Returns")]
        Returns = 699,
        [Description("Sale Invoice Detail")]
        SaleInvoiceDetail = 701,
        [Description("Sale Order Detail")]
        SaleOrderDetail = 702,
        [Description("Sale Return")]
        SaleReturn = 703,
        [Description("Sales Quote")]
        SalesQuote = 704,
        [Description("Scheduled Task")]
        ScheduledTask = 705,
        [Description("Session")]
        Session = 706,
        [Description("Ship Order Detail")]
        ShipOrderDetail = 707,
        [Description("Shipping")]
        Shipping = 708,
        [Description("Sku")]
        Sku = 709,
        [Description("Stock Move")]
        StockMove = 710,
        [Description("Storage Entry")]
        StorageEntry = 711,
        [Description("Storage Move Job")]
        StorageMoveJob = 712,
        [Description("Store Unit")]
        StoreUnit = 713,
        [Description("Supplier")]
        Supplier = 714,
        [Description("Supplier Order")]
        SupplierOrder = 715,
        [Description("Supplier Quote")]
        SupplierQuote = 716,
        [Description("Task Type")]
        TaskType = 717,
        [Description("User Task Action Notification")]
        UserTaskActionNotification = 719,
        [Description("User Task Production Order")]
        UserTaskProductionOrder = 720,
        [Description("Vendor Credit Detail")]
        VendorCreditDetail = 721,
        [Description("Vendor Other Cost")]
        VendorOtherCost = 722,
        [Description("Vendor Purchase Notification")]
        VendorPurchaseNotification = 723,
        [Description("Vendor Purchase Notification Invoice")]
        VendorPurchaseNotificationInvoice = 724,
        [Description("Vendor Purchase Notification Payment")]
        VendorPurchaseNotificationPayment = 725,
        [Description("Warehouse")]
        Warehouse = 726,
        [Description("Trip")]
        Trip = 727,
        [Description("Internal")]
        Internal = 728,
        [Description("Ar Down Payment Invoice")]
        ArDownPaymentInvoice = 731,
        [Description("Drop Ship Purchase Order")]
        DropShipPurchaseOrder = 737,
        [Description("Back To Back Purchase Order")]
        BackToBackPurchaseOrder = 738,
        [Description("LSO Pick Order")]
        LSOPickOrder = 739,
        [Description("Invoice Footer")]
        InvoiceFooter = 740,
        [Description("Group Item")]
        GroupItem = 741,
        [Description("Transaction")]
        Transaction = 742,
        [Description("Material Request")]
        MaterialRequest = 744,
        [Description("Pallet Build Line")]
        PalletBuildLine = 745,
        [Description("Point Of Sale")]
        PointOfSale = 746,
        [Description("Point Of Sale Payment On Account")]
        PointOfSalePaymentOnAccount = 747,
        [Description("Sale Order Item Restocking Fees")]
        SaleOrderItemRestockingFees = 748,
        [Description("Sale Order Note")]
        SaleOrderNote = 749,
        [Description("Bill Payment Bulk")]
        BillPaymentBulk = 750,
        [Description("Asset")]
        Asset = 751,
        [Description("Bill Form")]
        BillForm = 752,
        [Description("Bill Of Lading Item")]
        BillOfLadingItem = 753,
        [Description("Bill Payment Credit Card")]
        BillPaymentCreditCard = 754,
        [Description("Bill Purchase Order")]
        BillPurchaseOrder = 755,
        [Description("Borrowed Items Order")]
        BorrowedItemsOrder = 756,
        [Description("Container Load Order Product Item On Load")]
        ContainerLoadOrderProductItemOnLoad = 757,
        [Description("Credit")]
        Credit = 758,
        [Description("Credit Vendor")]
        CreditVendor = 759,
        [Description("Customer Credit Note")]
        CustomerCreditNote = 760,
        [Description("Expense Item")]
        ExpenseItem = 761,
        [Description("Export RMA")]
        ExportRMA = 762,
        [Description("Invoice Expense Item")]
        InvoiceExpenseItem = 764,
        [Description("Journal Entry Bill Item")]
        JournalEntryBillItem = 766,
        [Description("Payee")]
        Payee = 769,
        [Description("Purchase Order Item Note")]
        PurchaseOrderItemNote = 770,
        /// <summary>
        /// PurchaseOrder_v2 (771) is its own value, distinct from PurchaseOrder (0) and
        /// PurchaseOrders (772). Code that tests for 0 does not match it.
        /// </summary>
        [Description("Purchase Order v2")]
        PurchaseOrder_v2 = 771,
        [Description("Purchase Orders")]
        PurchaseOrders = 772,
        [Description("Receive Payment")]
        ReceivePayment = 773,
        [Description("Sales Quotation")]
        SalesQuotation = 776,
        [Description("Vendor Credit Expense Item")]
        VendorCreditExpenseItem = 781,
        [Description("Vendor Credit Journal Entry Item")]
        VendorCreditJournalEntryItem = 782,
        [Description("Vendor Quote Rate")]
        VendorQuoteRate = 783,
        [Description("Service Deposit")]
        ServiceDeposit = 784,
        [Description("Ecommerce Sale Order")]
        EcommerceSaleOrder = 785,
        [Description("Entry")]
        Entry = 786,
        [Description("Lumber Sale Order")]
        LumberSaleOrder = 788,
        [Description("Sale Order Project")]
        SaleOrderProject = 789,
        [Description("Ship")]
        Ship = 791,
        [Description("Shipping Charges")]
        ShippingCharges = 792,
        [Description("Vendor Return Authorization")]
        VendorReturnAuthorization = 793,
        /// <summary>
        /// Both attributes return from here to VendorCreditRefund (826). Production is distinct
        /// from ProductionOrder (688), ProductionRequest (52) and ProductionWeb (850).
        /// </summary>
        [Description("Production")]
        [Name("Production")]
        Production = 794,
        [Description("Warehouse Customer Order Updates")]
        [Name("Warehouse Customer Order Updates")]
        WarehouseCustomerOrderUpdates = 795,
        [Description("Warehouse Item Receipt")]
        [Name("Warehouse Item Receipt")]
        WarehouseItemReceipt = 796,
        [Description("Ship Order Transfer")]
        [Name("Ship Order Transfer")]
        ShipOrderTransfer = 799,
        [Description("Sale Order Return Item")]
        [Name("Sale Order Return Item")]
        SaleOrderReturnItem = 800,
        [Description("Customer Ledger")]
        [Name("Customer Ledger")]
        CustomerLedger = 801,
        [Description("Vendor Ledger")]
        [Name("Vendor Ledger")]
        VendorLedger = 802,
        [Description("Stock Transfer Load Order")]
        [Name("Stock Transfer Load Order")]
        StockTransferLoadOrder = 807,
        [Description("Sales")]
        [Name("Sales")]
        Sales = 808,
        [Description("Sales Credit")]
        [Name("Sales Credit")]
        SalesCredit = 809,
        [Description("Purchase Credit")]
        [Name("Purchase Credit")]
        PurchaseCredit = 810,
        [Description("Transfer Package")]
        [Name("Transfer Package")]
        TransferPackage = 811,
        [Description("Ship Order Schedule")]
        [Name("Ship Order Schedule")]
        ShipOrderSchedule = 812,
        [Description("Marker Assembly")]
        [Name("Marker Assembly")]
        MarkerAssembly = 817,
        [Description("Production Markered Request")]
        [Name("Production Markered Request")]
        ProductionMarkeredRequest = 818,
        [Description("Subscription")]
        [Name("Subscription")]
        Subscription = 820,
        [Description("Cash Disbursement")]
        [Name("Cash Disbursement")]
        CashDisbursement = 821,
        [Description("Time Payment")]
        [Name("Time Payment")]
        TimePayment = 822,
        [Description("Customer Online Order")]
        [Name("Customer Online Order")]
        CustomerOnlineOrder = 823,
        [Description("Credit Manager")]
        [Name("Credit Manager")]
        CreditManager = 824,
        [Description("Vendor Credit Refund")]
        [Name("Vendor Credit Refund")]
        VendorCreditRefund = 826,
        /// <summary>
        /// After the run from 794 to 826 that carries both attributes, members go back to a
        /// Description only.
        /// </summary>
        [Description("Item Detail")]
        ItemDetail = 827,
        [Description("Bill Return")]
        BillReturn = 828,
        [Description("Crm Brand")]
        CrmBrand = 829,
        [Description("Customer Credit Restocking Fee")]
        CustomerCreditRestockingFee = 830,
        [Description("Item Warehouse")]
        ItemWarehouse = 831,
        [Description("Customer Item")]
        CustomerItem = 832,
        [Description("Sales Credit Memo Item")]
        SalesCreditMemoItem = 833,
        [Description("Sales Debit Memo")]
        SalesDebitMemo = 834,
        [Description("Receive Inventory Item")]
        ReceiveInventoryItem = 835,
        [Description("Order Item Shipping")]
        OrderItemShipping = 836,
        [Description("Credit Card Transaction")]
        CreditCardTransaction = 837,
        [Description("Update Shipping Address")]
        UpdateShippingAddress = 838,
        [Description("Quoting")]
        Quoting = 839,

        /// <summary>
        /// SalesSlip (840) has no attributes, and values 841 to 843 are not assigned.
        /// </summary>
        SalesSlip = 840,
        /// <summary>
        /// Declared before SubWorkOrder (844) but valued 851, so numerically it sits between
        /// ProductionWeb (850) and HandlingUnit (852).
        /// </summary>
        MixedOrderDto = 851,
        [Description("Sub Work Order")]
        SubWorkOrder = 844,
        [Description("Crew")]
        Crew = 845,
        [Description("Additional Fee")]
        AdditionalFee = 846,
        [Description("Fulfillment")]
        Fulfillment = 847,
        [Description("Accounts Payable Digest")]
        AccountsPayableDigest = 848,
        [Description("Customer Service Issue")]
        CustomerServiceIssue = 849,
        [Description("Production Web")]
        ProductionWeb = 850,
        [Description("Handling Unit")]
        HandlingUnit = 852,
        [Description("Inventory Order")]
        InventoryOrder = 853,
        /// <summary>
        /// Contact has the highest value, 854. Enum.GetValues sorts members by their unsigned
        /// binary value rather than by declaration order. So SOTransferOrder and MixedOrderDto
        /// appear in numeric position, and None (-1, read as 0xFFFFFFFF) comes last, after Contact.
        /// </summary>
        [Description("Contact")]
        [Name("Contact")]
        Contact = 854,
    }
}
