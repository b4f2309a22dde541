using OMS.Shared.Common.Discount.Interfaces.Models;

namespace OMS.Shared.Common.Discount.Data.Models
{
    /// <summary>
    /// Contain Discountable Information
    /// </summary>
    public abstract class ApplyDiscountModelBase
    {
        /// <summary>
        /// A model contains DiscountAmount, DiscountRate Property
        /// </summary>
        public IDiscountable Model { get; set; }

        /// <summary>
        /// Desired discount amount;
        /// </summary>
        public decimal? Amount { get; set; }

        /// <summary>
        /// Desired discount rate;
        /// </summary>
        public decimal? Rate { get; set; }
    }
}
