namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// A customer entered with an order and not created yet.
    /// </summary>
    public class WipCustomerModel
    {
        public string Name { get; set; }

        public IdentificationNumber IdNumber { get; set; } = new IdentificationNumber();
    }

    /// <summary>
    /// A person's or company's tax identification number (for instance RNC or Cédula).
    /// </summary>
    public class IdentificationNumber
    {
        public string Value { get; set; }

        public bool IsNullOrMissing => string.IsNullOrWhiteSpace(Value);
    }
}
