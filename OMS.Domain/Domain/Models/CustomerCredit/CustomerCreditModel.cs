/*
 * Holds a customer credit: number, customer, dates, totals, tax and discount values, currency and
 * exchange rate, addresses, warehouses, line items, notes, brands, categories, sales reps, journal
 * entries, packing items, tag and attention data, user task counts and a stored version. Its many
 * interfaces expose these fields to discount, note, currency, email, custom data and user task
 * code. The constructor creates only the OrderItems list. CustomerId, SalesRepresentativeId and
 * TotalQuantity are read-only values derived from other properties, and ToString returns Number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CustomField;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.JournalEntry;
using OMS.Shared.Common.Models.Order;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Orders;

namespace OMS.Domain.Models.CustomerCredit
{
    public class CustomerCreditModel : IdModel,
        IDiscountableOrder,
        IOrderNoteSource,
        IBrandRelation,
        ICategoryRelation,
        IOrderWithCurrency,
        IEmailWithCustomer,
        IBaseOrderModel<CustomerCreditItemModel>,
        IIdModel,
        IParentOrderItemCustomData,
        IAltSalesRepRelation,
        IDocumentUserTasksModel,
        IDocumentTagAttentionModel
    {
        /// <summary>
        /// Only OrderItems starts empty; Notes, Brands, Categories, AltSalesReps, PackingItems and
        /// the other lists stay null until assigned.
        /// </summary>
        public CustomerCreditModel()
        {
            OrderItems = new List<CustomerCreditItemModel>();
        }

        [EmailShortcut(EmailShortcutType.Number)]
        public string Number { get; set; }
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }

        public long? CreatedFromShippingRouteId { get; set; }
        public string CreatedFromShippingRouteNumber { get; set; }
        public long? RouteId { get; set; }
        public string RouteNumber { get; set; }

        /// <summary>
        /// The first attribute maps the whole customer to the name shortcut; the other three use
        /// InnerPropertyName to map the customer's FirstName, LastName and MiddleName to their own
        /// shortcuts.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CustomerName)]
        [EmailShortcut(EmailShortcutType.CustomerFirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
        [EmailShortcut(EmailShortcutType.CustomerLastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
        [EmailShortcut(EmailShortcutType.CustomerMiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
        public CustomerShortDto Customer { get; set; }

        /// <summary>
        /// The return date is exposed to email templates through the AgingDate shortcut.
        /// </summary>
        [EmailShortcut(EmailShortcutType.AgingDate)]
        public DateTime? ReturnDate { get; set; }
        public decimal SubTotal { get; set; }
        public string BillingAddress { get; set; }
        public decimal Total { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal OriginalTotal { get; set; }
        public CustomerCreditType Type { get; set; }
        public CustomerCreditStatus Status { get; set; }
        public decimal TaxAmount { get; set; }
        public TaxItemDto TaxItem { get; set; }
        public decimal TaxRate { get; set; }
        /// <summary>
        /// Both the discount amount and the discount rate are nullable and set on their own;
        /// nothing in this class derives one from the other.
        /// </summary>
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool DiscountTaxable { get; set; }
        public bool AutomaticEmailConfirmation { get; set; }
        public string TermsAndConditions { get; set; }
        public WarehouseDto Warehouse { get; set; }
        public WarehouseDto AllocationWarehouse { get; set; }
        public string Barcode { get; set; }

        /// <summary>
        /// Read-only and taken from Customer, so it is null when Customer is null; to change it,
        /// set Customer instead. SalesRepresentativeId below works the same way from
        /// SalesRepresentative.
        /// </summary>
        public long? CustomerId => Customer?.Id;
        public long? SalesRepresentativeId => SalesRepresentative?.Id;
        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CompanyNameSettings { get; set; }
        public bool NotTrackableInventoryOrder { get; set; }

        public CurrencyDto Currency { get; set; }
        public decimal? ExchangeRate { get; set; }
        public bool CanDelete { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }
        public CarrierDto Carrier { get; set; }
        public NameDto ShippingZone { get; set; }
        public DateTime? RequestedPickupDate { get; set; }

        /// <summary>
        /// An ObservableCollection, so adding or removing notes raises change notifications.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<OrderNoteModel> Notes { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public OrderAddressDto OrderBillingAddress { get; set; }
        public OrderAddressDto OrderShippingAddress { get; set; }
        /// <summary>
        /// TotalQuantity sums this list: quantities 2, null and 3.5 give 5.5, and a null list gives
        /// 0.
        /// </summary>
        public IList<CustomerCreditItemModel> OrderItems { get; set; }
        public bool IsNew { get; set; }
        /// <summary>
        /// Nullable, so a credit can have no refund type set at all.
        /// </summary>
        public RefundType? CheckRefundType { get; set; }
        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }
        public long? ReceivePaymentId { get; set; }
        public bool SkipSync { get; set; }
        public string CustomerPO { get; set; }
        public long? SaleOrderId { get; set; }
        public string MaskedCardNumbers { get; set; }
        public bool IsDeleted { get; set; }

        public DeletionInfoDto DeletionInfo { get; set; }
        public bool BasedOnDropShipOrder { get; set; }

        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public bool VendorCreditCreated { get; set; }
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
        /// <summary>
        /// Journal entry lines for the credit, held as JournalEntryItemDto values; the list is null
        /// until assigned.
        /// </summary>
        public List<JournalEntryItemDto> CustomerCreditJournalEntryItems { get; set; }

        public decimal? TotalCogs { get; set; }

        /// <summary>
        /// Packing lines for the credit; like the other lists apart from OrderItems, this one stays
        /// null until it is assigned.
        /// </summary>
        public IList<CustomerCreditPackingItemDto> PackingItems { get; set; }

        /// <summary>
        /// Number of open user tasks for this record
        /// </summary>
        public int OpenUserTasksCount { get; set; }

        /// <summary>
        /// List of open user tasks for this record
        /// </summary>
        public IList<UserTaskListItemModel> OpenUserTasks { get; set; }

        /// <summary>
        /// Number of completed user tasks for this record
        /// </summary>
        public int CompletedUserTasksCount { get; set; }

        /// <summary>
        /// Version of the stored credit; sent back with an update and replaced by the version the
        /// update returns.
        /// </summary>
        public long Version { get; set; }

        /// <summary>
        /// Sum of the line quantities; a line without a quantity counts as zero.
        /// </summary>
        public decimal TotalQuantity => OrderItems?.Sum(x => x.Qty ?? 0m) ?? 0m;

        /// <summary>
        /// Returns Number unchanged, which is null until a number is set.
        /// </summary>
        public override string ToString()
        {
            return Number;
        }
    }
}
