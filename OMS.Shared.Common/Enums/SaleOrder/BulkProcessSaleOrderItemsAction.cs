/*
 * Actions for bulk processing sale order items, each with a display label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum BulkProcessSaleOrderItemsAction
    {
        [Description("Adjust & Use in stock")]
        CreateAdjustmentAndUseInStock = 0,
        /// <summary>
        /// Declared before CreateAdjustments but numbered 2, so Enum.GetValues returns it last.
        /// </summary>
        [Description("Use in stock")]
        UseInStock = 2,
        [Description("Create adjustments")]
        CreateAdjustments = 1,
    }
}
