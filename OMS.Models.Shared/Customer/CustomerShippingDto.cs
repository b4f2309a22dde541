namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// How shipping is charged to a customer: whether a flat fee is added to the shipping cost,
    /// and that fee.
    /// </summary>
    public class CustomerShippingDto
    {
        public bool AddToShippingCost { get; set; }

        public decimal? FlatFeeShipping { get; set; }
    }
}
