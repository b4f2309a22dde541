/*
 * Defines the order and return contracts exchanged with the remote Ecp API. EcpOrderDto and
 * EcpReturnOrderDto implement generic interfaces bound to their own item types, so code written
 * against those interfaces receives EcpOrderItemDto and EcpReturnOrderItemDto items. Orders point
 * to their returns through ReturnOrderIds, and returns point back to orders through SalesOrderId.
 * Items point to their parent through OrderId and ReturnId.
 */
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpOrderDto : BaseDto, IEcpOrderDto<EcpOrderItemDto>
{
    public long? ChannelId { get; set; }
    public string? SONumber { get; set; }
    public DateTime SalesOrderDate { get; set; }
    public DateTime? DeliveryRequestedDate { get; set; }
    /// <summary>
    /// Addresses appear twice: as flat strings here and in BillingAddress, and as structured models
    /// in ShippingAddressModel and BillingAddressModel.
    /// </summary>
    public string? ShippingAddress { get; set; }
    /// <summary>
    /// Status is a raw int here, unlike the typed EcpOrderItemStatus on items.
    /// </summary>
    public int Status { get; set; }
    public decimal? DiscountAmount { get; set; }
    public decimal? TaxAmount { get; set; }
    public decimal? ShippingAmount { get; set; }
    /// <summary>
    /// SubTotal and Total cannot be null, while the discount, tax, shipping and paid amounts can.
    /// </summary>
    public decimal SubTotal { get; set; }
    public decimal Total { get; set; }
    public DateTime? SyncDate { get; set; }
    public string? CustomerExternalId { get; set; }
    public string? CustomerName { get; set; }
    public string? CustomerEmail { get; set; }
    public string? BillingAddress { get; set; }
    public string? ShippingMethod { get; set; }
    public EcpOrderAddressDto? ShippingAddressModel { get; set; }
    public EcpOrderAddressDto? BillingAddressModel { get; set; }
    public decimal? PaidAmount { get; set; }
    public CreditCardTypes PaidCardType { get; set; }
    public bool IsSsccCodeRequired { get; set; }
    public string? InvoiceNumber { get; set; }
    public string? VendorNumber { get; set; }
    public string? CustomerPoNumber { get; set; }
    public bool IsFba { get; set; }
    public IList<EcpOrderItemDto>? Items { get; set; }
    public IList<long>? ReturnOrderIds { get; set; }
}

public class EcpOrderItemDto : BaseDto, IEcpOrderItemDto
{
    public long OrderId { get; set; }

    public long ProductId { get; set; }
    
    public decimal Qty { get; set; }

    public decimal Rate { get; set; }
    
    public decimal Amount { get; set; }
    
    public decimal? DiscountAmount { get; set; }

    public decimal? TaxAmount { get; set; }

    public decimal? TaxPercent { get; set; }

    public EcpOrderItemStatus Status { get; set; }

    public decimal? Commission { get; set; }

    public decimal? ShippingCost { get; set; }

    public decimal? ShippingCharge { get; set; }
    
    public string? CommissionDetails { get; set; }

    public string? Description { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips this property, so the listing id is never written to or read from JSON
    /// and must be set in code.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public long? OmsListingId { get; set; }
}

/// <summary>
/// Reduces an order item to its product id and its optional OMS listing id.
/// </summary>
public class EcpOrderItemMappingValidatorDto
{
    public long ProductId { get; set; }

    public long? OmsListingId { get; set; }
}

public class EcpReturnOrderDto : BaseDto, IEcpReturnOrderDto<EcpReturnOrderItemDto>
{
    public long? SalesOrderId { get; set; }
    public string? ExternalId { get; set; }
    public DateTime TransactionDate { get; set; }
    public decimal Amount { get; set; }
    public decimal DiscountAmount { get; set; }
    public IList<EcpReturnOrderItemDto>? Items { get; set; }
}

public class EcpReturnOrderItemDto : BaseDto, IEcpReturnOrderItemDto
{
    public long ReturnId { get; set; }

    public long? ProductId { get; set; }

    public DateTime? ReturnDate { get; set; }

    public decimal Qty { get; set; }

    public decimal Amount { get; set; }

    public decimal TaxAmount { get; set; }

    public decimal ShippingAmount { get; set; }

    public decimal CommissionAmount { get; set; }

    public decimal CommissionFeeAmount { get; set; }
    
    public decimal ShippingCost { get; set; }
    
    public decimal ShippingCharge { get; set; }
    
    public decimal Commission { get; set; }

    /// <summary>
    /// Reason, Disposition and Status are raw ints with no enum in this contract.
    /// </summary>
    public int Reason { get; set; }

    public int Disposition { get; set; }

    public int Status { get; set; }

    public string? CustomerComments { get; set; }

    public string? ReturnDetails { get; set; }

    /// <summary>
    /// Unlike the order item's listing id, this one has no JsonIgnore, so Newtonsoft.Json
    /// serializes it.
    /// </summary>
    public long? OmsListingId { get; set; }
}
