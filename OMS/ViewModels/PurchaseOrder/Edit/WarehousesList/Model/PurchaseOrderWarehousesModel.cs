/*
 * Panel input: the items to edit, whether one warehouse split is bulk-applied to all of them, and
 * a fallback warehouse.
 */
using System.Collections.Generic;

using OMS.Models.Shared.Warehouse;

namespace OMS.ViewModels.PurchaseOrder.Edit.WarehousesList.Model
{
	public class PurchaseOrderWarehousesModel
	{
		public IList<PurchaseOrderItemViewModel> PurchaseOrderItems { get; set; }
		public bool IsBulkApplyMode { get; set; }
		public WarehouseDto Warehouse { get; set; }
	}
}
