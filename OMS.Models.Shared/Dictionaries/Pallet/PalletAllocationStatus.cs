/*
 * Pallet allocation states, each with a Name attribute: available, allocated and shipped.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public enum PalletAllocationStatus
{
    [Name("Available")]
    Available = 0,

    [Name("Allocated")]
    Allocated = 1,

    [Name("Shipped")]
    Shipped = 2,
}
