namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// An override of the account lock that blocks shipping the order with this reference.
    /// </summary>
    public class ShippingOverrideModel
    {
        public string OrderReference { get; set; }

        public bool ManagerApproval { get; set; }

        public long? UserId { get; set; }

        public string OverrideReason { get; set; }
    }
}
