namespace OMS.ViewModels.SaleOrder.Edit
{
    /// <summary>
    /// Asks the sale order to reload a customer; SelectNew puts the loaded customer on the order.
    /// </summary>
    public class GetCustomerModel
    {
        public GetCustomerModel(long? id)
        {
            Id = id;
        }

        public long? Id { get; }

        public bool SelectNew { get; set; }
    }
}
