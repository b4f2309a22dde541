/*
 * One bill-of-materials line of a work order. It holds the item, its planned, per-unit, original,
 * allocated and scanned quantities, and stock figures. It also holds the unit of measure, the
 * production flow step it is tied to, its allocation type, status and cost.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;
using System;

namespace OMS.Domain.Models.WorkOrder.ProductionLine
{
	public class WorkOrderBillOfMaterialModel : BaseDto
	{
		public SellingItemModel Item { get; set; }
		public decimal? Qty { get; set; }
		public decimal? UnitsPerQty { get; set; }
		public decimal? OriginalQty { get; set; }
		/// <summary>
		/// AllocatedQty and ScannedQty are non-nullable and read 0 until set, unlike the nullable
		/// planned quantities.
		/// </summary>
		public decimal AllocatedQty { get; set; }
		public decimal ScannedQty { get; set; }
		public UnitOfMeasureDto UnitOfMeasure { get; set; }
		public WorkOrderProductionFlowModel ProductionFlow { get; set; }
		public AllocationType AllocationType { get; set; }
		public WorkOrderBillOfMaterialStatus Status { get; set; }
		public decimal? InStockQty { get; set; }
		public decimal? AvailableQty { get; set; }
		public decimal? NotAvailableQty { get; set; }
		public decimal? TotalCost { get; set; }
		public bool ShowOnPickOrder { get; set; }

		/// <summary>
		/// Each instance starts with a fresh Guid, giving every line a distinct key in memory; a
		/// set value replaces it.
		/// </summary>
		public Guid Guid { get; set; } = Guid.NewGuid();
	}
}
