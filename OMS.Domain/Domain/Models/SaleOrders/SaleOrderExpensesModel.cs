namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// The empty constructor keeps a parameterless form for serializers.
    /// </summary>
    public class SaleOrderExpensesModel
    {
        public string Name { get; set; }       
        public decimal Amount { get; set; }

        /// <summary>
        /// The expense item's code and the quantity summed under it.
        /// </summary>
        public string Code { get; set; }

        public decimal Quantity { get; set; }

        public SaleOrderExpensesModel()
        {

        }
    }
}
