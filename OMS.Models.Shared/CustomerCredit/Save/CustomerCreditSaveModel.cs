/*
 * The header of a credit being saved. It holds the customer, carrier, dates, totals, tax,
 * discount, warehouses, currency, addresses, sales reps, journal entries and packing items, plus
 * flags that steer the save. Unlike the item model, it has no constructor, so every collection is
 * null until a caller assigns it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Objects;

namespace OMS.Models.Shared.CustomerCredit.Save;

public class CustomerCreditSaveModel : IdModel, ITargetNotes, IDiscountableOrder, IContainsWarehouseContract, IBrandRelation, ICategoryRelation, IOrderWithCurrency, IHaveAddress, IAltSalesRepRelation
{
    public string Number { get; set; }
    public long? CustomerId { get; set; }
    public long? CarrierId { get; set; }
    public long? ShippingZoneId { get; set; }
    /// <summary>
    /// A separate flag, because a null ShippingZoneId alone cannot tell "clear it" apart from "not
    /// given".
    /// </summary>
    public bool ClearShippingZone { get; set; }
    public DateTime? RequestedPickupDate { get; set; }
    public bool AutomaticEmailConfirmation { get; set; }
    public string TermsAndConditions { get; set; }
    /// <summary>
    /// SubTotal, Total, TaxRate and TaxAmount are stored as sent; this type does not compute them
    /// from the items.
    /// </summary>
    public decimal SubTotal { get; set; }
    public decimal Total { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxRate { get; set; }
    public decimal TaxAmount { get; set; }
    public DateTime? ReturnDate { get; set; }
    public decimal? DiscountAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public bool DiscountTaxable { get; set; }
    public decimal TotalWeight { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public long? WarehouseId { get; set; }
    public long? AllocationWarehouseId { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public CurrencyDto Currency { get; set; }
    /// <summary>
    /// Nullable, so an unset rate stays null rather than reading as 0.
    /// </summary>
    public decimal? ExchangeRate { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public long? SalesRepresentativeId { get; set; }
    /// <summary>
    /// These two bools default to false, so a replacement order and a skipped sync happen only when
    /// a caller sets them.
    /// </summary>
    public bool CreateReplacementOrder { get; set; }
    public bool SkipSync { get; set; }
    public string CustomerPO { get; set; }
    public List<SalesRepresentativeDto> AltSalesReps { get; set; }
    public IList<JournalEntryItemDto> JournalEntryItems { get; set; }
    public IList<CustomerCreditPackingItemDto> PackingItems { get; set; }
}
