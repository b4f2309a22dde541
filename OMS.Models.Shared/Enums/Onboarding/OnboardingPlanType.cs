/*
 * Onboarding plan check items, grouped by prefix into company info, users, items, customers and
 * Check entries. Each member carries a Description for display and an OnboardingPlanValueType
 * attribute that names the OnboardingValueType its result uses, such as a yes/no flag or a
 * correct/incorrect count. Numbering starts at 1 and runs implicitly in declaration order up to
 * CustomersSalesRepresentative at 32, so inserting or moving any of those members renumbers every
 * member after it.
 */
using System.ComponentModel;
using OMS.Models.Shared.OnboardingPlan;

namespace OMS.Models.Shared.Enums.Onboarding;

public enum OnboardingPlanType
{
    /// <summary>
    /// The explicit 1 sets the base; Logo becomes 2, BillingAddress 3, and so on by position.
    /// </summary>
    [Description("General Info")]
    [OnboardingPlanValueType(OnboardingValueType.YesNo)]
    CompanyInfoGeneralInfo = 1,

    [Description("Logo")]
    [OnboardingPlanValueType(OnboardingValueType.YesNo)]
    CompanyInfoLogo,

    [Description("Billing Address")]
    [OnboardingPlanValueType(OnboardingValueType.YesNo)]
    CompanyInfoBillingAddress,

    [Description("Shipping Address")]
    [OnboardingPlanValueType(OnboardingValueType.YesNo)]
    CompanyInfoShippingAddress,

    [Description("Merchant Gateway")]
    [OnboardingPlanValueType(OnboardingValueType.YesNo)]
    CompanyInfoMerchantGateway,

    [Description("Email Auth")]
    [OnboardingPlanValueType(OnboardingValueType.YesNo)]
    CompanyInfoEmailAuth,

    /// <summary>
    /// Chart of accounts uses a plain Count, unlike the yes/no flags of the other company info
    /// entries.
    /// </summary>
    [Description("Chart Of Accounts")]
    [OnboardingPlanValueType(OnboardingValueType.Count)]
    CompanyInfoChartOfAccounts,


    /// <summary>
    /// Most user and item checks use CorrectIncorrectCount, which reports a passing number out of a
    /// total.
    /// </summary>
    [Description("User Count")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    UsersCount,

    [Description("User Roles")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    UsersRoles,

    [Description("Email Setup")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    UsersEmailSetup,


    [Description("Item Count")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsCount,

    [Description("Description")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsDescription,

    [Description("Class")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsClass,

    [Description("Department")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsDepartment,

    [Description("Brand")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsBrand,

    [Description("Category")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsCategory,

    [Description("Images")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsImages,

    [Description("Barcode")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsBarcode,

    /// <summary>
    /// These two barcode checks (19 and 20) use IncorrectCount, so only the failing number is
    /// tracked.
    /// </summary>
    [Description("Duplicate Bar Codes")]
    [OnboardingPlanValueType(OnboardingValueType.IncorrectCount)]
    ItemsDuplicateBarCodes,

    [Description("Questionable Bar Codes")]
    [OnboardingPlanValueType(OnboardingValueType.IncorrectCount)]
    ItemsQuestionableBarCodes,

    [Description("List Cost")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsListCost,

    [Description("Last Cost")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsLastCost,

    /// <summary>
    /// Custom prices, value 23, use a plain Count, unlike the correct/incorrect item checks around
    /// it.
    /// </summary>
    [Description("Custom Prices")]
    [OnboardingPlanValueType(OnboardingValueType.Count)]
    ItemsCustomPrices,

    [Description("Packaging Rules")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    ItemsPackagingRules,


    /// <summary>
    /// Customer checks run from 25 (CustomersCount) to 32 (CustomersSalesRepresentative), and all
    /// of them use correct/incorrect counts.
    /// </summary>
    [Description("Customer Count")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersCount,

    [Description("Address - Bill To")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersAddressBillTo,

    [Description("Address - Ship To")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersAddressShipTo,

    [Description("Email Address")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersEmailAddress,

    [Description("Credit Limit")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersCreditLimit,

    [Description("Tax Code Settings")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersTaxCodeSettings,

    [Description("Payment Terms")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersTerms,

    [Description("Sales Representative")]
    [OnboardingPlanValueType(OnboardingValueType.CorrectIncorrectCount)]
    CustomersSalesRepresentative,

    /// <summary>
    /// Explicit numbers start here, and 33 directly follows the implicit 32 above. A member added
    /// just before this point would also get 33, a duplicate value that the compiler accepts.
    /// </summary>
    [Description("Connected Channels")]
    [OnboardingPlanValueType(OnboardingValueType.Count)]
    CheckConnectedChannels = 33,
    [Description("Departments")]
    [OnboardingPlanValueType(OnboardingValueType.Count)]
    CheckDepartments = 34,
    [Description("Customer Billing Address")]
    [OnboardingPlanValueType(OnboardingValueType.Count)]
    CheckCustomerBillingAddress = 35,
}
