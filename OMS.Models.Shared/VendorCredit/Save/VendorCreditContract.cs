/*
 * Full save payload for a vendor credit. The header holds vendor, return date, number, reference,
 * total, warehouse, shipping zone, pickup date, address and currency. It also carries item and
 * expense lines, journal entries, addresses, notes, brands, categories, labels, custom values and
 * landed cost links. Through its interfaces, shared warehouse, brand, category, currency, address,
 * label and custom value handling can accept it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit.Save;

public class VendorCreditContract : IdModel,
    IContainsWarehouseContract,
    IBrandRelation,
    ICategoryRelation,
    IOrderWithCurrency,
    IHaveAddress,
    ILabelRelation,
    IContainsCustomDictionary,
    IContainsCustomFields
{
    public VendorCreditContract()
    {
        // Starts the landed cost link list empty, so a new instance never holds null there unless
        // a caller sets it.
        LandedOrderLinkedToDocuments = new List<LandedCostOrderLinkedDocumentModel>();
    }

    public string TermsAndConditions { get; set; }
    public long? VendorId { get; set; }
    public DateTime ReturnDate { get; set; }
    public string Number { get; set; }
    public string ReferenceNumber { get; set; }
    public decimal Total { get; set; }

    public long? WarehouseId { get; set; }

    public long? ShippingZoneId { get; set; }
    /// <summary>
    /// Flag paired with ShippingZoneId that records the zone was set by hand.
    /// </summary>
    public bool ShippingZoneManuallySet { get; set; }

    public DateTime? RequestedPickupDate { get; set; }

    public string ShippingAddress { get; set; }

    public CurrencyDto Currency { get; set; }
    /// <summary>
    /// Nullable rate beside Currency; null means no rate was supplied.
    /// </summary>
    public decimal? ExchangeRate { get; set; }

    public bool SkipSync { get; set; }

    /// <summary>
    /// Flag asking for every landed cost link on this credit to be removed.
    /// </summary>
    public bool NeedToUnlinkAllLandedCost { get; set; }

    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }

    public IList<VendorCreditJournalEntryItemDto> VendorCreditJournalEntryItems { get; set; }

    public IList<VendorCreditItemContract> OrderItems { get; set; }
    public IList<VendorCreditExpenseContract> OrderExpenses { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    public List<LabelDto> Labels { get; set; }
    public bool NotTrackableInventoryOrder { get; set; }

    public bool LinkItemsToVendor { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }

    // for bill 
    public bool CreatedFromBill { get; set; }
    /// <summary>
    /// Bill id, read together with CreatedFromBill.
    /// </summary>
    public long? BillId { get; set; }
}
