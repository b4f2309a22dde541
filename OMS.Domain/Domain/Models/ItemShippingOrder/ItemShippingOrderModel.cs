/*
 * Holds a shipping order with its customer, vendor, sale order reference, addresses, ship date,
 * carrier, payment terms, notes, lines and totals. Many properties carry EmailShortcut tags that
 * map their values to email template shortcut types. The model implements IEmailWithCustomer along
 * with note, brand and category interfaces. Its only logic is ToString, which returns Number.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using OMS.Domain.Models.Note;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;

namespace OMS.Domain.Models.ItemShippingOrder;

public class ItemShippingOrderModel : IdModel, IOrderNoteSource, IBrandRelation, ICategoryRelation ,IEmailWithCustomer
{
    public long? CustomerId { get; set; }

    /// <summary>
    /// The order number is tagged with the InvoiceNumber shortcut type rather than a shipping order
    /// type.
    /// </summary>
    [EmailShortcut(EmailShortcutType.InvoiceNumber)]
    public string Number { get; set; }

    public long? SalesRepresentativeId { get; set; }

    [EmailShortcut(EmailShortcutType.CompanyName)] 
    public string CompanyNameSettings { get; set; }

    [EmailShortcut(EmailShortcutType.SONumber)]
    public string SaleOrderNumber { get; set; }

    public decimal TotalCost { get; set; }

    /// <summary>
    /// Row version of the saved order; a new order is saved with an empty array.
    /// </summary>
    public byte[] Version { get; set; }

    /// <summary>
    /// Three shortcut tags on one property: one for the whole customer, and two that use
    /// InnerPropertyName to reach its FirstName and LastName members.
    /// </summary>
    [EmailShortcut(EmailShortcutType.Customer)]
    [EmailShortcut(EmailShortcutType.CustomerFirstName, InnerPropertyName = "FirstName")]
    [EmailShortcut(EmailShortcutType.CustomerLastName, InnerPropertyName = "LastName")]
    public CustomerShortDto Customer { get; set; }

    [EmailShortcut(EmailShortcutType.VendorName)]
    public VendorListDto Vendor { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerpurchaseOrderNumber)]
    public string CustomerPO { get; set; }

    [EmailShortcut(EmailShortcutType.SODate)]
    public DateTime SaleOrderDate { get; set; }

    public string Email { get; set; }

    public string BillingAddress { get; set; }

    /// <summary>
    /// The billing address is kept both as plain text in BillingAddress and as this structured
    /// address; nothing in the model derives one from the other. The shipping address is held the
    /// same way.
    /// </summary>
    public OrderAddressDto OrderBillingAddress { get; set; }

    //only for email templates
    public FormattedAddressDto CustomerShippingAddress { get; set; }

    public string ShippingAddress { get; set; }

    public OrderAddressDto OrderShippingAddress { get; set; }

    [EmailShortcut(EmailShortcutType.RevisedShipDate)]
    public DateTime? ShipDate { get; set; }

    public NameDto ShippingMethod { get; set; }

    public string InternalNotes { get; set; }

    public string TermsAndConditions { get; set; }

    public PaymentTermDto PaymentTerm { get; set; }

    public ObservableCollection<OrderNoteModel> Notes { get; set; }
    public IList<ItemShippingOrderItemModel> Items { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }

    [EmailShortcut(EmailShortcutType.TrackingNumber)]
    public string TrackingNumber { get; set; }

    public CarrierDto Carrier { get; set; }

    public DynamicDictionaryItemDto ScacCode { get; set; }

    public string PickupNumber { get; set; }

    [EmailShortcut(EmailShortcutType.UserName)]
    public string UserName { get; set; }
    public bool AdvancedBilling { get; set; }

    /// <summary>
    /// Returns Number, the same value tagged as the invoice number shortcut.
    /// </summary>
    public override string ToString() => Number;
}
