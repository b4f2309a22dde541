/*
 * Extends IDiscountable with a group flag and a nullable Amount.
 */
namespace OMS.Shared.Common.Discount.Interfaces.Models.Item
{
    public interface IDiscountableItem : IDiscountable
    {
  
        bool DiscountAppliedToGroup { get; set; }
        decimal? Amount { get; set; }
    }
}
