using OMS.Core.Managers;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models
{
    /// <summary>
    /// What the point of sale hands to the customer edit dialog about the order it is on.
    /// </summary>
    public class EditCustomerPosParametersModel
    {
        /// <summary>
        /// The line selected in the point of sale.
        /// </summary>
        public PointOfSaleItemViewModel CurrentItemViewModel { get; set; }

        /// <summary>
        /// The units of measure the point of sale works with (its cache of them).
        /// </summary>
        public UnitOfMeasureManager UnitOfMeasureManager { get; set; }

        /// <summary>
        /// The order's id while a real line is selected; null otherwise.
        /// </summary>
        public long? OrderId { get; set; }

        public PointOfSaleItemViewModel OrderItem { get; set; }

        /// <summary>
        /// How the selected line is processed.
        /// </summary>
        public PointOfSaleProcessingActionType? OrderProcess { get; set; }
    }
}
