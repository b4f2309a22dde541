/*
 * Holds the data of one invoice: header and dates, customer and addresses, item and expense lines,
 * taxes, discounts, payments, deposits, tags and display or permission flags. The long interface
 * list lets shared discount, e-mail, note, brand, category, currency, custom data, user-task and
 * tag-attention code take an invoice without knowing its concrete type. Properties marked with
 * EmailShortcut supply the values for e-mail template placeholders, some through a format string
 * or an inner property. Apart from plain storage, only the constructor, SetFieldsFromRefund, the
 * two derived ids, ToString and the FilesMap initializer do any work.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums.Invoice;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Domain.Base;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Models.Shared.Payment;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models.Order;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Domain.Models.UserTask;
using OMS.Domain.Models.DocumentTags;

namespace OMS.Domain.Models.Invoice
{
    /// <summary>
    /// Most members are plain auto-properties, so any total, count or flag is only as correct as
    /// the code that fills it; nothing here recalculates totals from the lines.
    /// </summary>
    public class InvoiceModel : IdModel,
        IDiscountableOrder,
        IDiscountable,
        IOrderNoteSource,
        IBrandRelation,
        ICategoryRelation,
        IOrderWithCurrency,
        IContainsCustomDictionary,
        IIdModel,
        IContainsCustomFields,
        IEmailOrderWithUser,
        IEmailWithCustomer,
        IBaseOrderModel<InvoiceItemModel>,
        IParentOrderItemCustomData,
        IAltSalesRepRelation,
        IEmailWithPaymentOptions,
        INumberedOrder,
        IDocumentUserTasksModel,
        IDocumentTagAttentionModel
    {
        /// <summary>
        /// OrderItems, LandedOrderLinkedToDocuments and ShippingZones start as empty lists, so
        /// callers can add to them at once; Expenses, PaymentParts, Notes and the other collections
        /// stay null until assigned.
        /// </summary>
        public InvoiceModel()
        {
            // Expenses uses the same line type as OrderItems but is not created here, so code that
            // walks both lists must handle a null Expenses.
            OrderItems = new List<InvoiceItemModel>();
            LandedOrderLinkedToDocuments = new List<LandedCostOrderLinkedDocumentModel>();
            ShippingZones = new List<NameDto>();
        }

        /// <summary>
        /// Null means no override of the item sort field is set.
        /// </summary>
        public InvoiceItemSortField? ItemSortFieldOverride { get; set; }

        /// <summary>
        /// Number feeds the InvoiceNumber placeholder and is also what ToString returns.
        /// </summary>
        [EmailShortcut(EmailShortcutType.InvoiceNumber)]
        public string Number { get; set; }
        public string Barcode { get; set; }

        [EmailShortcut(EmailShortcutType.InvoiceDate)]
        public DateTime? InvoiceDate { get; set; }
        public DateTime? DueDate { get; set; }
        public TaxItemDto TaxItem { get; set; }
        /// <summary>
        /// TaxRate and TaxAmount are stored independently; nothing here derives the amount from the
        /// rate or from TaxItem.
        /// </summary>
        public decimal TaxRate { get; set; }
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// One property feeds four shortcuts: the name shortcut uses the customer itself, the
        /// others read FirstName, LastName and MiddleName from it by name.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CustomerName)]
        [EmailShortcut(EmailShortcutType.CustomerFirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
        [EmailShortcut(EmailShortcutType.CustomerLastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
        [EmailShortcut(EmailShortcutType.CustomerMiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
        public CustomerShortDto Customer { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerPO)]
        public string CustomerPO { get; set; }
        
        public bool CustomerPoRequired { get; set; }
        public string Email { get; set; }
        public decimal SubTotal { get; set; }
        
        /// <summary>
        /// The Subtotal e-mail shortcut reads Total, not SubTotal, and formats it with a leading
        /// dollar sign and two decimals, so 1234.5 renders as "$1,234.50".
        /// </summary>
        [EmailShortcut(EmailShortcutType.Subtotal, "${0:N2}")]
        public decimal Total { get; set; }
        
        /// <summary>
        /// Regular lines and expense lines are kept in separate lists, so a sum over OrderItems
        /// alone leaves out expenses.
        /// </summary>
        public IList<InvoiceItemModel> OrderItems { get; set; }
        public IList<InvoiceItemModel> Expenses { get; set; }
        public InvoiceType Type { get; set; }
        public InvoiceSubStatus SubStatus { get; set; }
        /// <summary>
        /// The open and completed counts are stored apart from the OpenUserTasks list, and nothing
        /// here keeps the open count equal to the list's size.
        /// </summary>
        public int OpenUserTasksCount { get; set; }
        public IList<UserTaskListItemModel> OpenUserTasks { get; set; }
        public int CompletedUserTasksCount { get; set; }
        /// <summary>
        /// Both discount forms are nullable and neither is computed from the other here.
        /// </summary>
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool DiscountTaxable { get; set; }
        public OrderAddressDto OrderBillingAddress { get; set; }
        public OrderAddressDto OrderShippingAddress { get; set; }
        public PaymentTermDto PaymentTerm { get; set; }
        /// <summary>
        /// PaymentParts stays null until assigned, unlike the three lists the constructor creates.
        /// </summary>
        public IList<CommonPaymentPartDto> PaymentParts { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }
        public IList<NameModel> SaleOrderNumbers { get; set; }
        /// <summary>
        /// Both ids follow the nested objects and are null whenever Customer or SalesRepresentative
        /// is null; they cannot be set directly.
        /// </summary>
        public long? CustomerId => Customer?.Id;
        /// <summary>
        /// SalesRepresentativeId reads only the main representative, never AltSalesReps.
        /// </summary>
        public long? SalesRepresentativeId => SalesRepresentative?.Id;

        /// <summary>
        /// The CompanyName placeholder takes its text from this settings value, not from Customer.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CompanyNameSettings { get; set; }
        public string TermsAndConditions { get; set; }
        public bool ConsignmentOrder { get; set; }
        /// <summary>
        /// Notes is an ObservableCollection rather than an IList like the other collections, so
        /// changes to it can raise collection-changed events for listeners.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        public WarehouseDto Warehouse { get; set; }

        /// <summary>
        /// Takes the customer and store of a refund the invoice is made from.
        /// </summary>
        public void SetFieldsFromRefund(OMS.Domain.Models.Payment.CheckModel refund)
        {
            // A null refund leaves the invoice untouched.
            if (refund == null)
            {
                return;
            }

            // Customer is replaced only when the refund carries a customer id; otherwise the
            // existing customer stays. For a refund with CustomerId 42, Customer becomes a new
            // object with Id 42, and CustomerId then reads 42.
            if (refund.CustomerId.HasValue)
            {
                // Only Id and Name come from the refund, with Name taken from its OwnerName; any
                // customer object held before is dropped, not merged.
                Customer = new CustomerShortDto { Id = refund.CustomerId, Name = refund.OwnerName };
            }

            // A refund without a warehouse keeps the invoice's current Warehouse.
            if (refund.Warehouse != null)
            {
                Warehouse = refund.Warehouse;
            }
        }
        /// <summary>
        /// SetFieldsFromRefund sets only Warehouse, so AllocationWarehouse keeps its value.
        /// </summary>
        public WarehouseDto AllocationWarehouse { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        /// <summary>
        /// These permission flags are stored values set from outside; nothing here checks them
        /// before SetFieldsFromRefund or any setter changes data.
        /// </summary>
        public bool CanDelete { get; set; }
        public bool CanModify { get; set; }
        public bool CanApprove { get; set; }
        public bool CanChangeWarehouse { get; set; }
        public bool KeepShipOrder { get; set; }
        public bool NotTrackableInventoryOrder { get; set; }
        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
        public CurrencyDto Currency { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public IList<JournalEntryItemDto> InvoiceJournalEntryItems { get; set; }
        public string BillToName { get; set; }
        /// <summary>
        /// Nullable, so there is no default rate here; callers must decide what a missing rate
        /// means.
        /// </summary>
        public decimal? ExchangeRate { get; set; }
        public long? ImageId { get; set; }
        public ReceivePaymentModel Payment { get; set; }
        public decimal Refund { get; set; }
        public DateTime? PickupDate { get; set; }
        
        /// <summary>
        /// UserName and UserEmail fill the user placeholders, separate from the customer's Email
        /// above.
        /// </summary>
        [EmailShortcut(EmailShortcutType.UserFullName)]
        public string UserName { get; set; }
        
        [EmailShortcut(EmailShortcutType.UserEmail)]
        public string UserEmail { get; set; }
        
        /// <summary>
        /// The e-mail shortcut takes this preformatted text; the numeric AmountDue below is not
        /// used for it.
        /// </summary>
        [EmailShortcut(EmailShortcutType.AmountDue)]
        public string AmountDueString { get; set; }
        public decimal? AmountDue { get; set; }
        public bool SkipSync { get; set; }
        public bool ShowOrderTotalOnWebAndPdf { get; set; }
        public bool ShowItemAmountOnWebAndPdf { get; set; }
        public bool HideItemNameOnPdf { get; set; }

        public string CreatedBy { get; set; }
        /// <summary>
        /// Both id lists stay null until assigned.
        /// </summary>
        public IList<long> ShipOrderIds { get; set; }
        public IList<long> ItemReceiptIds { get; set; }
        public bool HasLabel { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsDropShip { get; set; }
        public decimal? TotalCogs { get; set; }
        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
        public bool LandedCostWasAdded { get; set; }
        /// <summary>
        /// Created empty in the constructor, so landed cost links can be added at once.
        /// </summary>
        public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
        public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }
        /// <summary>
        /// Deposit can be given as a percent or an amount; DepositPaidAmount is never null and
        /// counts from zero.
        /// </summary>
        public decimal? DepositPercent { get; set; }
        /// <summary>
        /// DepositPercent and DepositAmount may both be set; nothing here checks that they agree or
        /// that DepositPaidAmount stays within them.
        /// </summary>
        public decimal? DepositAmount { get; set; }
        public decimal DepositPaidAmount { get; set; }
        public DateTime? LastDepositDate { get; set; }
        public IList<NameDto> ShippingZones { get; set; }
        /// <summary>
        /// The alternate representatives are kept apart from SalesRepresentative, and
        /// SalesRepresentativeId ignores them.
        /// </summary>
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
        public bool CanCreateAdvanceBillingSaleOrder { get; set; }
        public bool LandedCostNotFullyApplied { get; set; }
        public bool HasZeroRateItems { get; set; }

        #region Document tags attention

        /// <summary>
        /// The tag and attention-reason fields are flat copies of id, name, colors, dates and user
        /// names rather than nested objects, so each value is set on its own and nothing here keeps
        /// them consistent with one another.
        /// </summary>
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        public string AttentionNeededOriginUserName { get; set; }

        #endregion

        #region Shipping

        /// <summary>
        /// Route id and route number are stored side by side; setting one does not update the
        /// other.
        /// </summary>
        public long? CreatedFromShippingRouteId { get; set; }
        public string CreatedFromShippingRouteNumber { get; set; }

        #endregion

        /// <summary>
        /// Display text is the invoice number and is null while Number is unset.
        /// </summary>
        public override string ToString() => Number;

        /// <summary>
        /// Starts empty, so lookups and additions by shortcut type need no null check.
        /// </summary>
        public IDictionary<EmailShortcutType, IList<string>> FilesMap { get; set; } =
            new Dictionary<EmailShortcutType, IList<string>>();
    }
}
