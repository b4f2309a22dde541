namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// The empty constructor keeps a parameterless form for serializers.
    /// </summary>
    public class SaleOrderExpensesModel
    {
        public string Name { get; set; }       
        public decimal Amount { get; set; }

        public SaleOrderExpensesModel()
        {

        }
    }
}
