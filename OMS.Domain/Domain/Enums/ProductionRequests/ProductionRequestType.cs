/*
 * Production request filter: all requests or grouped ones, with Description captions.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums.ProductionRequests;

public enum ProductionRequestType
{
    [Description("All")] All,
    [Description("Group")] Group,
}
