using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;

namespace OMS.Models.Shared.CustomerCredit;

/// <summary>
/// Header of a customer credit or return, sent with its lines in CreditItems. The EmailShortcut
/// attributes mark which values fill template placeholders.
/// </summary>
public class CustomerCreditDto : BaseDto, IDiscountableOrder, ITargetNotes, IBrandRelation,
    ICategoryRelation, IContainsCurrency, IOrderWithCurrency, IHaveAddress, IEmailWithCustomer, IContainsWarehouseContract,
    IParentOrderItemCustomData, IAltSalesRepRelation, IDocumentTagHeaderDto, IAttentionNeededHeaderDto, IOpenUserTasksDto
{
    public long? TagId { get; set; }
    /// <summary>
    /// Version of the stored credit, sent back with an update.
    /// </summary>
    public long Version { get; set; }
    public string? TagName { get; set; }
    public string? TagColor { get; set; }
    public string? TagHighlightColor { get; set; }
    public long? AttentionNeededReasonId { get; set; }
    public string? AttentionNeededReasonName { get; set; }
    public string? AttentionNeededReasonDescription { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string? AttentionNeededUserName { get; set; }
    public long? CreatedFromShippingRouteId { get; set; }
    public string? CreatedFromShippingRouteNumber { get; set; }
    public long? RouteId { get; set; }
    public string? RouteNumber { get; set; }

    // INFO: Count of open user tasks for this document.
    public int OpenUserTasksCount { get; set; }

    // INFO: Name list of open user tasks for this document's header info dropdown.
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

    /// <summary>
    ///     Gets or sets the unique identifier for the customer.
    /// </summary>
    public long? CustomerId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the customer.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CustomerName)]
    [EmailShortcut(EmailShortcutType.CustomerFirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
    [EmailShortcut(EmailShortcutType.CustomerLastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
    [EmailShortcut(EmailShortcutType.CustomerMiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
    public CustomerShortDto? Customer { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the tax item.
    /// </summary>
    public long? TaxItemId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the tax item.
    /// </summary>
    public TaxItemDto? TaxItem { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the warehouse.
    /// </summary>
    public long? WarehouseId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the warehouse.
    /// </summary>
    public WarehouseDto? Warehouse { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the allocation warehouse.
    /// </summary>
    public long? AllocationWarehouseId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the allocation warehouse.
    /// </summary>
    public WarehouseDto? AllocationWarehouse { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the currency.
    /// </summary>
    public long? CurrencyId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the currency.
    /// </summary>
    public CurrencyDto? Currency { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the sales representative.
    /// </summary>
    public long? SalesRepresentativeId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the sales representative.
    /// </summary>
    public SalesRepresentativeDto? SalesRepresentative { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the carrier.
    /// </summary>
    public long? CarrierId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the carrier.
    /// </summary>
    public CarrierDto? Carrier { get; set; }

    /// <summary>
    ///     Gets or sets the route pickup stage.
    /// </summary>
    public RoutePickupStage? RoutePickupStage { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the shipping zone.
    /// </summary>
    public long? ShippingZoneId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the shipping zone.
    /// </summary>
    public NameDto? ShippingZone { get; set; }

    /// <summary>
    ///     Gets or sets the requested pickup date.
    /// </summary>
    public DateTime? RequestedPickupDate { get; set; }

    /// <summary>
    ///     Gets or sets the order number.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CustomerCreditOrderNumber)]
    public string? Number { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether an email confirmation is sent automatically.
    /// </summary>
    public bool AutomaticEmailConfirmation { get; set; }

    /// <summary>
    ///     Gets or sets the terms and conditions for the order.
    /// </summary>
    public string? TermsAndConditions { get; set; }
    
    /// <summary>
    ///     Gets or sets the return date.
    /// </summary>
    [EmailShortcut(EmailShortcutType.ReturnDate)]
    public DateTime? ReturnDate { get; set; }

    /// <summary>
    ///     Gets or sets the subtotal amount.
    /// </summary>
    public decimal SubTotal { get; set; }

    /// <summary>
    ///     Gets or sets the total amount.
    /// </summary>
    public decimal Total { get; set; }

    /// <summary>
    ///     Gets or sets the original total amount.
    /// </summary>
    public decimal OriginalTotal { get; set; }

    /// <summary>
    ///     Gets or sets the type of the customer credit.
    /// </summary>
    public CustomerCreditType Type { get; set; }

    /// <summary>
    ///     Gets or sets the status of the customer credit.
    /// </summary>
    public CustomerCreditStatus Status { get; set; }

    /// <summary>
    ///     Gets or sets the tax amount.
    /// </summary>
    public decimal TaxAmount { get; set; }

    /// <summary>
    ///     Gets or sets the tax rate.
    /// </summary>
    public decimal TaxRate { get; set; }

    /// <summary>
    ///     Gets or sets the discount amount.
    /// </summary>
    public decimal? DiscountAmount { get; set; }

    /// <summary>
    ///     Gets or sets the discount rate.
    /// </summary>
    public decimal? DiscountRate { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether see <see cref="IDiscountable.DiscountTaxable" />.
    /// </summary>
    public bool DiscountTaxable { get; set; }

    /// <summary>
    ///     Gets or sets the restocking fee type.
    /// </summary>
    public RestockingFeeType RestockingFeeType { get; set; }

    /// <summary>
    ///     Gets or sets the restocking fee value.
    /// </summary>
    public decimal? RestockingFeeValue { get; set; }

    public bool FeeAppliedToGroup { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether see <see cref="IDiscountable.RestockingFeeTaxable" />.
    /// </summary>
    public bool RestockingFeeTaxable { get; set; }

    /// <summary>
    ///     Gets or sets the total weight.
    /// </summary>
    public decimal TotalWeight { get; set; }

    /// <summary>
    ///     Gets or sets the barcode.
    /// </summary>
    public string? Barcode { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the inventory order is not trackable.
    /// </summary>
    public bool NotTrackableInventoryOrder { get; set; }

    /// <summary>
    ///     Gets or sets the exchange rate.
    /// </summary>
    public decimal? ExchangeRate { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the order can be deleted.
    /// </summary>
    public bool CanDelete { get; set; }

    /// <summary>
    ///     Gets or sets the list of brands associated with the order.
    /// </summary>
    public List<BrandDto> Brands { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the list of categories associated with the order.
    /// </summary>
    public List<NameDescriptionDto> Categories { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the notes associated with the order.
    /// </summary>
    public IList<OrderNoteDto> Notes { get; set; } = null!;

    /// <summary>
    ///     Gets or sets order addresses.
    /// </summary>
    public IList<OrderAddressDto> OrderAddresses { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the order items.
    /// </summary>
    public IList<CustomerCreditItemDto> CreditItems { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the ID of the receive payment associated with the customer credit.
    /// </summary>
    public long? ReceivePaymentId { get; set; }

    /// <summary>
    ///     Gets or sets the ID of the sale order associated with the customer credit.
    /// </summary>
    public long? SaleOrderId { get; set; }

    /// <summary>
    ///     Indicates whether the entity is new.
    /// </summary>
    public bool IsNew { get; set; }

    /// <summary>
    ///     Gets or sets the type of check refund.
    /// </summary>
    public RefundType? CheckRefundType { get; set; }

    /// <summary>
    ///     Gets or sets the masked card numbers.
    /// </summary>
    public string? MaskedCardNumbers { get; set; }
    
    /// <summary>
    ///     Gets or sets a value indicating whether to skip sync.
    /// </summary>
    public bool SkipSync { get; set; }

    /// <summary>
    ///     Gets or sets the customer PO.
    /// </summary>
    public string? CustomerPO { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the credit is deleted.
    /// </summary>
    public bool IsDeleted { get; set; }

    /// <summary>
    ///     Gets or sets deletion info.
    /// </summary>
    public DeletionInfoDto? DeletionInfo { get; set; }
    
    /// <summary>
    ///     Gets or sets a value indicating whether this credit has been based on Drop Ship Order.
    /// </summary>
    public bool BasedOnDropShipOrder { get; set; }

    #region Email Shortcuts

    /// <summary>
    ///     Full Name of the User (if user is not found then "Admin").
    /// </summary>
    [EmailShortcut(EmailShortcutType.UserName)]
    public string? UserName { get; set; }

    /// <summary>
    /// Gets or sets the name of the settings company.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string? CompanyNameSettings { get; set; }
    #endregion

    /// <summary>
    ///     Gets or sets the information regarding the typical custom data associated with an order.
    /// </summary>
    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; } = null!;

    /// <summary>
    /// Gets or sets a value indicating whether the vendor credit has been created from this order.
    /// </summary>
    public bool VendorCreditCreated { get; set; }
    
    public List<SalesRepresentativeDto> AltSalesReps { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the list of items from the journal entry that are associated with the invoice.
    /// </summary>
    public IList<JournalEntryItemDto> JournalEntryItems { get; set; } = null!;

    public IList<CustomerCreditPackingItemDto> PackingItems { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the order COGS.
    /// </summary>
    public decimal? TotalCogs { get; set; }

    /// <summary>
    /// Returns null when Number is unset; the null-forgiving operator only silences the compiler
    /// warning.
    /// </summary>
    public override string ToString()
    {
        return Number!;
    }
}
