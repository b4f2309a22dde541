namespace OMS.Domain.Models.Customer.AssignPrice
{
    /// <summary>
    /// How a price is assigned to customer items: from a price level or as a custom price.
    /// AssignPriceLevel is 0.
    /// </summary>
    public enum AssignCustomerItemsPriceActionType
    {
        AssignPriceLevel,

        AssignCustomPrice,

        // Read by the code, not declared in the first commit: values continue after the highest.
        AssignCustomSellingPrice = 3,
        AssignBasedPrice = AssignPriceLevel,
    }
}
