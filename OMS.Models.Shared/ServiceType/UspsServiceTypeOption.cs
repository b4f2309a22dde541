/*
 * USPS service options. Members are short codes used as they stand, and Description gives each
 * option's readable label.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.ServiceType;

public enum UspsServiceTypeOption
{
    /// <summary>
    /// Zero value with an empty description, used when no option is chosen.
    /// </summary>
    [Description("")]
    None,

    [Description("Adult Signature Required")]
    USAASR,
    [Description("Adult Signature Restricted Delivery")]
    USAASRD,
    [Description("Certified Mail")]
    USACM,
    [Description("Collect on Delivery")]
    USACOD,
    [Description("Cremated Remains")]
    USACR,
    [Description("Electronic Return Receipt")]
    USARRE,
    [Description("Fragile")]
    USASH,
    [Description("Hazardous Materials")]
    USAHM,
    [Description("Hidden Postage")]
    SCAHP,
    [Description("Hold For Pickup")]
    USAHFPU,
    [Description("Insurance")]
    SCAINS,
    [Description("Live Animal")]
    USALANS,
    [Description("Live Animal with Fee")]
    USALAWS,
    [Description("Notice of Non-Delivery")]
    USANND,
    [Description("Perishable")]
    USAPR,
    [Description("Registered Mail")]
    USAREG,
    [Description("Restricted Delivery")]
    USARD,
    [Description("Return Receipt")]
    USARR,
    [Description("Return Receipt for Merchandise")]
    USARRM,
    [Description("Signature Confirmation")]
    USASC,
    [Description("Signature Required")]
    USASR,
    [Description("Tracking")]
    USADC
}
