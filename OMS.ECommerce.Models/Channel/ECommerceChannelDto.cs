/*
 * Describes one e-commerce channel in full: its names, type, store type, customer and warehouse,
 * the boolean switches for what the channel sends and processes, and its customer, custom field,
 * ordering customer and listing type store lists. Three id fields and one raw string are marked
 * JsonIgnore, so Newtonsoft.Json serialization writes the nested Customer, Warehouse and
 * ListingTypeStores objects instead.
 */
using Newtonsoft.Json;
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Ecommerce;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.Channel;

public class ECommerceChannelDto : NameDto
{
    public string DisplayName { get; set; }

    public string Description { get; set; }

    public long? ExternalChannelId { get; set; }

    public ECommerceChannelType ChannelType { get; set; }

    public ECommerceChannelStoreType StoreType { get; set; }

    /// <summary>
    /// Excluded from JSON output; clients see the Customer object instead.
    /// </summary>
    [JsonIgnore]
    public long? CustomerId { get; set; }

    public CustomerShortDto Customer { get; set; }

    /// <summary>
    /// Excluded from JSON output; clients see the Warehouse object instead.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }

    public NameDto Warehouse { get; set; }

    public bool IsEdi { get; set; }

    public bool SendListingQty { get; set; }

    public bool SendPackingSlip { get; set; }

    public bool DisableAutoMapListing { get; set; }

    public bool SendInvoices { get; set; }

    public bool SendOutboundInvoices { get; set; }

    public bool DoNotProcessSaleOrder { get; set; }

    public bool ProcessPaymentsForClosedOrders { get; set; }

    public bool IgnoreDoNotProcessSaleOrderForPayments { get; set; }

    public bool UpdateRequestedShipDate { get; set; }

    public bool AllowCreateListings { get; set; }

    public bool AllowUpdateListings { get; set; }

    public bool AllowMultipleCustomers { get; set; }

    public ECommerceListingState DefaultListingState { get; set; }

    public IList<ECommerceChannelCustomerDto> Customers { get; set; }

    public IList<ECommerceChannelCustomFieldDto> CustomFields { get; set; }

    public IList<ECommerceChannelOrderingCustomerDto> OrderingCustomers { get; set; }

    /// <summary>
    /// Excluded from JSON output; the typed ListingTypeStores list is what gets serialized.
    /// </summary>
    [JsonIgnore]
    public string ListingTypeStoresJSON { get; set; }

    public IList<ECommerceChannelListingTypeStoreDto> ListingTypeStores { get; set; }

    /// <summary>
    /// Returns DisplayName unless it is null, else Name; an empty DisplayName is still returned.
    /// </summary>
    public override string ToString() => DisplayName ?? Name;
}
