/*
 * Carries the header of a bill being saved: vendor, number, dates, totals, addresses, warehouse,
 * payment term, currency with an optional exchange rate, notes, brands, categories, and custom
 * dictionaries and fields. It also holds boolean switches that request side effects, such as
 * updating sale order rates, vendor list costs or own-cost inventories. The class has no logic and
 * no collection initializers, so every list is null unless the caller or the JSON reader fills it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Models.Address;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;

namespace OMS.Models.Shared.Bill.Save;

public class BillContract : ITargetNotes, IContainsWarehouseContract, IBrandRelation, 
    ICategoryRelation, IOrderWithCurrency, IHaveAddress, IContainsCustomDictionary, IContainsCustomFields
{
    public long? Id { get; set; }
    public long? VendorId { get; set; }
    public string Number { get; set; }
    public DateTime BillDate { get; set; }
    public DateTime DueDate { get; set; }
    public decimal SubTotal { get; set; }
    /// <summary>
    /// Spelled ExpenceTotal; JSON binding uses the name as written, so renaming it changes the
    /// field expected on the wire.
    /// </summary>
    public decimal ExpenceTotal { get; set; }
    public decimal Total { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// Address combined from warehouse fields using _attributeService.GetFullAddress string
    /// </summary>
    public string? VendorBillingAddress { get; set; }
    public string? ReferenceNumber { get; set; }
    public long? SCACNumberId { get; set; }
    public BillType Type { get; set; }
    public string? TermsAndConditions { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public bool UpdateSaleOrderRates { get; set; }
    public long? WarehouseId { get; set; }
    /// <summary>
    /// Address combined from warehouse fields using _attributeService.GetFullAddress string
    /// </summary>
    public string? ShippingAddress { get; set; }
    public long? PaymentTermId { get; set; }
    public bool MergeSameItems { get; set; }
    public bool SkipSync { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    /// <summary>
    /// Currency is a plain reference while ExchangeRate is a nullable decimal, so a rate may be
    /// absent even when a currency object is sent.
    /// </summary>
    public CurrencyDto Currency { get; set; }
    public decimal? ExchangeRate { get; set; }
    public bool UpdateVendorListCost { get; set; }
    public bool UpdateOwnCostInventories { get; set; }
    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public IList<long> LinkedQuoteRequestIds { get; set; }
    public IList<BillCommissionOrderDto> CommissionOrders { get; set; }
    /// <summary>
    /// Both the list and each entry may be null, so readers must check at both levels.
    /// </summary>
    public IList<long?>? BillItemIdsToDeleteLinkedSaleOrderItems { get; set; }
    public bool NotTrackableInventoryOrder { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
    public IList<BillJournalEntryItemDto> BillJournalEntryItems { get; set; }
    public bool LinkBillFreightToSo { get; set; }
    public bool LinkItemsToVendor { get; set; }
}
