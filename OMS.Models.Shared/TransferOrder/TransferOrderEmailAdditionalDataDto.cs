using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Transfer order email additional data
    /// </summary>
    public class TransferOrderEmailAdditionalDataDto
    {
        /// <summary>
        /// Additional shipping orders
        /// </summary>
        public IList<long> ShipOrders { get; set; } = new List<long>();
    }
}
