/*
 * Holds string keys for an onboarding plan detail panel and has no TableKey. Most values come from
 * nameof and so equal the member name, with no spaces. The four item-grouping keys are literals.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class OnboardingPlanDetailPanelColumns
{
    /// <summary>
    /// nameof(UserRoles) is the string "UserRoles". Renaming a nameof-based member changes its
    /// value.
    /// </summary>
    public const string UserRoles = nameof(UserRoles);
    public const string HasEmailSetup = nameof(HasEmailSetup);

    /// <summary>
    /// These four are literals, so their values do not follow renames of the members.
    /// </summary>
    public const string Class = "Class";
    public const string Department = "Department";
    public const string Brand = "Brand";
    public const string Category = "Category";

    public const string Images = nameof(Images);
    public const string BarCodes = nameof(BarCodes);

    public const string ListCost = nameof(ListCost);
    public const string LastCost = nameof(LastCost);
    public const string CustomPrices = nameof(CustomPrices);
    public const string PackagingRules = nameof(PackagingRules);

    public const string AddressBillTo = nameof(AddressBillTo);
    public const string AddressShipTo = nameof(AddressShipTo);
    public const string EmailAddress = nameof(EmailAddress);
    public const string CreditLimit = nameof(CreditLimit);
    public const string TaxCode = nameof(TaxCode);
    public const string PaymentTerms = nameof(PaymentTerms);
    public const string SalesRepresentative = nameof(SalesRepresentative);
}
