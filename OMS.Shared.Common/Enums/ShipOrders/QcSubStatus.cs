/*
 * Quality-check sub-status of a ship order, with a label, colour and sort order. Each Order value
 * equals the member's numeric value, so sorting by either gives None, AwaitingVerification,
 * InChecking, Verified.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders
{
    public enum QcSubStatus
    {
        [Description("")]
        [StatusColor("#757575")]
        [Order(0)]
        None = 0,

        [Description("Awaiting Verification")]
        [StatusColor("#F57C00")]
        [Order(1)]
        AwaitingVerification = 1,
        
        [Description("In Checking")]
        [StatusColor("#2196F3")]
        [Order(2)]
        InChecking = 2,
        
        [Description("Verified")]
        [StatusColor("#4CAF50")]
        [Order(3)]
        Verified = 3,
    }
}
