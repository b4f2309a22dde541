using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Discount
{
    /// <summary>
    /// Input for the discount dialog: base amount, current discount and view or delete permissions.
    /// </summary>
    public class DiscountPriceInitParam : IDiscountable
    {
        public bool IsView { get; set; }

        public bool CanDelete { get; set; }

        /// <summary>
        /// Base amount the discount is taken from.
        /// </summary>
        public decimal? Amount { get; set; }

        /// <summary>
        /// To be calculated.
        /// </summary>
        public decimal? DiscountAmount { get; set; }

        /// <summary>
        /// To be calculated.
        /// </summary>
        public decimal? DiscountRate { get; set; }

        /// <summary>
        /// Whether the discount counts toward the taxable amount.
        /// </summary>
        public bool DiscountTaxable { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        /// <summary>
        /// When true (default), callers should round <see cref="DiscountRate"/> using the company's
        /// rate display precision before presenting the discount dialog.
        /// Set to false when the desired rate must be preserved exactly (programmatic callers).
        /// </summary>
        public bool RoundByRatePrecision { get; set; } = true;
    }
}
