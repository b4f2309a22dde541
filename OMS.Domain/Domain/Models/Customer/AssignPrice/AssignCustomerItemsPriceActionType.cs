/*
 * Chooses between a price level and a custom price when assigning customer item prices.
 */
namespace OMS.Domain.Models.Customer.AssignPrice
{
    public enum AssignCustomerItemsPriceActionType
    {
        AssignPriceLevel,

        AssignCustomPrice,
    }
}
