/*
 * One onboarding plan row on BaseDto. Several checks come as a nullable Has flag plus the value it
 * describes, such as the addresses, email, credit limit, tax code, payment terms and sales rep.
 * Others are flags only, such as email setup, image, custom prices and packaging rules. Some, like
 * Description, Class, BarCode and UserRoles, carry only the value, with no flag beside it.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dashboard;

public class OnboardingPlanDetailDto : BaseDto
{
    public string Name { get; set; }
    public bool? HasEmailSetup { get; set; }
    public string UserRoles { get; set; }
    public string Description { get; set; }
    public string Class { get; set; }
    public string Department { get; set; }
    public string Brand { get; set; }
    public string Category { get; set; }
    public string BarCode { get; set; }
    public decimal? ListCost { get; set; }
    public decimal? LastLandedCost { get; set; }
    public bool? HasImage { get; set; }
    public bool? HasCustomPrices { get; set; }
    public bool? HasPackagingRulePurchase { get; set; }
    public bool? HasPackagingRuleSelling { get; set; }
    /// <summary>
    /// Spelled HasAddressBillto with a lowercase t, while the value field is AddressBillTo.
    /// </summary>
    public bool? HasAddressBillto { get; set; }
    public string AddressBillTo { get; set; }
    public bool? HasAddressShipTo { get; set; }
    public string AddressShipTo { get; set; }
    public bool? HasEmailAddress { get; set; }
    public string EmailAddress { get; set; }
    public bool? HasCreditLimit { get; set; }
    public decimal? CreditLimit { get; set; }
    public bool? HasTaxCodeSettings { get; set; }
    public string TaxCode { get; set; }
    public bool? HasPaymentTerms { get; set; }
    public string PaymentTerms { get; set; }
    public bool? HasSalesRepresentative { get; set; }
    public string SalesRepresentative { get; set; }
}
