/*
 * Pallet statuses with Name text for display; the first four are implicitly 0 to 3 and the rest
 * are fixed from 4 to 10.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Pallet
{
    public enum PalletStatus
    {
        [Name("")]
        None,
        [Name("Open")]
        Open,
        [Name("Shipped")]
        Shipped,
        [Name("Received")]
        Received,

        /// <summary>
        /// Active has no Name attribute, unlike the statuses around it.
        /// </summary>
        Active = 4,
        [Name("Not Confirmed")]
        NotConfirmed = 5,
        [Name("Closed")]
        Closed = 6,
        [Name("Draft")]
        Draft = 7,
        [Name("Available")]
        Available = 8,
        [Name("New")]
        New = 9,
        [Name("Partial")]
        Partial = 10,
    }
}
