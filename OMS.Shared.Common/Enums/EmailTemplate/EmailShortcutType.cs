/*
 * Defines an int-backed enum whose members each pair a System.ComponentModel Description with a
 * Name attribute of the same text, giving each value a readable label. Numbering starts implicitly
 * at 0 with None and counts up by one until COReport is pinned to 169. From there, explicit values
 * and implicit runs alternate, leaving unused numbers such as 168, 196, 212, 243 and 244, and 331
 * to 349. Because an implicit member takes the previous value plus one, where a new member is
 * inserted decides which later members change number.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.EmailTemplate
{
    /// <summary>
    /// No underlying type is given, so the values are int. The highest used is 377 (YourName).
    /// Casting an integer in a gap, such as 168, to this type succeeds in C# but yields a value
    /// with no named member and no attribute text.
    /// </summary>
    public enum EmailShortcutType
    {
	    [Description("None")]
	    [Name("None")]
	    None,
	    [Description("Customer Display Name")]
	    [Name("Customer Display Name")]
	    CustomerDisplayName,
	    [Description("Ship To address")]
	    [Name("Ship To address")]
	    ShipToAddress,
	    [Description("SO Number")]
	    [Name("SO Number")]
	    SONumber,
	    [Description("SO Date")]
	    [Name("SO Date")]
	    SODate,
	    [Description("Customer PO")]
	    [Name("Customer PO")]
	    CustomerPO,
	    [Description("Truck Type")]
	    [Name("Truck Type")]
	    TruckType,
	    [Description("Shipping Instructions")]
	    [Name("Shipping Instructions")]
	    ShippingInstructions,
	    [Description("Shipping date & time")]
	    [Name("Shipping date & time")]
	    ShippingDateAndTime,
	    [Description("Order Modifications")]
	    [Name("Order Modifications")]
	    OrderModifications,
	    [Description("SHO Number")]
	    [Name("SHO Number")]
	    SHONumber,
	    [Description("Ship Date")]
	    [Name("Ship Date")]
	    ShipDate,
	    [Description("Ship Via")]
	    [Name("Ship Via")]
	    ShipVia,
	    [Description("Actual Ship Date")]
	    [Name("Actual Ship Date")]
	    ActualShipDate,
	    [Description("Invoice Number")]
	    [Name("Invoice Number")]
	    InvoiceNumber,
	    [Description("Invoice Date")]
	    [Name("Invoice Date")]
	    InvoiceDate,
	    [Description("Vendor Display Name")]
	    [Name("Vendor Display Name")]
	    VendorDisplayName,
	    [Description("PO Number")]
	    [Name("PO Number")]
	    PONumber,
	    [Description("PO Date")]
	    [Name("PO Date")]
	    PODate,
	    [Description("Vendor PO#")]
	    [Name("Vendor PO#")]
	    VendorPONumber,
	    [Description("Expected date & time")]
	    [Name("Expected date & time")]
	    ExpectedDateAndTime,
	    [Description("Link")]
	    [Name("Link")]
	    Link,
	    [Description("Pdf Attachment")]
	    [Name("Pdf Attachment")]
	    PdfAttachment,
	    [Description("Delivery date & time")]
	    [Name("Delivery date & time")]
	    DeliveryDateAndTime,
	    [Description("Delivery Truck Type")]
	    [Name("Delivery Truck Type")]
	    DeliveryTruckType,
	    [Description("ES Number")]
	    [Name("ES Number")]
	    ESNumber,
	    [Description("ES Date")]
	    [Name("ES Date")]
	    ESDate,
	    [Description("VAO Number")]
	    [Name("VAO Number")]
	    VAONumber,
	    [Description("VQ Number")]
	    [Name("VQ Number")]
	    VQNumber,
	    [Description("Credit Number")]
	    [Name("Credit Number")]
	    CreditNumber,
	    [Description("Return Date")]
	    [Name("Return Date")]
	    ReturnDate,
	    [Description("Brand")]
	    [Name("Brand")]
	    Brand,
	    [Description("Request Date")]
	    [Name("Request Date")]
	    RequestDate,
	    [Description("Statement Date")]
	    [Name("Statement Date")]
	    StatementDate,
	    [Description("Statement Period")]
	    [Name("Statement Period")]
	    StatementPeriod,
	    [Description("Billing Address")]
	    [Name("Billing Address")]
	    BillingAddress,
	    [Description("Sales Representatives")]
	    [Name("Sales Representatives")]
	    SalesRepresentatives,
	    [Description("User Name")]
	    [Name("User Name")]
	    UserName,
	    [Description("User Email")]
	    [Name("User Email")]
	    UserEmail,
	    [Description("Company Name")]
	    [Name("Company Name")]
	    CompanyName,
	    [Description("Amount Due")]
	    [Name("Amount Due")]
	    AmountDue,
	    [Description("Customer First Name")]
	    [Name("Customer First Name")]
	    CustomerFirstName,
	    [Description("Customer Middle Name")]
	    [Name("Customer Middle Name")]
	    CustomerMiddleName,
	    [Description("Customer Last Name")]
	    [Name("Customer Last Name")]
	    CustomerLastName,
	    [Description("SCAC Code Name")]
	    [Name("SCAC Code Name")]
	    SCACCodeName,
	    [Description("SCAC Code Description")]
	    [Name("SCAC Code Description")]
	    SCACCodeDescription,
	    [Description("Tracking Number")]
	    [Name("Tracking Number")]
	    TrackingNumber,
	    [Description("Vendor First Name")]
	    [Name("Vendor First Name")]
	    VendorFirstName,
	    [Description("Vendor Last Name")]
	    [Name("Vendor Last Name")]
	    VendorLastName,
	    [Description("Forwarder Display Name")]
	    [Name("Forwarder Display Name")]
	    ForwarderDisplayName,
	    [Description("Shipper Display Name")]
	    [Name("Shipper Display Name")]
	    ShipperDisplayName,
	    [Description("Reference Number")]
	    [Name("Reference Number")]
	    ReferenceNumber,
	    [Description("Store")]
	    [Name("Store")]
	    Store,
	    [Description("Booking #")]
	    [Name("Booking #")]
	    BookingNumber,
	    [Description("Departure Date")]
	    [Name("Departure Date")]
	    DepartureDate,
	    [Description("Est. Arrival Date")]
	    [Name("Est. Arrival Date")]
	    EstArrivalDate,
	    [Description("Sched. Delivery date")]
	    [Name("Sched. Delivery date")]
	    SchedDeliveryDate,
	    [Description("Container #")]
	    [Name("Container #")]
	    ContainerNumber,
	    [Description("Export port")]
	    [Name("Export port")]
	    ExportPort,
	    [Description("Import Port")]
	    [Name("Import Port")]
	    ImportPort,
	    [Description("Container size")]
	    [Name("Container size")]
	    ContainerSize,
	    [Description("Vessel #")]
	    [Name("Vessel #")]
	    VesselNumber,
	    [Description("Date / Time of Delivery")]
	    [Name("Date / Time of Delivery")]
	    DeliveryTimeFrame,
	    [Description("Order #")]
	    [Name("Order #")]
	    OrderNumber,
	    [Description("Store From")]
	    [Name("Store From")]
	    StoreFrom,
	    [Description("Store To")]
	    [Name("Store To")]
	    StoreTo,
	    [Description("Order Date")]
	    [Name("Order Date")]
	    OrderDate,
	    [Description("Transfer Order PDF")]
	    [Name("Transfer Order PDF")]
	    TransferOrderPDF,
		[Description("Ship Order PDF")]
		[Name("Ship Order PDF")]
		ShipOrderPDF,
		[Description("Receipt Pdf Attachment")]
		[Name("Receipt Pdf Attachment")]
		ReceiptPdfAttachment,
        [Description("Invoice PDF")]
        [Name("Invoice PDF")]
		InvoicePdfAttachment,
		[Description("Packing Slip PDF")]
		[Name("Packing Slip PDF")]
		PackingSlipPdfAttachment,
	    [Description("Item Datagrid")]
	    [Name("Item Datagrid")]
	    ItemDatagrid,
	    [Description("Checklist")]
	    [Name("Checklist")]
	    Checklist,
        [Description("Simple PDF")]
        [Name("Simple PDF")]
        SimplePdf,
	    [Description("Checklist Title")]
	    [Name("Checklist Title")]
	    ChecklistTitle,
	    [Description("IR Number")]
	    [Name("IR Number")]
	    ItemReceiptNumber,
	    [Description("Receive Date")]
	    [Name("Receive Date")]
	    ReceiveDate,
	    [Description("Scan Log PDF")]
	    [Name("Scan Log PDF")]
	    ScanLogPdf,
	    [Description("PC Number")]
	    [Name("PC Number")]
	    PCNumber,
	    [Description("Pick Date")]
	    [Name("Pick Date")]
	    PickDate,
	    [Description("Picker")]
	    [Name("Picker")]
	    Picker,
	    [Description("User signature")]
	    [Name("User signature")]
	    UserSignature,
	    [Description("Company logo")]
	    [Name("Company logo")]
	    CompanyLogo,
	    [Description("Delivery User Signature")]
	    [Name("Delivery User Signature")]
	    DeliveryUserSignature,
	    [Description("Proof of Delivery")]
	    [Name("Proof of Delivery")]
	    ProofOfDelivery,
	    [Description("Bill of Lading")]
	    [Name("Bill of Lading")]
	    BillOfLadingPdf,
	    [Description("Item Images")]
	    [Name("Item Images")]
	    ItemImages,
	    [Description("Payment Link")]
	    [Name("Payment Link")]
	    PaymentLink,
		[Description("Spec Sheet PDF")]
		[Name("Spec Sheet PDF")]
		SpecSheetPdf,
		[Description("Separate Spec Sheet PDF")]
		[Name("Separate Spec Sheet PDF")]
		SeparateSpecSheetPdf,
		[Description("Project Name")]
	    [Name("Project Name")]
	    ProjectName,
	    [Description("Project Type")]
	    [Name("Project Type")]
	    ProjectType,
	    [Description("Lead")]
	    [Name("Lead")]
	    Lead,
	    [Description("Owner")]
	    [Name("Owner")]
	    Owner,
	    [Description("Email")]
	    [Name("Email")]
	    Email,
	    [Description("Phone")]
	    [Name("Phone")]
	    Phone,
	    [Description("Address")]
	    [Name("Address")]
	    Address,
	    [Description("Memo")]
	    [Name("Memo")]
	    Memo,
	    [Description("Lead Company")]
	    [Name("Lead Company")]
	    LeadCompany,
	    [Description("Reminder Text")]
	    [Name("Reminder Text")]
	    ReminderText,
		[Description("Total Amount")]
		[Name("Total Amount")]
	    TotalAmount,
		[Description("Payment #")]
		[Name("Payment #")]
		PaymentNumber,
		[Description("Amount Paid")]
		[Name("Amount Paid")]
		AmountPaid,
		[Description("Payment Date & Time")]
		[Name("Payment Date & Time")]
		PaymentDateAndTime,
		[Description("Payment method")]
		[Name("Payment method")]
		PaymentMethod,
		[Description("Item Shipping Number")]
		[Name("Item Shipping Number")]
		ItemShippingNumber,
		[Description("Project Link")]
		[Name("Project Link")]
		ProjectLink,
		[Description("Project Task Link")]
		[Name("Project Task Link")]
		ProjectTaskLink,
		[Description("Order Attachment")]
		[Name("Order Attachment")]
		OrderAttachment,
		[Description("Sale Order Pdf")]
		[Name("Sale Order Pdf")]
		SaleOrderPdfAttachment,
		[Description("Item Info Table")]
		[Name("Item Info Table")]
		ItemInfoTable,
		[Description("Item Receipt PDF")]
		[Name("Item Receipt PDF")]
		ItemReceiptPdf,
		[Description("Payment Options")]
		[Name("Payment Options")]
		PaymentOptions,
		[Description("Lead Contact name")]
		[Name("Lead Contact name")]
		LeadContactName,
		[Description("Lead referral source")]
		[Name("Lead referral source")]
		LeadReferralSource,
		[Description("Lead Type")]
		[Name("Lead Type")]
		LeadType,
		[Description("Lead Status")]
		[Name("Lead Status")]
		LeadStatus,
		[Description("Link to Lead")]
		[Name("Link to Lead")]
		LeadLink,
		[Description("Timestamp")]
		[Name("Timestamp")]
		Timestamp,
		[Description("Assigned User")]
		[Name("Assigned User")]
		AssignedUser,
		[Description("Public Link")]
		[Name("Public Link")]
		PublicLink,
		[Description("Customer phone")]
		[Name("Customer phone")]
		CustomerPhone,
		[Description("Requested ship date")]
		[Name("Requested ship date")]
		RequestedShipDate,
		[Description("Item list")]
		[Name("Item list")]
		ItemList,
		[Description("Note")]
	    [Name("Note")]
	    Note,
	    [Description("Bill Number")]
	    [Name("Bill Number")]
	    BillNumber,
	    [Description("Bill Date")]
	    [Name("Bill Date")]
	    BillDate,
	    [Description("Due Date")]
	    [Name("Due Date")]
	    DueDate,
		[Description("Pick Details")]
		[Name("Pick Details")]
		PickDetails,
		[Description("Task Name")]
		[Name("Task Name")]
		UserTaskName,
		[Description("Task Description")]
		[Name("Task Description")]
		UserTaskDescription,
		[Description("Task Due Date")]
		[Name("Task Due Date")]
		UserTaskDueDate,
		[Description("Task Status")]
		[Name("Task Status")]
		UserTaskStatus,
	    [Description("Task Remind At")]
	    [Name("Task Remind At")]
	    UserTaskRemindAt,
		[Description("Task Completed Date")]
		[Name("Task Completed Date")]
		UserTaskCompletedDate,
		[Description("Task Flow")]
		[Name("Task Flow")]
		UserTaskFlow,
		[Description("Task Assignee")]
		[Name("Task Assignee")]
		UserTaskAssigneeName,
		[Description("Task Created By")]
		[Name("Task Created By")]
		UserTaskCreatedByName,
		[Description("Task Customer")]
		[Name("Task Customer")]
		UserTaskCustomerName,
		[Description("Task Vendor")]
		[Name("Task Vendor")]
		UserTaskVendorName,
		[Description("Task Document #")]
		[Name("Task Document #")]
		UserTaskDocumentNumber,
		[Description("Task Document Total")]
		[Name("Task Document Total")]
		UserTaskDocumentTotal,
		[Description("Task Document Balance")]
		[Name("Task Document Balance")]
		UserTaskDocumentBalance,
		[Description("Task Document Status")]
		[Name("Task Document Status")]
		UserTaskDocumentStatus,
		[Description("Task Project")]
		[Name("Task Project")]
		UserTaskProjectName,
		[Description("Task Sales Rep")]
		[Name("Task Sales Rep")]
		UserTaskSalesRep,
		[Description("Task Tags")]
		[Name("Task Tags")]
		UserTaskTags,
		[Description("Task Link")]
		[Name("Task Link")]
		UserTaskLink,
		[Description("Recipient")]
		[Name("Recipient")]
		UserTaskRecipientName,
		[Description("Customer/Vendor")]
		[Name("Customer/Vendor")]
		UserTaskCustomerOrVendorName,
		[Description("Note Reply CTA")]
		[Name("Note Reply CTA")]
		UserTaskNoteReplyCTA,
	    [Description("Mention Entity Name")]
	    [Name("Mention Entity Name")]
	    MentionEntityName,
	    [Description("Mention Entity Link")]
	    [Name("Mention Entity Link")]
	    MentionEntityLink,
	    [Description("Mentioned By")]
	    [Name("Mentioned By")]
	    MentionedByName,
	    [Description("Mention Note Text")]
	    [Name("Mention Note Text")]
	    MentionNoteText,
	    [Description("Mention Reply CTA")]
	    [Name("Mention Reply CTA")]
	    MentionNoteReplyCTA,
	    [Description("Payment Request Total")]
	    [Name("Payment Request Total")]
	    PaymentRequestTotal,
	    [Description("Payment Request Count")]
	    [Name("Payment Request Count")]
	    PaymentRequestCount,
	    [Description("Payment Request Invoices")]
	    [Name("Payment Request Invoices")]
	    PaymentRequestInvoices,
	    [Description("Tag Name")]
	    [Name("Tag Name")]
	    TagName,
	    [Description("Aging Date")]
	    [Name("Aging Date")]
	    AgingDate,
	    [Description("Assignee Name")]
	    [Name("Assignee Name")]
	    AssigneeName,
	    [Description("Attachment")]
	    [Name("Attachment")]
	    Attachment,
	    [Description("Bill Due Date")]
	    [Name("Bill Due Date")]
	    BillDueDate,
	    [Description("Bill Vendor First Name")]
	    [Name("Bill Vendor First Name")]
	    BillVendorFirstName,
	    [Description("Bill Vendor Last Name")]
	    [Name("Bill Vendor Last Name")]
	    BillVendorLastName,
	    [Description("Bill Vendor Name")]
	    [Name("Bill Vendor Name")]
	    BillVendorName,
	    [Description("CO Report")]
	    [Name("CO Report")]
	    COReport = 169,
	    [Description("CO Report Path")]
	    [Name("CO Report Path")]
	    COReportPath = 170,
	    [Description("Checklist Log")]
	    [Name("Checklist Log")]
	    ChecklistLog = 171,
	    [Description("Checklist Name")]
	    [Name("Checklist Name")]
	    ChecklistName = 172,
	    [Description("Checklist Notes")]
	    [Name("Checklist Notes")]
	    ChecklistNotes = 173,
	    [Description("Company Customer Name")]
	    [Name("Company Customer Name")]
	    CompanyCustomerName = 174,
	    [Description("Company Name Settings")]
	    [Name("Company Name Settings")]
	    CompanyNameSettings = 175,
	    [Description("Completed Date")]
	    [Name("Completed Date")]
	    CompletedDate = 176,
	    [Description("Create Date")]
	    [Name("Create Date")]
	    CreateDate = 177,
	    [Description("Created By")]
	    [Name("Created By")]
	    CreatedBy = 178,
	    [Description("Created User Name")]
	    [Name("Created User Name")]
	    CreatedUserName = 179,
	    [Description("Current Date")]
	    [Name("Current Date")]
	    CurrentDate = 180,
	    [Description("Customer")]
	    [Name("Customer")]
	    Customer = 181,
	    /// <summary>
	    /// The explicit block from COReport 169 to CustomerPhoneNumber 195 is consecutive, so its
	    /// explicit numbers match what implicit numbering would have given.
	    /// </summary>
	    [Description("Customer Amount Due")]
	    [Name("Customer Amount Due")]
	    CustomerAmountDue = 182,
	    [Description("Customer Billing Address")]
	    [Name("Customer Billing Address")]
	    CustomerBillingAddress = 183,
	    [Description("Customer Company Name")]
	    [Name("Customer Company Name")]
	    CustomerCompanyName = 184,
	    [Description("Customer Credit Order Number")]
	    [Name("Customer Credit Order Number")]
	    CustomerCreditOrderNumber = 185,
	    [Description("Customer Full Name")]
	    [Name("Customer Full Name")]
	    CustomerFullName = 186,
	    [Description("Customer Name")]
	    [Name("Customer Name")]
	    CustomerName = 187,
	    /// <summary>
	    /// CustomerNameFirstName (188) is a separate member from CustomerFirstName (41), with its
	    /// own number and its own text.
	    /// </summary>
	    [Description("Customer Name First Name")]
	    [Name("Customer Name First Name")]
	    CustomerNameFirstName = 188,
	    [Description("Customer Name Last Name")]
	    [Name("Customer Name Last Name")]
	    CustomerNameLastName = 189,
	    [Description("Customer Name Middle Name")]
	    [Name("Customer Name Middle Name")]
	    CustomerNameMiddleName = 190,
	    [Description("Customer Names")]
	    [Name("Customer Names")]
	    CustomerNames = 191,
	    [Description("Customer Or Vendor Address")]
	    [Name("Customer Or Vendor Address")]
	    CustomerOrVendorAddress = 192,
	    [Description("Customer Or Vendor Name")]
	    [Name("Customer Or Vendor Name")]
	    CustomerOrVendorName = 193,
	    [Description("Customer PO Number")]
	    [Name("Customer PO Number")]
	    CustomerPONumber = 194,
	    [Description("Customer Phone Number")]
	    [Name("Customer Phone Number")]
	    CustomerPhoneNumber = 195,
	    [Description("Customerpurchase Order Number")]
	    [Name("Customerpurchase Order Number")]
	    CustomerpurchaseOrderNumber = 197,
	    [Description("Document")]
	    [Name("Document")]
	    Document,
	    [Description("Document Balance")]
	    [Name("Document Balance")]
	    DocumentBalance,
	    [Description("Document Number")]
	    [Name("Document Number")]
	    DocumentNumber,
	    [Description("Document Status")]
	    [Name("Document Status")]
	    DocumentStatus,
	    [Description("Document Total")]
	    [Name("Document Total")]
	    DocumentTotal,
	    [Description("Dynamic Value Logged In Email")]
	    [Name("Dynamic Value Logged In Email")]
	    DynamicValueLoggedInEmail,
	    [Description("Dynamic Value Logged In User Name")]
	    [Name("Dynamic Value Logged In User Name")]
	    DynamicValueLoggedInUserName,
	    [Description("Dynamic Value Settings Company Name")]
	    [Name("Dynamic Value Settings Company Name")]
	    DynamicValueSettingsCompanyName,
	    [Description("Early Pay Csv Path")]
	    [Name("Early Pay Csv Path")]
	    EarlyPayCsvPath,
	    [Description("Edit Email Body Form Created By Created By")]
	    [Name("Edit Email Body Form Created By Created By")]
	    EditEmailBodyForm_CreatedBy_CreatedBy,
	    [Description("Edit Email Body Form Ship Date Ship Date")]
	    [Name("Edit Email Body Form Ship Date Ship Date")]
	    EditEmailBodyForm_ShipDate_ShipDate,
	    [Description("Edit Email Body Form Ship Orders Ship Orders")]
	    [Name("Edit Email Body Form Ship Orders Ship Orders")]
	    EditEmailBodyForm_ShipOrders_ShipOrders,
	    [Description("Email Editor")]
	    [Name("Email Editor")]
	    EmailEditor,
	    [Description("Estimate Departure Date")]
	    [Name("Estimate Departure Date")]
	    EstimateDepartureDate,
	    [Description("First Name")]
	    [Name("First Name")]
	    FirstName = 213,
	    [Description("Flow")]
	    [Name("Flow")]
	    Flow = 214,
	    [Description("Full Date")]
	    [Name("Full Date")]
	    FullDate = 215,
	    [Description("Internal Attachment")]
	    [Name("Internal Attachment")]
	    InternalAttachment = 216,
	    [Description("Invoice Amount Due")]
	    [Name("Invoice Amount Due")]
	    InvoiceAmountDue = 217,
	    [Description("Invoice Customer PO")]
	    [Name("Invoice Customer PO")]
	    InvoiceCustomerPO = 218,
	    [Description("Invoice Total")]
	    [Name("Invoice Total")]
	    InvoiceTotal = 219,
	    [Description("Invoice User Email")]
	    [Name("Invoice User Email")]
	    InvoiceUserEmail = 220,
	    [Description("Invoice User Name")]
	    [Name("Invoice User Name")]
	    InvoiceUserName = 221,
	    [Description("Item Receipt Doc")]
	    [Name("Item Receipt Doc")]
	    ItemReceiptDoc = 222,
	    [Description("Item Receipt Item Receipt Labels Doc")]
	    [Name("Item Receipt Item Receipt Labels Doc")]
	    ItemReceiptItemReceiptLabelsDoc = 223,
	    [Description("Item Receipt Reference Number")]
	    [Name("Item Receipt Reference Number")]
	    ItemReceiptReferenceNumber = 224,
	    [Description("Item Receipt Simple Doc")]
	    [Name("Item Receipt Simple Doc")]
	    ItemReceiptSimpleDoc = 225,
	    [Description("Item Shipping Order Expected Ship Date")]
	    [Name("Item Shipping Order Expected Ship Date")]
	    ItemShippingOrderExpectedShipDate = 226,
	    [Description("Item Shipping Order Number")]
	    [Name("Item Shipping Order Number")]
	    ItemShippingOrderNumber = 227,
	    [Description("Items Data Table")]
	    [Name("Items Data Table")]
	    ItemsDataTable = 228,
	    [Description("Last Name")]
	    [Name("Last Name")]
	    LastName = 229,
	    [Description("Lead Create Date")]
	    [Name("Lead Create Date")]
	    LeadCreateDate = 230,
	    [Description("Lead Project")]
	    [Name("Lead Project")]
	    LeadProject = 231,
	    [Description("Lead Sales Rep")]
	    [Name("Lead Sales Rep")]
	    LeadSalesRep = 232,
	    [Description("Lead Source")]
	    [Name("Lead Source")]
	    LeadSource = 233,
	    [Description("Lead Url")]
	    [Name("Lead Url")]
	    LeadUrl = 234,
	    [Description("Lien Waiver Expiring Company Documents")]
	    [Name("Lien Waiver Expiring Company Documents")]
	    LienWaiverExpiringCompanyDocuments = 235,
	    [Description("Lien Waiver Expiring Payment Documents")]
	    [Name("Lien Waiver Expiring Payment Documents")]
	    LienWaiverExpiringPaymentDocuments = 236,
	    [Description("Link Title")]
	    [Name("Link Title")]
	    LinkTitle = 237,
	    [Description("Management User Name")]
	    [Name("Management User Name")]
	    Management_UserName = 238,
	    [Description("Mentioned On Document")]
	    [Name("Mentioned On Document")]
	    MentionedOnDocument = 239,
	    [Description("Mentioned On Document Link")]
	    [Name("Mentioned On Document Link")]
	    MentionedOnDocumentLink = 240,
	    [Description("Merchant Payment Link")]
	    [Name("Merchant Payment Link")]
	    MerchantPaymentLink = 241,
	    [Description("Middle Name")]
	    [Name("Middle Name")]
	    MiddleName = 242,
	    [Description("Number")]
	    [Name("Number")]
	    Number = 245,
	    [Description("Number PO")]
	    [Name("Number PO")]
	    NumberPO,
	    [Description("Order Amount Due")]
	    [Name("Order Amount Due")]
	    OrderAmountDue,
	    [Description("Order Company Name Settings")]
	    [Name("Order Company Name Settings")]
	    OrderCompanyNameSettings,
	    [Description("Order Customer PO Number")]
	    [Name("Order Customer PO Number")]
	    OrderCustomerPONumber,
	    [Description("Order Date As String")]
	    [Name("Order Date As String")]
	    OrderDateAsString,
	    [Description("Order Number As Integer")]
	    [Name("Order Number As Integer")]
	    OrderNumberAsInteger,
	    [Description("Order Shipping Address")]
	    [Name("Order Shipping Address")]
	    OrderShippingAddress,
	    [Description("Order Shipping Date Time Info")]
	    [Name("Order Shipping Date Time Info")]
	    OrderShippingDateTimeInfo,
	    [Description("Order Shipping Instructions")]
	    [Name("Order Shipping Instructions")]
	    OrderShippingInstructions,
	    [Description("Order Total With Currency")]
	    [Name("Order Total With Currency")]
	    OrderTotalWithCurrency,
	    [Description("Order Truck Type")]
	    [Name("Order Truck Type")]
	    OrderTruckType,
	    [Description("Order User Email")]
	    [Name("Order User Email")]
	    OrderUserEmail,
	    [Description("Order User Full Name")]
	    [Name("Order User Full Name")]
	    OrderUserFullName,
	    [Description("PO Checklist Log")]
	    [Name("PO Checklist Log")]
	    POChecklistLog,
	    [Description("PO Checklist Title")]
	    [Name("PO Checklist Title")]
	    POChecklistTitle,
	    [Description("PO Created By Name")]
	    [Name("PO Created By Name")]
	    POCreatedByName,
	    [Description("PO Customer Po Number")]
	    [Name("PO Customer Po Number")]
	    POCustomerPoNumber,
	    [Description("PO Order Complete Pick Order Date")]
	    [Name("PO Order Complete Pick Order Date")]
	    POOrderComplete_PickOrder_Date = 264,
	    [Description("PO Order Complete Pick Order Pick Users")]
	    [Name("PO Order Complete Pick Order Pick Users")]
	    POOrderComplete_PickOrder_PickUsers,
	    [Description("Payment Date")]
	    [Name("Payment Date")]
	    PaymentDate,
	    [Description("Pick List Path")]
	    [Name("Pick List Path")]
	    PickListPath = 268,
	    [Description("Pick Order")]
	    [Name("Pick Order")]
	    PickOrder,
	    [Description("Pick Order Item List")]
	    [Name("Pick Order Item List")]
	    PickOrderItemList,
	    [Description("Pick Order Memo")]
	    [Name("Pick Order Memo")]
	    PickOrderMemo,
	    [Description("Pick Order Note")]
	    [Name("Pick Order Note")]
	    PickOrderNote,
	    [Description("Pick Order Number")]
	    [Name("Pick Order Number")]
	    PickOrderNumber,
	    [Description("Pick Order Path")]
	    [Name("Pick Order Path")]
	    PickOrderPath,
	    [Description("Pick Order Picker User Names")]
	    [Name("Pick Order Picker User Names")]
	    PickOrderPickerUserNames,
	    [Description("Picker Name")]
	    [Name("Picker Name")]
	    PickerName,
	    [Description("Po No Vendor")]
	    [Name("Po No Vendor")]
	    PoNoVendor,
	    [Description("Project")]
	    [Name("Project")]
	    Project,
	    [Description("Project Address")]
	    [Name("Project Address")]
	    ProjectAddress,
	    [Description("Project Customer Email")]
	    [Name("Project Customer Email")]
	    ProjectCustomerEmail,
	    [Description("Project Customer First Display Name")]
	    [Name("Project Customer First Display Name")]
	    ProjectCustomerFirstDisplayName,
	    [Description("Project Customer Phone Number")]
	    [Name("Project Customer Phone Number")]
	    ProjectCustomerPhoneNumber,
	    [Description("Project Inprocess Task Link")]
	    [Name("Project Inprocess Task Link")]
	    ProjectInprocessTaskLink,
	    [Description("Project Lead Name")]
	    [Name("Project Lead Name")]
	    ProjectLeadName,
	    [Description("Purchase Order Document Email Vendor")]
	    [Name("Purchase Order Document Email Vendor")]
	    PurchaseOrderDocumentEmailVendor,
	    [Description("Purchase Order Full Report Path")]
	    [Name("Purchase Order Full Report Path")]
	    PurchaseOrderFullReportPath,
	    [Description("Purchase Order Report Path")]
	    [Name("Purchase Order Report Path")]
	    PurchaseOrderReportPath,
	    [Description("Purchase Order Shipping Address")]
	    [Name("Purchase Order Shipping Address")]
	    PurchaseOrderShippingAddress,
	    [Description("Receipt Date")]
	    [Name("Receipt Date")]
	    ReceiptDate,
	    [Description("Receipt Return Date")]
	    [Name("Receipt Return Date")]
	    ReceiptReturnDate,
	    [Description("Reminder")]
	    [Name("Reminder")]
	    Reminder = 292,
	    [Description("Request Accepted Send Email Form Customer Names Customer")]
	    [Name("Request Accepted Send Email Form Customer Names Customer")]
	    RequestAcceptedSendEmailForm_CustomerNames_Customer = 293,
	    [Description("Request Accepted Send Email Form Sale Order Numbers Sale Order")]
	    [Name("Request Accepted Send Email Form Sale Order Numbers Sale Order")]
	    RequestAcceptedSendEmailForm_SaleOrderNumbers_SaleOrder = 294,
	    [Description("Requested Truck Type")]
	    [Name("Requested Truck Type")]
	    RequestedTruckType = 295,
	    [Description("Revised Ship Date")]
	    [Name("Revised Ship Date")]
	    RevisedShipDate = 296,
	    [Description("Sale Order Date With Time")]
	    [Name("Sale Order Date With Time")]
	    SaleOrderDateWithTime = 298,
	    [Description("Sales Order Complete Requested Delivery Date")]
	    [Name("Sales Order Complete Requested Delivery Date")]
	    SalesOrderComplete_RequestedDeliveryDate = 300,
	    [Description("Send To Pick Path")]
	    [Name("Send To Pick Path")]
	    SendToPickPath = 307,
	    [Description("Ship Date1")]
	    [Name("Ship Date1")]
	    ShipDate1,
	    [Description("Ship Order Number")]
	    [Name("Ship Order Number")]
	    ShipOrderNumber,
	    [Description("Shipment Container")]
	    [Name("Shipment Container")]
	    ShipmentContainer,
	    [Description("Shipment Date")]
	    [Name("Shipment Date")]
	    ShipmentDate,
	    [Description("Shipment Export Port")]
	    [Name("Shipment Export Port")]
	    ShipmentExportPort,
	    [Description("Shipment Export Port Address")]
	    [Name("Shipment Export Port Address")]
	    ShipmentExportPortAddress,
	    [Description("Shipment Import Port")]
	    [Name("Shipment Import Port")]
	    ShipmentImportPort,
	    [Description("Shipment Import Port Address")]
	    [Name("Shipment Import Port Address")]
	    ShipmentImportPortAddress,
	    [Description("Shipper Address")]
	    [Name("Shipper Address")]
	    ShipperAddress,
	    [Description("Shipper Name")]
	    [Name("Shipper Name")]
	    ShipperName,
	    [Description("Shipping Address")]
	    [Name("Shipping Address")]
	    ShippingAddress,
	    [Description("Shipping Date Info")]
	    [Name("Shipping Date Info")]
	    ShippingDateInfo,
	    [Description("Shipping Date Time Info")]
	    [Name("Shipping Date Time Info")]
	    ShippingDateTimeInfo,
	    [Description("Shipping Truck Type")]
	    [Name("Shipping Truck Type")]
	    ShippingTruckType,
	    [Description("Signle Sale Order Number")]
	    [Name("Signle Sale Order Number")]
	    SignleSaleOrderNumber,
	    [Description("Signle Ship Order Number")]
	    [Name("Signle Ship Order Number")]
	    SignleShipOrderNumber,
	    [Description("So Array Number")]
	    [Name("So Array Number")]
	    SoArrayNumber,
	    [Description("Static Text")]
	    [Name("Static Text")]
	    StaticText = 327,
	    [Description("Status")]
	    [Name("Status")]
	    Status,
	    [Description("Subtitle User Name")]
	    [Name("Subtitle User Name")]
	    SubtitleUserName,
	    [Description("Subtotal")]
	    [Name("Subtotal")]
	    Subtotal,
	    [Description("Time Frame")]
	    [Name("Time Frame")]
	    TimeFrame = 350,
	    [Description("To Who")]
	    [Name("To Who")]
	    ToWho = 351,
	    [Description("Total")]
	    [Name("Total")]
	    Total = 352,
	    [Description("Transfer Order Number")]
	    [Name("Transfer Order Number")]
	    TransferOrderNumber = 353,
	    [Description("Transfer Order Receive Date")]
	    [Name("Transfer Order Receive Date")]
	    TransferOrderReceiveDate = 354,
	    [Description("Transfer Order Ref Number")]
	    [Name("Transfer Order Ref Number")]
	    TransferOrderRefNumber = 355,
	    [Description("Transfer Order Request Date")]
	    [Name("Transfer Order Request Date")]
	    TransferOrderRequestDate = 356,
	    [Description("Transfer Order Warehouse From Name")]
	    [Name("Transfer Order Warehouse From Name")]
	    TransferOrderWarehouseFromName = 357,
	    [Description("Transfer Order Warehouse To Name")]
	    [Name("Transfer Order Warehouse To Name")]
	    TransferOrderWarehouseToName = 358,
	    [Description("Unsubscribe")]
	    [Name("Unsubscribe")]
	    Unsubscribe = 359,
	    [Description("User Company Name")]
	    [Name("User Company Name")]
	    UserCompanyName = 360,
	    [Description("User Full Name")]
	    [Name("User Full Name")]
	    UserFullName = 361,
	    [Description("Vendor Company Name")]
	    [Name("Vendor Company Name")]
	    VendorCompanyName = 363,
	    [Description("Vendor Credit Number")]
	    [Name("Vendor Credit Number")]
	    VendorCreditNumber,
	    [Description("Vendor Credit Number")]
	    [Name("Vendor Credit Number")]
	    VendorCredit_Number,
	    [Description("Vendor Credit Return Date")]
	    [Name("Vendor Credit Return Date")]
	    VendorCredit_ReturnDate,
	    [Description("Vendor Credit Vendor")]
	    [Name("Vendor Credit Vendor")]
	    VendorCredit_Vendor,
	    [Description("Vendor Expected Date")]
	    [Name("Vendor Expected Date")]
	    VendorExpectedDate,
	    [Description("Vendor Invoice No")]
	    [Name("Vendor Invoice No")]
	    VendorInvoiceNo,
	    [Description("Vendor Name")]
	    [Name("Vendor Name")]
	    VendorName,
	    [Description("Vendors List")]
	    [Name("Vendors List")]
	    VendorsList,
	    [Description("Vessel Arrival Date")]
	    [Name("Vessel Arrival Date")]
	    VesselArrivalDate,
	    [Description("Vessel Arrive Date")]
	    [Name("Vessel Arrive Date")]
	    VesselArriveDate,
	    [Description("Warehouse")]
	    [Name("Warehouse")]
	    Warehouse,
	    [Description("Warehouse Address")]
	    [Name("Warehouse Address")]
	    WarehouseAddress,
	    [Description("Warehouse Name")]
	    [Name("Warehouse Name")]
	    WarehouseName,
	    [Description("Your Name")]
	    [Name("Your Name")]
	    YourName
    }
}
