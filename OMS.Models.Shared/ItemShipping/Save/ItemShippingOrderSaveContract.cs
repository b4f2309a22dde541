/*
 * Carries the header of an item shipping order as sent for saving: the ship date, terms, shipping
 * method and payment term ids, total cost, notes, brands, categories, order addresses, tracking,
 * carrier, SCAC code and pickup number.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ItemShipping.Save;

public class ItemShippingOrderSaveContract : BaseDto, ITargetNotes, IBrandRelation, ICategoryRelation, IHaveAddress
{
    /// <summary>
    /// ShipDate is a non-nullable DateTime, so an unset value is DateTime.MinValue.
    /// </summary>
    public DateTime ShipDate { get; set; }
    public string TermsAndConditions { get; set; }
    public long? ShippingMethodId { get; set; }
    public decimal TotalCost { get; set; }
    public long? PaymentTermId { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public string TrackingNumber { get; set; }

    /// <summary>
    /// Carrier and SCAC code are sent here as whole objects, not as ids.
    /// </summary>
    public CarrierDto Carrier { get; set; }

    public DynamicDictionaryItemDto ScacCode { get; set; }
    public string PickupNumber { get; set; }
    public bool LinkItemsToVendor { get; set; }
}
