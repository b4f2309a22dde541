/*
 * Names the onboarding step groups, each with a Description label; CompanyInfo to Customers match
 * name prefixes of OnboardingPlanType members.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Onboarding;

/// <summary>
/// The numbers start at 1, so 0 means no category.
/// </summary>
public enum OnboardingCategory
{
    [Description("Company Info")]
    CompanyInfo = 1,
    [Description("Users")]
    Users = 2,
    [Description("Items")]
    Items = 3,
    [Description("Customers")]
    Customers = 4,

    /// <summary>
    /// Case to Task (5 to 8) match no OnboardingPlanType name prefix.
    /// </summary>
    [Description("Case")]
    Case = 5,
    [Description("Order Import")]
    OrderImport = 6,
    [Description("Schedule Shipping")]
    ScheduleShipping = 7,
    [Description("Task")]
    Task = 8
}
