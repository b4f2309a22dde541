namespace OMS.ViewModels.LandedCost.AddToItem.Enums
{
    /// <summary>
    /// Values are set explicitly, so they can be changed or stored without depending on declaration
    /// order.
    /// </summary>
    public enum LandedCostAddToOrderItemType
    {
        /// <summary>
        /// Defines an empty item that's created via the '+' icon in the line grid,
        /// in which we allow the user to indicate whether it's a tariff, duty item,
        /// or just an item, which can then be edited inline if they choose to
        /// </summary>
        EmptyItem = 0,
        /// <summary>
        /// Defines the header order line item, which is the line item in PO/IR
        /// </summary>
        HeaderOrderItem = 1,
        /// <summary>
        /// Defines the tariff item line
        /// </summary>
        TariffItem = 2,
        /// <summary>
        /// Defines the duty item line
        /// </summary>
        DutyItem = 3
    }
}
