using System.ComponentModel;

namespace OMS.Models.Shared.PickOrder.Enums
{
    /// <summary>
    /// Pick order items verified filter (in pick order items list grid)
    /// </summary>
    public enum PickOrderItemVerifiedFilter
    {
        /// <summary>
        /// Starts at 1, so 0 is neither filter value.
        /// </summary>
        [Description("Verified")]
        Verified = 1,

        [Description("Not Verified")]
        NotVerified = 2,
    }
}
