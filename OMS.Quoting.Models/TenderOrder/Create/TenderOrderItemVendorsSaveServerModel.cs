/*
 * One tender order line to save, listing its vendors and flags. Linked expense lines use this same
 * type and nest under it.
 */
using System.Collections.Generic;

namespace OMS.Quoting.Models.TenderOrder.Create
{
    public class TenderOrderItemVendorsSaveServerModel
    {
        /// <summary>
        /// Starts LinkedExpenses as an empty list so nested expenses can be added without a null
        /// check; VendorIds is not initialised and stays null until set.
        /// </summary>
        public TenderOrderItemVendorsSaveServerModel()
        {
            LinkedExpenses = new List<TenderOrderItemVendorsSaveServerModel>();
        }

        public long ItemId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public string Description { get; set; }

        public long? PurchaseOrderRequestId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal Qty { get; set; }

        public string ManagerNote { get; set; }

        public long[] VendorIds { get; set; }

        public bool IsParentLockedItem { get; set; }

        public bool IsAssemblyChild { get; set; }
        /// <summary>
        /// Self-referencing, so expense entries may carry their own linked expenses in turn.
        /// </summary>
        public IList<TenderOrderItemVendorsSaveServerModel> LinkedExpenses { get; set; }
    }
}
