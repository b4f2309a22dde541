namespace OMS.ViewModels.SaleOrder.Managers.Core
{
    /// <summary>
    /// Which hold checks to run on an order.
    /// </summary>
    public class HoldOnInfoModelParams
    {
        public bool IgnoreItemSkus { get; set; }

        public bool IgnoreOldOrder { get; set; }

        public bool ValidateHoldOnItems { get; set; }

        public bool ValidateHoldOnCompanyType { get; set; }
    }

    /// <summary>
    /// The hold state of an order: whether it may go on as it is, and the id of the order on hold
    /// when it is one.
    /// </summary>
    public class HoldOnInfoModel
    {
        public bool SaleOrderIsValid { get; set; }

        public long? SaleOrderId { get; set; }
    }
}
