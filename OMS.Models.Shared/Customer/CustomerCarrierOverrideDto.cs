/*
 * Describes one customer's carrier override from an optional source carrier to a required target
 * carrier, with display names for both.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerCarrierOverrideDto : BaseUidDto
{
    public long CustomerId { get; set; }
    public long? FromCarrierId { get; set; }
    public string FromCarrierName { get; set; }
    public long ToCarrierId { get; set; }
    public string ToCarrierName { get; set; }

    /// <summary>
    /// True exactly when FromCarrierId is null, meaning no source carrier is named.
    /// </summary>
    public bool IsForceAll => FromCarrierId == null;
}
