/*
 * Declares the shared discount fields: a nullable amount and rate, plus a non-nullable taxable
 * flag.
 */
namespace OMS.Shared.Common.Discount.Interfaces.Models
{
    public interface IDiscountable
    {
        decimal? DiscountAmount { get; set; }
        decimal? DiscountRate { get; set; }
        bool DiscountTaxable { get; set; }
    }
}
