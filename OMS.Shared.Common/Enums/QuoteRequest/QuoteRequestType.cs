/*
 * Quote request kinds; None is 0 with an empty label, and FindCarrier is 1.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.QuoteRequest
{
    public enum QuoteRequestType
    {
        [Description("")]
        None = 0,
        [Description("Find Carrier")]
        FindCarrier = 1
    }
}
