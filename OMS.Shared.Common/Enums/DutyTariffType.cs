/*
 * Classifies a charge as tariff or duty, with None at zero and empty text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum DutyTariffType
{
    [Description("")]
    None = 0,

    [Description("Tariff")]
    Tariff = 1,

    [Description("Duty")]
    Duty = 2,

    /// <summary>
    /// Tax, Orders and US carry the Ignore attribute, unlike None, Tariff and Duty.
    /// </summary>
    [Description("Tax")]
    [Ignore]
    Tax = 3,
    [Description("Orders")]
    [Ignore]
    Orders = 4,
    [Description("US")]
    [Ignore]
    US = 5,
}
