using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.EmailTemplate
{
    /// <summary>
    /// Placeholders offered in email, SMS and popup templates. Values are implicit, so each
    /// member's number is its position in this list; if these numbers are stored, new members must
    /// go at the end and none may be removed or reordered.
    /// </summary>
    public enum EmailShortcutType
    {
	    /// <summary>
	    /// Zero is the default of the enum, so an unset shortcut reads as None.
	    /// </summary>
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
	    /// <summary>
	    /// The Description and Name labels match on every member; a label change must update both,
	    /// since either one may be what is shown.
	    /// </summary>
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
        /// <summary>
        /// Some labels differ from the member name, as here, so display text cannot be derived from
        /// the identifier alone.
        /// </summary>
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
	    /// <summary>
	    /// The label says "IR Number" while the member is ItemReceiptNumber; matching a label back
	    /// to a member must go through the attributes.
	    /// </summary>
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
		/// <summary>
		/// Several task members carry short labels such as "Recipient" without the "Task" prefix,
		/// so labels are not unique per area and should not serve as keys.
		/// </summary>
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
	    /// <summary>
	    /// Last member; append new placeholders after this one to keep earlier numbers stable.
	    /// </summary>
	    [Description("Tag Name")]
	    [Name("Tag Name")]
	    TagName
    }
}
