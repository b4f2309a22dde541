/*
 * Ways a quote can be chosen, from Manual to four best-value criteria; each Description holds a
 * readable label.
 */
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums;

public enum ApproveQuoteModeType
{
    [Description("None")]
    None,

    [Description("Manual")]
    Manual,

    [Description("Best Price")]
    BestPrice,

    [Description("Best Delivery Date")]
    BestDeliveryDate,
    
    [Description("Best My Total")]
    BestMyTotal,

    [Description("Best Customer Total")]
    BestCustomerTotal,
}
