/*
 * Vendor records in two shapes. VendorDto holds the full editable vendor: separate billing and
 * shipping address parts alongside combined address strings, payment term, rate margins, email
 * templates, number generation settings and warehouse links. VendorListDto is a lighter
 * NameDto-based row with contact details, billing address and contact cards. In both, several
 * foreign-key ids are marked JsonIgnore, so with Newtonsoft.Json only the related object next to
 * them travels in JSON and the id is not set from JSON input. VendorListDto can be reduced to a
 * plain NameDto.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Vendor;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Vendor;

public class VendorDto : BaseDto
{
    public string MiddleName { get; set; }
    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string Email { get; set; }

    public string CCEmails { get; set; }

    public string WorkPhone { get; set; }

    public string MobilePhone { get; set; }

    public string Website { get; set; }

    public string DisplayName { get; set; }

    public string VendorCode { get; set; }

    public string CompanyName { get; set; }

    public string AccountNumber { get; set; }

    public string BillingAddressCountry { get; set; }

    public string BillingAddressState { get; set; }

    public string BillingAddressCity { get; set; }

    public string BillingAddressStreet { get; set; }

    public string BillingAddressStreet2 { get; set; }

    public string BillingAddressStreet3 { get; set; }

    public string BillingAddressZip { get; set; }

    public string BillingAddressNote { get; set; }

    /// <summary>
    /// BillingAddressZoneId has no JsonIgnore, unlike the template and warehouse ids below, so both
    /// it and BillingAddressZone appear in JSON.
    /// </summary>
    public long? BillingAddressZoneId { get; set; }

    public NameDto BillingAddressZone { get; set; }

    /// <summary>
    /// Combined billing address string held alongside the separate parts above; nothing in this
    /// class keeps the two in step.
    /// </summary>
    public string BillingAddress { get; set; }

    public string ShippingAddressCountry { get; set; }

    public string ShippingAddressState { get; set; }

    public string ShippingAddressCity { get; set; }

    public string ShippingAddressStreet { get; set; }

    public string ShippingAddressStreet2 { get; set; }

    public string ShippingAddressStreet3 { get; set; }

    public string ShippingAddressZip { get; set; }

    public string ShippingAddressNote { get; set; }

    public string ShippingAddress { get; set; }

    public bool UseBillingAddressAsShippingAddress { get; set; }

    public bool CashPayoutVendor { get; set; }

    /// <summary>
    /// PaymentTermId and VendorTypeId are serialized together with their objects here, whereas
    /// VendorListDto hides the same ids with JsonIgnore.
    /// </summary>
    public long? PaymentTermId { get; set; }

    public PaymentTermDto PaymentTerm { get; set; }

    public long? VendorTypeId { get; set; }

    public NameDto VendorType { get; set; }

    public string Notes { get; set; }

    public decimal Balance { get; set; }

    public decimal AvailableCredit { get; set; }

    public decimal? ItemDiscountDefault { get; set; }

    public IList<VendorRateMargin> RateMargins { get; set; }

    /// <summary>
    /// JsonIgnore keeps this id out of JSON in both directions, so only PurchaseOrderEmailTemplate
    /// is written or read; the same pairing repeats for the other two templates and the warehouse
    /// ids below.
    /// </summary>
    [JsonIgnore]
    public long? PurchaseOrderTemplateId { get; set; }
    public EmailTemplateDto PurchaseOrderEmailTemplate { get; set; }

    [JsonIgnore]
    public long? QuoteRateTemplateId { get; set; }
    public EmailTemplateDto QuoteRateTemplate { get; set; }

    [JsonIgnore]
    public long? AvailableOrderTemplateId { get; set; }
    public EmailTemplateDto AvailableOrderTemplate { get; set; }

    public bool Consignment { get; set; }


    public bool OverrideNumberGenerationSettings { get; set; }
    public IList<NumberGenerationSettingDto> NumberGenerationSettings { get; set; }
    public VendorSettingsInPdf UseVendorMainSettingsInPdf { get; set; }
    public AcknowledgementType AcknowledgementType { get; set; }
    public bool IsInactive { get; set; }

    public long? CompanyInfoSettingId { get; set; }

    public bool IsInternal { get; set; }

    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }

    public bool DisplayCustomerNameOnPurchaseOrderNote { get; set; }
    public bool ExcludeFromCostHistory { get; set; }
    public bool FreightVendor { get; set; }

    [JsonIgnore]
    public long? SystemToSystemWarehouseId { get; set; }
    public NameDto SystemToSystemWarehouse { get; set; }

    public string FulfillmentColorValue { get; set; }

    /// <summary>
    /// The factory vendor this vendor is linked to (a manufacturer that is not a factory itself).
    /// </summary>
    public long? LinkedFactoryId { get; set; }

    /// <summary>
    /// Returns DisplayName, so null when no display name has been set.
    /// </summary>
    public override string ToString()
    {
        return DisplayName;
    }

}

/// <summary>
/// Row form of a vendor built on NameDto; Id, Name and BusinessObjectType come from the base class.
/// </summary>
public class VendorListDto : NameDto
{
    [JsonIgnore]
    public long? PaymentTermId { get; set; }
    public PaymentTermDto PaymentTerm { get; set; }

    [JsonIgnore]
    public long? VendorTypeId { get; set; }
    public NameDto VendorType { get; set; }

    /// <summary>
    /// Computed from PaymentTerm: null when PaymentTerm is null, otherwise its Name. Having no
    /// setter, it is written by Newtonsoft.Json but not read back.
    /// </summary>
    public string PaymentTermsType => PaymentTerm?.Name;

    public string CompanyName { get; set; }
    public string Email { get; set; }
    public string CCEmails { get; set; }
    public decimal Balance { get; set; }
    public string Phone { get; set; }
    public string MobilePhone { get; set; }

    public string BillingAddress { get; set; }
    public string ShippingAddress { get; set; }
    public string BillingAddressCountry { get; set; }
    public string BillingAddressState { get; set; }
    public string BillingAddressCity { get; set; }
    public string BillingAddressStreet { get; set; }
    public string BillingAddressStreet2 { get; set; }
    public string BillingAddressStreet3 { get; set; }
    public string BillingAddressZip { get; set; }
    public string BillingAddressNote { get; set; }

    public bool Consignment { get; set; }

    public string Website { get; set; }

    public bool IsInactive { get; set; }

    public VendorSettingsInPdf UseVendorMainSettingsInPdf { get; set; }

    public bool DisplayCustomerNameOnPurchaseOrderNote { get; set; }

    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }

    public AcknowledgementType AcknowledgementType { get; set; }

    /// <summary>
    /// Contact cards are the full VendorContactCardDto, so each carries its role flags and groups.
    /// </summary>
    public IList<ContactCard.VendorContactCardDto> ContactCards { get; set; }

    public bool FreightVendor { get; set; }

    /// <summary>
    /// Unlike the other ids in this class, WarehouseId has no JsonIgnore, so it travels next to
    /// Warehouse.
    /// </summary>
    public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }

    /// <summary>
    /// Builds a new NameDto from the inherited Id, Name and BusinessObjectType only; payment term,
    /// addresses and contact cards are dropped.
    /// </summary>
    public NameDto ToNameDto()
    {
        return new NameDto(Id, Name, BusinessObjectType);
    }
}
