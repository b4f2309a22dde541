/*
 * Holds one sale order linked to a production request, kept in
 * ProductionRequestListItemModel.RelatedSaleOrders with its number, customer name and amount.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.ProductionRequest
{
    /// <summary>
    /// Displays as the sale order Number.
    /// </summary>
    public class ProductionRequestRelatedSaleOrderInfoModel : IdModel
    {
        public string Number { get; set; }
        
        public string CustomerName { get; set; }
        
        public decimal Amount { get; set; }

        public override string ToString()
        {
            // Returns null when Number has not been set.
            return Number;
        }
    }
}
