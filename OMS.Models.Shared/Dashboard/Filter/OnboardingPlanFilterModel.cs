/*
 * Extends the base report filter with an onboarding category and a plan type, plus a set of
 * nullable criteria. Each criterion is a bool?, so null is a third state kept apart from false.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Onboarding;

namespace OMS.Models.Shared.Dashboard.Filter;

public class OnboardingPlanFilterModel : BaseReportFilter
{
    public OnboardingCategory Category { get; set; }
    public OnboardingPlanType Type { get; set; }
    public bool? HasUserRole {  get; set; }
    public bool? HasEmailSetup { get; set; }
    public bool? HasDescription { get; set; }
    public bool? HasClass { get; set; }
    public bool? HasDepartment { get; set; }
    public bool? HasBrand { get; set; }
    public bool? HasCategory { get; set; }
    public bool? HasImage { get; set; }
    public bool? HasBarCode { get; set; }
    public bool? HasListCost { get; set; }
    /// <summary>
    /// This criterion is named LastCost here, while the plan detail rows carry LastLandedCost.
    /// </summary>
    public bool? HasLastCost { get; set; }
    public bool? HasCustomPrices { get; set; }
    public bool? HasQuestionableBarCodes { get; set; }
    public bool? HasDuplicateBarCodes { get; set; }
    /// <summary>
    /// This is a single criterion here, while the plan detail rows report purchase and selling
    /// packaging rules separately.
    /// </summary>
    public bool? HasPackagingRules { get; set; }
    public bool? HasAddressBillTo { get; set; }
    public bool? HasAddressShipTo { get; set; }
    public bool? HasEmailAddress { get; set; }
    public bool? HasCreditLimit { get; set; }
    public bool? HasTaxCodeSettings { get; set; }
    public bool? HasPaymentTerms { get; set; }
    public bool? HasSalesRepresentative { get; set; }
}
