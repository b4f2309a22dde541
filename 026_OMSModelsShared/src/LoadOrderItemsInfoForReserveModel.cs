using System.Collections.Generic;

namespace OMS.Models.Shared

{
    /// <summary>
    /// Filters for loading order items to reserve; lists start empty so they are never null after
    /// construction.
    /// </summary>
    public class LoadOrderItemsInfoForReserveModel
    {
        public LoadOrderItemsInfoForReserveModel()
        {
            SaleOrderIds = new List<long>();
            SaleOrderItemIds = new List<long>();
            TransferOrderIds = new List<long>();
            TransferOrderItemIds = new List<long>();
        }


        public bool ShowReserved { get; set; }
        public bool ShowNonInventory { get; set; }
        public bool ShowService { get; set; }
        public bool ShowOutOfStock { get; set; }
        public IList<long> SaleOrderIds { get; set; }
        public IList<long> SaleOrderItemIds { get; set; }
        public IList<long> TransferOrderIds { get; set; }
        public IList<long> TransferOrderItemIds { get; set; }
        public long? PickOrderId { get; set; }
    }
}
