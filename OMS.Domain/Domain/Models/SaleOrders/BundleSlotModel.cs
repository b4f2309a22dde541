namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// The slot of a bundle that an order line fills. A slot of a table bundle has the code
    /// "bundle key/slot"; InternalCode is empty when the line is in no bundle.
    /// </summary>
    public class BundleSlotModel
    {
        public string InternalCode { get; set; }
    }
}
