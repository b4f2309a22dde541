/*
 * Carries a full item shipping order for reading: its number, the linked sale order's number, date
 * and customer PO, the customer or vendor, addresses, ship date and method, payment term, carrier,
 * tracking and pickup data, and its lines in Items. Newtonsoft.Json skips each foreign-key id
 * marked JsonIgnore, so JSON output carries the nested object next to it instead of the raw id.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ItemShipping;

public class ItemShippingOrderDto : BaseDto, ITargetNotes, IBrandRelation, ICategoryRelation, IHaveAddress
{
    public string Number { get; set; }

    public string SaleOrderNumber { get; set; }

    [JsonIgnore]
    public long? CustomerId { get; set; }
    public CustomerShortDto Customer { get; set; }

    [JsonIgnore]
    public long? VendorId { get; set; }
    public VendorListDto Vendor { get; set; }

    public string CustomerPO { get; set; }

    public DateTime SaleOrderDate { get; set; }

    public string Email { get; set; }

    public string BillingAddress { get; set; }

    /// <summary>
    /// VendorBillingAddress is JsonIgnore'd and has no nested counterpart, so it never appears in
    /// this type's JSON.
    /// </summary>
    [JsonIgnore]
    public string VendorBillingAddress { get; set; }

    [JsonIgnore]
    public long? ShipToId { get; set; }
    /// <summary>
    /// The shipping address comes in two forms: a formatted object next to the ignored ShipToId,
    /// and a plain string below.
    /// </summary>
    public FormattedAddressDto CustomerShippingAddress { get; set; }

    public string ShippingAddress { get; set; }

    /// <summary>
    /// SaleOrderDate is a non-nullable DateTime, but ShipDate may be null.
    /// </summary>
    public DateTime? ShipDate { get; set; }

    [JsonIgnore]
    public long? ShippingMethodId { get; set; }
    public NameDto ShippingMethod { get; set; }

    public List<ItemShippingOrderItemDto> Items { get; set; }

    public string TermsAndConditions { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }

    [JsonIgnore]
    public long? PaymentTermId { get; set; }
    public PaymentTermDto PaymentTerm { get; set; }

    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }

    public string TrackingNumber { get; set; }

    [JsonIgnore]
    public long? CarrierId { get; set; }

    public CarrierDto Carrier { get; set; }

    [JsonIgnore]
    public long? ScacCodeId { get; set; }
    public DynamicDictionaryItemDto ScacCode { get; set; }
    public string PickupNumber { get; set; }
    public bool AdvancedBilling { get; set; }
}
